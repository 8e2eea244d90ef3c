/*
 * Builds and refreshes one overlay row for the debug value whose key is this object's name. Start
 * lays out a bold title Text and a value Text side by side. Each frame, Update copies the value
 * from DebugPanel.main or asks DebugPanelViewport to remove the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugPanelField : MonoBehaviour
{
	public Color color
	{
		get
		{
			return this.mColor;
		}
		// Both Texts are null until Start runs, so an earlier set only stores the colour, and
		// Start then applies it.
		set
		{
			this.mColor = value;
			if (this.valueT != null)
			{
				this.valueT.color = this.mColor;
			}
			if (this.titleT != null)
			{
				this.titleT.color = this.mColor;
			}
		}
	}

	void Start()
	{
		var layout = gameObject.AddComponent<HorizontalLayoutGroup>();
		layout.padding = new RectOffset(5,5,0,0);
		layout.childForceExpandHeight = false;
		layout.childForceExpandWidth = false;
		layout.transform.localScale = new Vector3(1,1,1);
		titleT = new GameObject().AddComponent<Text>();
		titleT.transform.SetParent(transform);
		titleT.name = "Title";
		titleT.color = color;
		titleT.font = DebugPanelViewport.arial;
		titleT.text = name;
		titleT.fontStyle = FontStyle.Bold;
		titleT.fontSize = 14;
		titleT.transform.localScale = new Vector3(1,1,1);

		var hlayout = titleT.gameObject.AddComponent<LayoutElement>();
		// Keeps every title at least 100 units wide, so values after short names start at the same
		// offset.
		hlayout.minWidth = 100;

		valueT = new GameObject().AddComponent<Text>();
		valueT.transform.SetParent(transform);
		valueT.name = "Value";
		valueT.color = color;
		valueT.fontSize = 14;
		valueT.font = DebugPanelViewport.arial;
		valueT.transform.localScale = new Vector3(1,1,1);
	}

	private Text valueT;

	private Text titleT;

	private Color mColor = Color.white;

	private void Update()
	{
		if (!this.valueT)
		{
			return;
		}
		// The row stays only while its key exists and its category is enabled, and it is not a
		// def-log category while those are ignored.
		if (DebugPanel.main.parameters.ContainsKey(name) && (!DebugPanel.main.ignoreDefLog || !DebugPanel.IsDeflog(DebugPanel.main.parameters[name].category)) && DebugPanel.main.categories[DebugPanel.main.parameters[name].category])
		{
			this.valueT.text = DebugPanel.main.parameters[name].value;
		}
		else
		{
			DebugPanelViewport.RemoveField(name);
			return;
		}
	}
}
