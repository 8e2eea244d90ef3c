/*
 * Mirrors state.load and state.save replies: state, save date, server ts and debug and qa flags.
 */
using System;

[Serializable]
public class SaveResponce : BaseServerResponce
{
	[Serializable]
	public class SaveResponceData
	{
		public SaveUserData state;
		public string date;
		public string ts;
		public bool debug;
		public bool qa;
	}

	public SaveResponceData data;
}
