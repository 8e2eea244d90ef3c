/*
 * Recolours a UI graphic's mesh with a vertical gradient. It first finds the lowest and highest
 * vertex y. It then lerps each vertex colour from bottomColor to topColor by the vertex's height
 * within that range.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
    public Color32 topColor = Color.white;
    public Color32 bottomColor = Color.black;

    public override void ModifyMesh(VertexHelper helper)
    {
        if (!IsActive() || helper.currentVertCount == 0)
        {
            return;
        }

        List<UIVertex> vertices = new List<UIVertex>();
        helper.GetUIVertexStream(vertices);

        // Both bounds start at the first vertex, so the else-if cannot miss a value that is both a
        // new top and a new bottom. The triangle stream repeats shared vertices, but it is only
        // used here for bounds.
        float bottomY = vertices[0].position.y;
        float topY = vertices[0].position.y;

        for (int i = 1; i < vertices.Count; i++)
        {
            float y = vertices[i].position.y;
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }
        }

        // With bottom -50 and top 50, a vertex at y 0 gets t = 0.5, halfway between the two
        // colours.
        float height = topY - bottomY;
        UIVertex vertex = new UIVertex();
        // This walks the helper's unique vertices, not the repeated triangle stream, so each
        // vertex is recoloured once.
        for (int i = 0; i < helper.currentVertCount; i++)
        {
            helper.PopulateUIVertex(ref vertex, i);
            vertex.color = Color32.Lerp(bottomColor, topColor, (vertex.position.y - bottomY) / height);
            helper.SetUIVertex(vertex, i);
        }
    }
}
