/*
 * WebGL page helpers. AppFocus gives the keyboard focus back to the game canvas after a browser
 * dialog (Facebook login, payment); on every other platform there is no page and it does nothing.
 */
using UnityEngine;

public static class WebGLUtils
{
	public static void AppFocus()
	{
#if UNITY_WEBGL && !UNITY_EDITOR
		Application.ExternalEval("window.focus(); var c = document.getElementById('#canvas'); if (c) { c.focus(); }");
#endif
	}
}
