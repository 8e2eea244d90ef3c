/*
 * Turns a sprite outline on through a per-renderer MaterialPropertyBlock, re-applying it and its
 * colour every frame, also in edit mode, and clearing the flag when disabled.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class OutlineSprite : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    public Color color = Color.white;

    private void OnEnable()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        UpdateOutline(true);
    }

    private void OnDisable()
    {
        UpdateOutline(false);
    }

    private void Update()
    {
        UpdateOutline(true);
    }

    private void UpdateOutline(bool outline)
    {
        var mpb = new MaterialPropertyBlock();

        // Reading the current block first keeps other per-renderer properties already set on it.
        spriteRenderer.GetPropertyBlock(mpb);

        mpb.SetFloat("_Outline", outline ? 1f : 0f);
        mpb.SetColor("_OutlineColor", color);

        spriteRenderer.SetPropertyBlock(mpb);
    }
}
