/*
 * Debug values shown on the overlay: parameters by key, each with a category and its current text
 * value, and categories switched on or off. DefLog categories hold values mirrored from the
 * default log and are hidden while ignoreDefLog is set. The panel in the scene is main.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DebugPanel : MonoBehaviour
{
	public const string DefLogCategory = "DefLog";

	[Serializable]
	public class Parameter
	{
		public string category;

		public string value;
	}

	public static DebugPanel main;

	public bool ignoreDefLog;

	public readonly Dictionary<string, Parameter> parameters = new Dictionary<string, Parameter>();

	public readonly Dictionary<string, bool> categories = new Dictionary<string, bool>();

	private void Awake()
	{
		main = this;
	}

	private void OnDestroy()
	{
		if (main == this)
		{
			main = null;
		}
	}

	public static bool IsDeflog(string category)
	{
		return !string.IsNullOrEmpty(category) && category.StartsWith(DefLogCategory, StringComparison.Ordinal);
	}
}
