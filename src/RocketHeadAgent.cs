/*
 * Sets a rocket head's look in both edit and play mode. A numbered skin copies one sprite per
 * renderer and moves the fire sprite, and a percentage scales the head.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RocketHeadAgent : MonoBehaviour 
{
    [System.Serializable]
    public class SpriteSet
    {
        public float percent;
        public Vector3 firePosition;
        public Sprite[] sprites;
    }

    [SerializeField]
    private SpriteRenderer[] spriteRenderers;

    [SerializeField]
    private SpriteSet[] spriteSets;

    [SerializeField]
    private GameObject fire;

    [SerializeField]
    private Transform fireSprite;

    [SerializeField]
    private int fireOff;

    [SerializeField]
    private float minScale;

    [SerializeField]
    private float maxScale;
        
    private const float CentrPercentage = 0.5f;

    public void SetSkinByNumber(int number)
    {
        // A skin whose sprite count differs from the renderer count is rejected with a log message
        // and leaves the head unchanged.
        if (spriteRenderers.Length != spriteSets[number].sprites.Length)
        {
            Debug.LogError("Error: spriteRenderers.Length != spriteSets.Length");
            return;
        }

        // Fire shows only for skins numbered below fireOff, so with fireOff 3 it is visible for
        // skins 0 to 2.
        fire.SetActive(number < fireOff);

        for (int i = 0; i < spriteRenderers.Length; ++i)
        {
            spriteRenderers[i].sprite = spriteSets[number].sprites[i];
            fireSprite.localPosition = spriteSets[number].firePosition;
        }
    }

    public int GetSpriteSetsCount()
    {
        return spriteSets.Length;
    }

    public float GetPercentage(int number)
    {
        return spriteSets[number].percent;
    }

    /// <summary>
    /// Scale is maxScale at 0.5 and falls to minScale at 0 and at 1, so both 0.25 and 0.75 give the
    /// midpoint; Mathf.Lerp clamps, so values outside 0 to 1 give minScale.
    /// </summary>
    public void SetScaleByPercentage(float percentage)
    {
        if (percentage > CentrPercentage)
            transform.localScale = Vector3.one*Mathf.Lerp(maxScale, minScale, (percentage - CentrPercentage)/CentrPercentage);
        else
            transform.localScale = Vector3.one * Mathf.Lerp(minScale, maxScale, (percentage) /CentrPercentage);
    }

    
    
}
