/*
 * The overlay that lists DebugPanel values, one DebugPanelField row per key. Each frame it adds a
 * row for every parameter that has none and whose category is on (def-log categories only while
 * they are not ignored); a row removes itself through RemoveField when its value goes away. All
 * rows use the viewport's font, kept in arial.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugPanelViewport : MonoBehaviour
{
	public static Font arial;

	private static DebugPanelViewport _instance;

	public Font font;

	private readonly Dictionary<string, DebugPanelField> _fields = new Dictionary<string, DebugPanelField>();

	private void Awake()
	{
		_instance = this;
		arial = font;
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	private void Update()
	{
		DebugPanel panel = DebugPanel.main;
		if (panel == null)
		{
			return;
		}

		foreach (KeyValuePair<string, DebugPanel.Parameter> parameter in panel.parameters)
		{
			if (_fields.ContainsKey(parameter.Key))
			{
				continue;
			}

			string category = parameter.Value.category;
			bool isOn;
			if (!panel.categories.TryGetValue(category, out isOn) || !isOn)
			{
				continue;
			}

			if (panel.ignoreDefLog && DebugPanel.IsDeflog(category))
			{
				continue;
			}

			GameObject row = new GameObject(parameter.Key);
			row.transform.SetParent(transform, false);
			_fields.Add(parameter.Key, row.AddComponent<DebugPanelField>());
		}
	}

	public static void RemoveField(string name)
	{
		DebugPanelField field;
		if (_instance == null || !_instance._fields.TryGetValue(name, out field))
		{
			return;
		}

		_instance._fields.Remove(name);
		if (field != null)
		{
			Destroy(field.gameObject);
		}
	}
}
