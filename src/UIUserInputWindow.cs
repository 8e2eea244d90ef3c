/*
 * Popup that asks the user for a line of text. OpenPopup sets the prompt, placeholder, character
 * limit and starting text. Submitting through the OK button, Enter or Escape sends the text to the
 * callback as an Accepted result and closes the window. Every typed character is checked against
 * the whole resulting text before the input field accepts it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Text.RegularExpressions;

public class UIUserInputWindow : UIPopupWindow
{
    public TMP_Text textElement;
    public TMP_InputField inputField;
    public TMP_Text placeHolderElement;
    public Button buttonOk;

    private const string VALID_SYMBOLS = "a-zA-ZА-Яа-яЁёЄєЇїÄäÖöÜüẞßÀàÂâÆæÇçÉéÈèÊêËëÎîÏïÔôŒœÙùÛûÜüŸÿàèéìíòóùúÁáÉéÍíÑñÓóÚúÜü¿¿0-9_ ";
    /// <summary>
    /// The whole text may contain only the listed letters, digits, underscore and space.
    /// </summary>
    private Regex _symbolsRegex = new Regex("^[a-zA-ZА-Яа-яЁёЄєЇїÄäÖöÜüẞßÀàÂâÆæÇçÉéÈèÊêËëÎîÏïÔôŒœÙùÛûÜüŸÿàèéìíòóùúÁáÉéÍíÑñÓóÚúÜü¿¿0-9_ ]*$");
    /// <summary>
    /// Rejects text that starts with a space.
    /// </summary>
    private Regex _firstNoSpaceRegex = new Regex("^[^ ]");
    /// <summary>
    /// Rejects any run of two or more spaces.
    /// </summary>
    private Regex _multipleSpaces = new Regex("[ ]{2,}");

    protected override void CreateWindow()
    {
        base.CreateWindow();
        UpdateSubmitButtonSprite(string.Empty);
        inputField.onValueChanged.AddListener(UpdateSubmitButtonSprite);
        // The input field calls this for every typed character, and returning '\0' tells it to
        // drop that character.
        inputField.onValidateInput = OnValidateInput;
    }

    public override void TryCloseWindowByEscapeButton()
    {
        OnSubmitButtonClick();
    }
    
    public void OpenPopup(System.Action<PopupCallbackParameters> callback, UserInputPopupParameters parameters)
    {
        UpdateSubmitButtonSprite(string.Empty);
        placeHolderElement.text = Language.Get("EnterText", "Dialogues");
        textElement.text = parameters.Text;
        OpenPopup(callback);
        inputField.characterLimit = parameters.CharacterLimit;
        if (!string.IsNullOrEmpty(parameters.InitialValue))
        {
            inputField.text = parameters.InitialValue;
        }
        else
        {
            inputField.text = string.Empty;
        }
    }

    public void OnSubmitButtonClick()
    {
        // Without a callback, submitting does nothing and the window stays open.
        if (_callback == null)
        {
            return;
        }
        
        PopupCallbackParameters callbackParameters = new PopupCallbackParameters();
        callbackParameters.CallbackType = PopupCallbackType.Accepted;
        callbackParameters.CustomData = inputField.text;
        _callback(callbackParameters);

        CloseWindow();
    }

    private void UpdateSubmitButtonSprite(string arg0)
    {
    }

    private char OnValidateInput(string previousText, int charIndex, char addedChar)
    {
        // The character is tested in place. Typing a space at index 2 of "ab" gives "ab " and is
        // accepted, but a second space gives "ab  " and is rejected by the multiple-space check.
        string tempText = previousText.Insert(charIndex, addedChar.ToString());

        if (!_symbolsRegex.IsMatch(tempText))
        {
            return '\0';
        }

        if (!_firstNoSpaceRegex.IsMatch(tempText))
        {
            return '\0';
        }

        if (_multipleSpaces.IsMatch(tempText))
        {
            return '\0';
        }

        return addedChar;
    }

    private void Update()
    {
        // Either Enter key submits while this component is enabled.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            OnSubmitButtonClick();
        }
    }
}
