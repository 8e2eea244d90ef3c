/*
 * Drives the cutscene dialogue panel. It reveals a localized character line letter by letter,
 * labels the speaker on the left or right, and holds progress behind an accept step that first
 * finishes the typing and then runs a stored callback. Dialogue prefabs are loaded by name on
 * first use, cached in a dictionary and parented under one shared root, so later animation and
 * sprite calls reach the same instance. Hiding the panel only hides those objects, while closing
 * the window destroys them and empties the cache. The on-screen button and Escape share the same
 * accept logic, and Escape opens the quit window when nothing was pending.
 */
using Assets.Scripts.Cutscene;
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICharacterDialogueWindow : UIBaseWindow
{
    public Image characterImage;
    public Image secondCharacterImage;
    public Image backImage;
    public TMP_Text characterNameTextElement;
    public TMP_Text characterNameRightTextElement;
    public TMP_Text dialogueTextElement;
    public GameObject goCharacterNameLeft;
    public GameObject goCharacterNameRight;
    public GameObject goAcceptButton;
    public Transform dialogueObjectsRoot;

    public UIElementBaseAnimation dialogueAnimation;

    private UIDialogueBubble _dialogueBubble;

    /// <summary>
    /// Kept so the accept step can tell whether the typing reveal is still running and finish it at
    /// once.
    /// </summary>
    private Tweener dialogueTweeneer;

    public bool IsDialoguePanelShown { get; private set; }

    public UIDialogueBubble DialogueBubble
    {
        get
        {
            // Looked up once from the GameUI window and then reused for every later line.
            if (_dialogueBubble == null)
            {
                _dialogueBubble = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").dialogueBubble;
            }
            return _dialogueBubble;
        }
    }

    /// <summary>
    /// Holds one instance per object name. GetDialogueGO fills it lazily and only
    /// ClearDialogueObjects empties it.
    /// </summary>
    private Dictionary<string, BaseDialogueGameObject> _dialogueObjects = new Dictionary<string, BaseDialogueGameObject>();

    protected override void CreateWindow()
    {
        base.CreateWindow();
        // Starts hidden without animation, so the panel never flashes open when the window is
        // created.
        HideDialoguePanel(true);
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        HideDialoguePanel(immediately: true);
        // Destroys the cached objects, so the next cutscene loads fresh instances from Resources.
        ClearDialogueObjects();
    }

    public void OpenCutScene()
    {
        SwitchWindow(nameId);
        goAcceptButton.SetActive(false);
    }

    public void ShowDialoguePanel()
    {
        dialogueAnimation.ShowElement(UIAnimationMode.Force);
        IsDialoguePanelShown = true;
    }

    public void HideCutScene()
    {
        HideDialoguePanel(true);
        CloseWindow();
    }

    public void HideDialoguePanel(bool immediately = false)
    {
        dialogueAnimation.HideElement(immediately ? UIAnimationMode.Force : UIAnimationMode.Default);

        // The objects stay cached and only receive a Hide action, so they can be shown again
        // without reloading.
        HideAllDialogueObjects();

        IsDialoguePanelShown = false;
    }

    public void ShowDialogText(string characterName, string textKey, DialogueNamePosition namePosition = DialogueNamePosition.Left)
    {
        var ch = GameController.Instance.GetCharacterByName(characterName);
        if (ch != null)
        {
            // Shows a "..." placeholder bubble over the in-game character when one exists under
            // that name. Unknown names skip the bubble.
            DialogueBubble.Show(ch, "...");
        }

        SetNameText(characterName, namePosition);
        var dialogueText = Language.Get(textKey, "Dialogues");
        dialogueText = TextUtils.ReplaceDialogueTextByUserInput(dialogueText);
        dialogueTextElement.text = string.Empty;
        // The reveal speed is fixed at 0.02 s per character, so a 150-character line types out in
        // 3 seconds.
        float time = dialogueText.Length * 0.02f;
        var textMesh = (TextMeshProUGUI)dialogueTextElement;
        // The full text is assigned up front and only its visible count is tweened from zero, so
        // wrapping and layout stay the same during the reveal.
        if (dialogueTweeneer != null && dialogueTweeneer.IsActive())
        {
            dialogueTweeneer.Kill();
        }
        textMesh.text = dialogueText;
        textMesh.maxVisibleCharacters = 0;
        dialogueTweeneer = textMesh.DOMaxVisibleCharacters(dialogueText.Length, time);
        dialogueTweeneer.Play();
    }

    public void ShowAcceptButton(System.Action acceptButtonClick)
    {
        goAcceptButton.SetActive(true);
        _acceptButtonClick = acceptButtonClick;
    }

    public void HideAcceptButton()
    {
        goAcceptButton.SetActive(false);
        _acceptButtonClick = null;
    }

    private System.Action _acceptButtonClick = null;

    /// <summary>
    /// Returns true when the press was used. A running reveal is completed first, so one press
    /// never both finishes the text and advances. Next, a stored callback is run and cleared. Last,
    /// a visible button with no callback is just hidden.
    /// </summary>
    public bool OnAcceptedButtonClick()
    {
        if (dialogueTweeneer != null && dialogueTweeneer.IsPlaying())
        {
            dialogueTweeneer.Complete();
            return true;
        }
        if (_acceptButtonClick != null)
        {
            _acceptButtonClick();
            HideAcceptButton();
            return true;
        }
        else if (goAcceptButton.activeInHierarchy)
        {
            HideAcceptButton();
            return true;
        }
        // False means nothing was pending, and TryCloseWindowByEscapeButton then opens the quit
        // window instead.
        return false;
    }

    public void OnSkipButtonClick()
    {
        ActionManager.Instance.SkipDialogActions();
    }

    public void PlayDialogueAnimation(string dialogueObjectName, DialogueObjectActionType type, string actionValue)
    {
        var currentTarget = GetDialogueGO(dialogueObjectName);
        currentTarget.DoAction(type, actionValue);
    }

    public void ChangeDialogueSprite(string dialogueObjectName, DialogueGameObjectSpriteType spriteType, string spriteName)
    {
        var currentTarget = GetDialogueGO(dialogueObjectName);

        // Looks in the ResourceManager first and falls back to the commonresources asset bundle
        // only when that returns null.
        var resources = ResourceManager.GetResource<GameObject>("DialoguePrefabs", spriteName) ??
            AssetBundlesLoader.Instance.GetResourceAsset<GameObject>("commonresources", "DialoguePrefabs", spriteName, "prefab", true);

        currentTarget.ChangeCharacterImage(spriteType, resources);
    }

    public bool IsAnimationPlaying(string dialogueObjectName)
    {
        BaseDialogueGameObject dialogueObject;
        // Unknown names report false without creating an object, unlike GetDialogueGO.
        if (_dialogueObjects.TryGetValue(dialogueObjectName, out dialogueObject))
        {
            return dialogueObject.IsActionPlaying();
        }
        return false;
    }

    void SetNameText(string character, DialogueNamePosition namePosition = DialogueNamePosition.Left)
    {
        switch (namePosition)
        {
            case DialogueNamePosition.Left:
                characterNameTextElement.text = GetLocalizedCharacterName(character);
                goCharacterNameLeft.SetActive(true);
                goCharacterNameRight.SetActive(false);
                break;
            case DialogueNamePosition.Right:
                characterNameRightTextElement.text = GetLocalizedCharacterName(character);
                goCharacterNameLeft.SetActive(false);
                goCharacterNameRight.SetActive(true);
                break;
            // Any other position leaves both name labels as they were.
            default:
                break;
        }
    }

    private string GetLocalizedCharacterName(string character)
    {
        // For example, a character named "Hero" is looked up as the key "CharacterName.Hero" in
        // the Dialogues table.
        return Language.Get(string.Format("CharacterName.{0}", character), "Dialogues");
    }

    private BaseDialogueGameObject GetDialogueGO(string dialogueObjectName)
    {
        if (!_dialogueObjects.ContainsKey(dialogueObjectName))
        {
            CreateDialogueGO(dialogueObjectName);
        }
        return _dialogueObjects[dialogueObjectName];
    }

    private void CreateDialogueGO(string dialogueObjectName)
    {

        // Prefabs come from Resources/DialogueGO and must carry a BaseDialogueGameObject component
        // on their root.
        var prefab = Resources.Load<GameObject>("DialogueGO/" + dialogueObjectName);
        var obj = Instantiate(prefab).GetComponent<BaseDialogueGameObject>();
        obj.transform.SetParent(dialogueObjectsRoot, worldPositionStays: false);
        _dialogueObjects.Add(dialogueObjectName, obj);

        SetRootDirty();
    }

    /// <summary>
    /// Turning the root off and on again re-runs OnDisable and OnEnable under it, which makes
    /// layout components there recalculate to include the new child.
    /// </summary>
    private void SetRootDirty()
    {
        dialogueObjectsRoot.gameObject.SetActive(false);
        dialogueObjectsRoot.gameObject.SetActive(true);
    }

    private void HideAllDialogueObjects()
    {
        foreach (var dialogueObject in _dialogueObjects.Values)
        {
            dialogueObject.DoAction(DialogueObjectActionType.Hide, string.Empty);
        }
    }

    private void ClearDialogueObjects()
    {
        foreach (var dialogueObject in _dialogueObjects.Values)
        {
            Destroy(dialogueObject.gameObject);
        }
        _dialogueObjects.Clear();
    }

    /// <summary>
    /// Wrapper that drops the return value, so it can be bound to a button event.
    /// </summary>
    public void AcceptButtonClick()
    {
        OnAcceptedButtonClick();
    }

    public override void TryCloseWindowByEscapeButton()
    {
        if (!OnAcceptedButtonClick())
        {
            UIMainController.Instance.ShowQuitGameWindow();
        }
    }
}
