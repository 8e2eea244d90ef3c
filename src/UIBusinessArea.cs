/*
 * Area button view. SetModel casts its data to UIBusinessAreaData, loads the area icon by areaId,
 * and rebinds the click so that it passes areaId to the data's callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBusinessArea : MonoBehaviour, IUIBussinessElement
{
	public Image icon;
	public Button areaButton;

	public void SetModel(IUIBusinessData areaData)
	{
		// The view is pooled and reused, so old listeners are removed first to stop clicks firing
		// earlier models' callbacks.
		areaButton.onClick.RemoveAllListeners();
		UIBusinessAreaData data = (UIBusinessAreaData)areaData;
		icon.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "UI/AreasIcons", data.areaId, "png", true);
		areaButton.onClick.AddListener(() => data.onClik(data.areaId));
	}
}
