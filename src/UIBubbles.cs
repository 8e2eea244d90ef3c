/*
 * Pools speech bubbles by type. ShowBubble reuses an inactive bubble of the requested type or
 * instantiates the prefab along with its own spots object, parents both under parent and shows it.
 * A bubble returns to the pool when Hide deactivates it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIBubbles : MonoBehaviour
{
    public Transform parent;
    public UIDialogueBubble dialogueBubble;
    public UIIconsBubble iconsBubble;

    public UIDialogueBubbleCharacterPoints bubbleSpots;

    List<UIBubble> dialogueBubbles = new List<UIBubble>();
    List<UIBubble> iconsBubbles = new List<UIBubble>();

    #region PRIVATE METHODS
    private void Awake()
    {
        // The scene's template bubbles seed each pool, so they are used before any clone.
        dialogueBubbles.Add(dialogueBubble);
        iconsBubbles.Add(iconsBubble);
    }
    #endregion

    #region PUBLIC METHODS
    public void ShowBubble<T>(CharacterSystem.BaseCharacter baseCharacterController, string text, out UIBubble bubble) where T : UIBubble
    {
        List<UIBubble> bubbles = null;
        UIBubble bubblePrefab = null;

        // T must be one of these two types for a pool to be chosen.
        if (typeof(T) == typeof(UIDialogueBubble))
        {
            bubbles = dialogueBubbles;
            bubblePrefab = dialogueBubble;
        }
        else if (typeof(T) == typeof(UIIconsBubble))
        {
            bubbles = iconsBubbles;
            bubblePrefab = iconsBubble;
        }

        // Inactive in the hierarchy means free for reuse.
        bubble = bubbles.Find(e => !e.gameObject.activeInHierarchy);

        if (bubble == null)
        {
            bubble = Instantiate(bubblePrefab);
            bubbles.Add(bubble);
            UIDialogueBubbleCharacterPoints charSpots = Instantiate(bubbleSpots);
            bubble.bubbleSpots = charSpots;
            charSpots.transform.SetParent(parent);
            bubble.transform.SetParent(parent);
            // SetParent keeps the world scale by default, so the local scale is reset after
            // parenting.
            bubble.transform.localScale = Vector3.one;
            charSpots.transform.localScale = Vector3.one;
        }

        bubble.Show(baseCharacterController, text);
    }
    #endregion
}
