/*
 * Handles the play screen's back button, the victory caption and the mascot animation. Back does
 * nothing while hints are off, after the level ends or outside play. Before the first move it
 * leaves at once; after it, it opens the quit popup. Opening and closing the window start and stop
 * the mascot.
 */
using UnityEngine;
using Match3Engine;
using DG.Tweening;

public class UIMatch3Window : UISimpleWindow
{
	[SerializeField]
	private UIMatch3SettingsPanel _settingsPanel;
	[SerializeField]
	private CanvasGroup _winText;
	[SerializeField]
	private ParticleSystem _winTextParticle;

	[SerializeField]
	private float _animDuration = 1.5f;

	public override void TryCloseWindowByEscapeButton()
	{
		if (!SessionAssistant.main.showHint)
			return;

		if (SessionAssistant.logic.IsFinished || !SessionAssistant.IsPlaying)
			return;

		if (SessionAssistant.logic.IsFirstMoveMaked)
		{
			UIQuitMatch3Window win = UIMainController.Instance.GetWindow<UIQuitMatch3Window>("QuitMatch3PopUp");
			if (win)
			{
				CollectLevelLogic collectLogic = SessionAssistant.logic as CollectLevelLogic;
				if (collectLogic != null)
				{
					// Old task rows are destroyed first so repeated presses don't stack
					// duplicates.
					foreach (Transform trans in win.TaskItemsContainer)
						Destroy(trans.gameObject);
					win.SetData(collectLogic.GetMainTaskList());
				}

				win.OpenWindow();
			}
		}
		else
		{
			GameController.Instance.QuitMatch3Level();
		}

	}

	public void ShowWinText(float showTime, System.Action<bool> isAnimRunning)
	{
		UILevelCompleteWindow window = UIMainController.Instance.GetWindow<UILevelCompleteWindow>("LevelComplete");

		AudioAssistant.Shot("LevelComplete");
		_winTextParticle.Play();
		// The caption fades in, holds for showTime, then fades out. With showTime 2 and the
		// default 1.5, the callback fires after 5 seconds, and only with false.
		_winText.DOFade(1, _animDuration).OnComplete(() =>
		{
			_winText.DOFade(0, _animDuration).SetDelay(showTime).OnComplete(()=> 
			{
				isAnimRunning(false);
			});
		});
	}

	public override void OpenWindow()
	{
		base.OpenWindow();
		HUDController.PlayRacoonOnStart();
	}

	public override void CloseWindow()
	{
		base.CloseWindow();
		HUDController.SwitchOffRacoons();

	}
}
