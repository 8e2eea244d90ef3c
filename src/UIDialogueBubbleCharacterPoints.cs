/*
 * Map-attached marker that follows a character at its dialogue offset while shown and can toggle
 * its Spots child.
 */
using CharacterSystem;
using UnityEngine;

public class UIDialogueBubbleCharacterPoints : UIMapAttachedElement
{
    public GameObject Spots;
    
    private Transform _character;

    public void Show(BaseCharacter baseCharacterController)
    {
        _character = baseCharacterController.transform;
        SetTarget(baseCharacterController.transform, baseCharacterController.dialogueOffset);
        gameObject.SetActive(true);
    }
    
    [ContextMenu("Run")]
    public void TestBubble()
    {
    }

    public void Hide()
    {
        _character = null;
        gameObject.SetActive(false);
    }

    public void EnableSpots(bool value)
    {
        // Nothing happens when Spots is unset or already in the requested state. activeInHierarchy
        // also reads false when a parent is inactive.
        if (Spots == null || Spots.activeInHierarchy == value) return;
        Spots.SetActive(value);
    }
}
