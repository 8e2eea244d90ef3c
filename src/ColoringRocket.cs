using UnityEngine;

public class ColoringRocket : MonoBehaviour {
    public SpriteRenderer Renderer;

    /// <summary>
    /// Закрасить ракету
    /// </summary>
    /// <param name="color">Необходимый цвет</param>
    public void Coloring(Color color) {
        Renderer.color = color;
    }
}
