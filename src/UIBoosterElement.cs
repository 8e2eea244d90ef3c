/*
 * Refreshes one booster button from GameController's count, selection and lock state for its
 * boosterType. A locked booster gets the blackAndWhite material on its images, swaps the two
 * object lists, hides the plus and disables the button. The mark and outline show only when the
 * booster is unlocked, owned and selected: a count of 0 hides them even when selected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class UIBoosterElement : MonoBehaviour
{
	public BoosterType boosterType;
	public TMP_Text countTextElement;

	public List<GameObject> goEnableOnLock;
	public List<GameObject> goDisableOnLock;
	public List<Image> lockDependingImages;
	public GameObject goPlus;
	public GameObject goMark;
	public TextStyleComponent goCount;
	public TextStyleComponent goRocketCount;

	public Material blackAndWhite;
	public Button boosterButton;
	public GameObject goOutlineImg;

	public void UpdateElement()
	{
		int boosterCount =  MonoSingleton<GameController>.Instance.GetBoosterCount(boosterType);
		bool selected = MonoSingleton<GameController>.Instance.IsBoosterSelected(boosterType);
		bool locked = MonoSingleton<GameController>.Instance.IsBoosterLocked(boosterType);

		foreach(Image item in lockDependingImages)
        {
			// Unlocked images go back to the default UI material.
			item.material = locked ? blackAndWhite : Image.defaultGraphicMaterial;
        }

		foreach(GameObject item in goEnableOnLock)
        {
            item.SetActive(locked);
        }

		foreach(GameObject item in goDisableOnLock)
        {
            item.SetActive(!locked);
        }

		goPlus.SetActive(!locked);
		goMark.SetActive(!locked && boosterCount > 0 && selected);
		goOutlineImg.SetActive(!locked && boosterCount > 0 && selected);
		countTextElement.text = boosterCount.ToString();

		// The button field is optional; Unity's null check skips it when unassigned.
		if (boosterButton)
			boosterButton.interactable = !locked;

	}
}
