/*
 * Estimates server time from the last server timestamp plus its offset from local time.
 */
using UnityEngine;

public class GameServerTimer
{
	private int _serverTS;
	private int _diff;
	
	public void UpdateServerTS(long ts)
	{
		// The incoming value is divided by 1000 before use, and the offset to local time is stored
		// with it.
		_serverTS = (int)(ts / 1000);
		_diff = _serverTS - DateTimeUtils.GetCurrentTime();
	}

	public GameServerTimerResult GetCurrentServerTS()
	{
		GameServerTimerResult res = new GameServerTimerResult();
		if (_serverTS == 0) {
			res.status = GameServerTimerStatus.NotConnected;
			res.value = DateTimeUtils.GetCurrentTime();
			return res;
		}
		int ts = DateTimeUtils.GetCurrentTime() + _diff;
		// The estimate is trusted only within 40 of the last snapshot; e.g. snapshot 1000 and
		// estimate 1100 give NotReliable with value 1040.
		if (Mathf.Abs(_serverTS - ts) > 40) {
			res.status = GameServerTimerStatus.NotReliable;
			res.value = Mathf.Clamp(ts, _serverTS - 40, _serverTS + 40);
			return res;
		}
		res.status = GameServerTimerStatus.Reliable;
		res.value = ts;
		return res;
	}
}
