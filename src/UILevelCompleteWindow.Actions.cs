/*
 * The level-complete window's leaving actions and its firework flights. CompleteLevel applies the
 * level's result (once, through ApplyProgress) before the player leaves for the garden or the next
 * level. In a test play started from TestFunctionality, continuing plays the next level of the
 * same quest and type instead of the saved progress's one. A firework flies with its tail along a
 * path bowed sideways by the firework angle, bursts at the end (its head shown) and is removed
 * after fireworkBoomDuration.
 */
using System.Collections;
using DG.Tweening;
using Match3Engine;
using UnityEngine;

public partial class UILevelCompleteWindow
{
	private void CompleteLevel()
	{
		ApplyProgress();
	}

	public void ButtonContinueTestAction()
	{
		LevelLoadController.SetLevelKeys(LevelLoadController.Match3Type, LevelLoadController.QuestId, level + 1);
		HideWindowImmediately();
		UIMatch3TaskWindow window = UIMainController.Instance.GetWindow<UIMatch3TaskWindow>("TasksForLevel");
		MonoSingleton<GameController>.Instance.ClearSelectedBoosters();
		window.OpenWindow();
	}

	private IEnumerator PlayFireworkAnimation(FireworkAgent firework, Vector3 startPosition, Vector3 endPosition, float duration, PathType pathType, PathMode pathMode, float angle, bool isLeft)
	{
		firework.Activate(false);
		Vector3 middle = Vector3.Lerp(startPosition, endPosition, 0.5f);
		float bow = Vector3.Distance(startPosition, endPosition) * 0.5f * Mathf.Tan(angle * Mathf.Deg2Rad);
		middle.x += isLeft ? -bow : bow;
		Tween flight = firework.transform.DOPath(new Vector3[] { startPosition, middle, endPosition }, duration, pathType, pathMode).SetEase(fireworkFlyingCurve);
		_startedTweens.Add(flight);
		yield return flight.WaitForCompletion();
		if (firework == null)
		{
			yield break;
		}

		firework.Activate(true);
		yield return new WaitForSeconds(fireworkBoomDuration);
		if (firework != null)
		{
			Object.Destroy(firework.gameObject);
		}
	}
}
