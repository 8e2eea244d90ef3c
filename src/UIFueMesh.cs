/*
 * Reshapes an Image's hollow sliced mesh so it frames the box given in corners. ModifyMesh takes
 * the bounding box of the four points and moves each corner's listed vertices onto it. UpdateImage
 * only marks vertices dirty, so the reshape happens on the next rebuild.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UIFueMesh : BaseMeshEffect
{
	/// <summary>
	/// Each row holds three vertex indices of the sliced mesh that are moved onto the matching
	/// corner.
	/// </summary>
	static int[,] triangles = new int[,] { { 2, 7, 13 }, { 6, 11, 16 }, { 19, 25, 28 }, { 14, 21, 24 } };
	public Vector3[] corners = new Vector3[4];

	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive())
			return;
		Vector3 min = corners[0];
		Vector3 max = corners[0];
		for (int i = 0; i < corners.Length; i++)
		{
			min = Vector3.Min(min, corners[i]);
			max = Vector3.Max(max, corners[i]);
		}


		Vector3 localPositionZero = min;
		Vector3 localPositionOne = new Vector3(min.x, max.y);
		Vector3 localPositionTwo = max;
		Vector3 localPositionThree = new Vector3(max.x, min.y);

		// Written back into the public array, so later readers get the order min, top-left, max,
		// bottom-right.
		corners[0] = localPositionZero;
		corners[1] = localPositionOne;
		corners[2] = localPositionTwo;
		corners[3] = localPositionThree;

		var vertex = new UIVertex();
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 3; j++)
			{
				vh.PopulateUIVertex(ref vertex, triangles[i, j]);
				vertex.position = corners[i];
				vh.SetUIVertex(vertex, triangles[i, j]);
			}
		}
	}

	protected override void OnEnable()
	{
		Image image = graphic as Image;
		if (image)
		{
			// The index table needs this sliced mesh without a centre.
			image.type = Image.Type.Sliced;
			image.fillCenter = false;
		}
	}

	public void UpdateImage()
	{
		graphic.SetVerticesDirty();
	}
}
