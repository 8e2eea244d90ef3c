/*
 * One row of the quest journal for a single animal area. Setting its origin loads the area's
 * AnimalAreaData, copies the current level into the origin and the max level into the data, then
 * refreshes. UpdateObject fills the localized name, the icon from an asset bundle and a progress
 * bar sized from the first available quest group. DestroyItem plays three close animations in a
 * row with input blocked, then destroys the row.
 */
using Assets.Scripts.Quests;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System.Linq;
using Match3Engine;

public class UIAnimalAreaObject : UIObject<JournalAnimalArea>
{
	[HideInInspector]
	public UIAnimalAreaContainer uiAreaContainer;
	public UIQuestJournal uiQuestJournal;
	public UIAccordionElement accordionElement;
	public UIQuestsContainer questsContainer;
	public Mask mask;
	public Image maskImage;
	public Button playBtn;

	public int questHeight;

	public Image iconImage;
	public Image iconBackgroundDefault;
	public Image iconBackgroundSelected;

	public Transform checkMark;
	public TMP_Text buildingName;
	public Image progress;
	public TMP_Text progressCounter;

	private float _maxProgressWidth;

	public bool odd = false;

	public AnimalAreaData data;
	UINotification notif;

	private QuestGroup _avialableQuestGroup;

	private void Awake()
	{
		// The bar's width at load is taken as its full width; progress later scales this value.
		_maxProgressWidth = progress.rectTransform.sizeDelta.x;
  
    }
    
    private void Start()
    {
	    notif = GetComponentInChildren<UINotification>();
	    // OnOriginSet also sets the ID if the notification was already found, so the key is
	    // applied whichever of the two runs last.
	    notif.specialID = data.key;
    }
    

	public float GetHeight()
	{
		// One slot more than the quest elements: 3 quests with questHeight 100 gives 400.
		return (questsContainer._list.Count + 1) * questHeight;
	}

	protected override void OnOriginSet()
	{
		if (MonoSingleton<GameController>.Instance.AnimalAreaController.TryGetData(Origin.Id, out data))
		{
			Origin.CurrentLevel = data.currentLevel;
			data.maxLevel = Origin.MaxLevels;
			if (notif != null)
			{
				notif.specialID = data.key;
			}
		}
        UpdateObject();
    }

	public void UpdateObject()
	{
		buildingName.text = Language.Get(data.key, "Buildings"); 
		iconImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "UI/AreasIcons", Origin.Id, "png", true);

		var availableQuestGroup = data.questPack.GetAvailableQuestGroups();
		if (availableQuestGroup.Count > 0)
		{
			_avialableQuestGroup = availableQuestGroup[0];
			var completedLevels = _avialableQuestGroup.GetCompletedMatch3Levels();
			var totalLevels = _avialableQuestGroup.GetTotalMatch3Levels();
			// Width is the completed share of the full width: 3 of 4 levels with a 200 width gives
			// 150 and the text "3/4".
			progress.rectTransform.sizeDelta = new Vector2((float) completedLevels / totalLevels * _maxProgressWidth, progress.rectTransform.sizeDelta.y);
			progressCounter.text = string.Format("{0}/{1}", completedLevels, totalLevels);
		}

		// The highlight is reset to unselected; the check below skips this until data and
		// uiAreaContainer are both set, and the container assigns itself only after its first
		// UpdateObject call.
		UpdateSelectedObject(false);
    }

	public void UpdateSelectedObject(bool selected)
	{
		if (data != null && uiAreaContainer != null)
		{
			iconBackgroundSelected.gameObject.SetActive(selected);
			iconBackgroundDefault.gameObject.SetActive(!selected);
		}
	}

	public void OnChoise(bool select)
	{
		// Only a selection is forwarded; deselecting does nothing here.
		if (select)
			uiAreaContainer.OnChoiseArea(Origin.Id, this);
	}

	public void DestroyItem(UnityEngine.Events.UnityAction onComplete)
	{
		// Input stays blocked on the parent window until the sequence's completion callback
		// unlocks it.
		uiAreaContainer.uiQuestJournal.parentWindow.BlockInput();
        // Resetting the scale makes the close animation start from full size.
        transform.localScale = Vector3.one;
		var anims = GetComponents<DOTweenAnimation>();
		var close = anims.FirstOrDefault(o => o.id == "close");
		var closeBtn = checkMark.GetComponents<DOTweenAnimation>().FirstOrDefault(o => o.id == "open");
		var closeChk = checkMark.GetComponents<DOTweenAnimation>().FirstOrDefault(o => o.id == "close");

		// The check mark's "open" animation, then its "close", then this row's "close", one after
		// another.
		DOTween.Sequence()
			.Append(closeBtn.tween)
			.Append(closeChk.tween)
            .Append(close.tween)
		.OnComplete(() =>
			{
				// The destroy happens before onComplete, so callers run after the row is gone.
				GameObject.Destroy(gameObject);
				uiAreaContainer.uiQuestJournal.parentWindow.UnlockInput();
				onComplete.Invoke();
			}).Play();
		MonoSingleton<AudioManager>.Instance.PlayDefaultUISound("ui_task");

	}

    public void OnButtonFinishClick()
    {
        // Passes the group cached by the last UpdateObject.
        uiQuestJournal.OnButtonFinish(_avialableQuestGroup);
    }
}
