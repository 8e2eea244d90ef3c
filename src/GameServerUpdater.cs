/*
 * Lets a MonoBehaviour drive GameServer: each frame it runs CheckServer once Time.time passes
 * NextCheckTime, and it forwards app pause, resume and quit to the SessionTracker.
 */
using UnityEngine;

public class GameServerUpdater : MonoBehaviour
{
	private GameServer _target;

	public void StartUpdater(GameServer target)
	{
		_target = target;
		enabled = true;
	}

	void Update()
	{
		// Runs every frame; CheckServer parks NextCheckTime before posting, so this fires once per
		// scheduled time.
		if (Time.time > _target.NextCheckTime) {
			_target.CheckServer();
		}
	}

	#region Unity lifecycle

	void OnApplicationPause(bool pauseStatus) {
		if (_target == null) {
			return;
		}
		if (pauseStatus) {
			_target.SessionTracker.OnAppPause();
		} else {
			_target.SessionTracker.OnAppResume();
		}
	}

	void OnApplicationQuit()
	{
		if (_target == null) {
			return;
		}
		_target.SessionTracker.OnAppDestroy();
	}

	#endregion
}
