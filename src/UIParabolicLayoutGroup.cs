/*
 * Arranges children in one horizontal row of fixed-size cells, optionally bending the row along a
 * circular arc and tilting each cell to match. The horizontal pass only anchors and sizes the
 * children. The vertical pass places each child's x, adds optional per-group gaps, then reads the
 * child's local x back to derive its arc drop and rotation.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Layout/Horizontal Grid Layout Group", 153)]
public class UIParabolicLayoutGroup : LayoutGroup
{
    protected UIParabolicLayoutGroup()
    {
        
    }
	/// <summary>
	/// Which corner should the first cell be placed in?
	/// </summary>
	public enum Corner
	{
		/// <summary>
		/// Upper Left corner.
		/// </summary>
		UpperLeft = 0,
		/// <summary>
		/// Upper Right corner.
		/// </summary>
		UpperRight = 1,
		/// <summary>
		/// Lower Left corner.
		/// </summary>
		LowerLeft = 2,
		/// <summary>
		/// Lower Right corner.
		/// </summary>
		LowerRight = 3
	}

	/// <summary>
	/// Which axis should cells be placed along first
	/// </summary>
	public enum Axis   {
		Horizontal = 0,
		Vertical = 1
	}

	/// <summary>
	/// Which constraint to use for the GridLayoutGroup
	/// </summary>
	public enum Constraint {
        Flexible = 0,
        FixedColumnCount = 1,
        FixedRowCount = 2
	}

	[SerializeField] protected Corner m_StartCorner = Corner.UpperLeft;
	public Corner startCorner { get { return m_StartCorner; } set {  SetProperty(ref m_StartCorner , value); } }

	protected Axis m_StartAxis = Axis.Horizontal;

	[SerializeField] protected Vector2 m_CellSize = new Vector2(100, 100);
    public Vector2 cellSize { get { return m_CellSize; } set {  SetProperty(ref m_CellSize , value); } }

	[SerializeField] protected Vector2 m_Spacing = Vector2.zero;
	public Vector2 spacing { get { return m_Spacing; } set {  SetProperty(ref m_Spacing , value); } }

	protected Constraint m_Constraint = Constraint.FixedRowCount;

	/// <summary>
	/// In positioning, this is used only as the group size: each run of constraintCount children
	/// shares one gap offset. The setter keeps it at 1 or more.
	/// </summary>
	[SerializeField] protected int m_ConstraintCount = 3;
	public int constraintCount { get { return m_ConstraintCount; } set {  SetProperty(ref m_ConstraintCount , Mathf.Max(1, value)); } }

	[SerializeField] protected float m_GroupsSpace;
	/// <summary>
	/// Extra horizontal gap added once per group; the setter clamps it to zero or more, and zero
	/// turns grouping off.
	/// </summary>
	public float groupsSpace { get { return m_GroupsSpace; } set {  SetProperty(ref m_GroupsSpace , Mathf.Max(0, value)); } }

	[SerializeField] protected float m_CurveScale;
	public float curveScale { get { return m_CurveScale; } set {  SetProperty(ref m_CurveScale , value); } }

	[SerializeField] protected bool m_CurveRotation = true;
	public bool curveRotation { get { return m_CurveRotation; } set {  SetProperty(ref m_CurveRotation , value); } }

	/// <summary>
	/// Min and preferred width are both padding plus one cell, because the added and subtracted
	/// spacing cancel out; for example, padding 10 and 10 with a cell width of 100 gives 120.
	/// </summary>
	public override void CalculateLayoutInputHorizontal()
	{
		base.CalculateLayoutInputHorizontal();
		SetLayoutInputForAxis(padding.horizontal + (cellSize.x + spacing.x) - spacing.x, padding.horizontal + (cellSize.x + spacing.x) - spacing.x, -1, 0);
	}

	/// <summary>
	/// Reports the height of exactly one row: padding.vertical plus cellSize.y.
	/// </summary>
	public override void CalculateLayoutInputVertical()
	{
        int minRows = 0;
        minRows = 1;
		float minSpace = padding.vertical + (cellSize.y + spacing.y) * minRows - spacing.y;
		SetLayoutInputForAxis(minSpace, minSpace, -1, 1);
	}

	public override void SetLayoutHorizontal()
	{
		SetCellsAlongAxis(0);
	}

	/// <summary>
	/// Positions are set here because Unity runs this after SetLayoutHorizontal, when children
	/// already have their sizes and anchors.
	/// </summary>
	public override void SetLayoutVertical()
	{
		SetCellsAlongAxis(1);
	}

	private void SetCellsAlongAxis(int axis)
	{
        if (axis == 0)
		{
			// Only set the sizes
			for (int i = 0; i < rectChildren.Count; i++)
			{
				RectTransform rect = rectChildren[i];
				m_Tracker.Add(this, rect, DrivenTransformProperties.Anchors | DrivenTransformProperties.AnchoredPosition | DrivenTransformProperties.SizeDelta);
				// Top-left anchors match the left and top insets that SetChildAlongAxis positions
				// from.
				rect.anchorMin = Vector2.up;
				rect.anchorMax = Vector2.up;
				rect.sizeDelta = cellSize;
			}
			return;
		}
        {
	        // Position the rows and columns
            float width = rectTransform.rect.size.x;
            float height = rectTransform.rect.size.y;

            int rowCount = 1;

            rowCount = 1;
            // There is always one row, so cellsPerRow equals the child count; for example, 5
            // children gives CeilToInt(4.999) = 5.
            int cellsPerRow = Mathf.CeilToInt(rectChildren.Count / (float) rowCount - 0.001f);
            // LowerRight (3) gives cornerX 1 and cornerY 1; with one row, only cornerX changes
            // placement, since row 0 flips to row 0.
            int cornerX = (int) startCorner % 2;
            int cornerY = (int) startCorner / 2;
            int cellCountX;
            int cellCountY;

            cellCountX = Mathf.Clamp(cellsPerRow, 1, rectChildren.Count);
            cellCountY = Mathf.Clamp(rowCount, 1, Mathf.CeilToInt(rectChildren.Count / (float) cellsPerRow));
            
            // Row size without group gaps: 5 cells of 100 with spacing 10 needs a width of 540,
            // and GetStartOffset aligns this block.
            Vector2 requiredSpace = new Vector2(
                cellCountX * cellSize.x + (cellCountX - 1) * spacing.x,
                cellCountY * cellSize.y + (cellCountY - 1) * spacing.y
            );

            {
                Vector2 startOffset = new Vector2(
                    GetStartOffset(0, requiredSpace.x),
                    GetStartOffset(1, requiredSpace.y)
                );
                        
                for (int i = 0; i < rectChildren.Count; i++)
                {
                    int positionX;
                    int positionY;
			
                    positionX = i % cellsPerRow;
                    positionY = i / cellsPerRow;
			
                    if (cornerX == 1)
                        positionX = cellCountX - 1 - positionX;
                    if (cornerY == 1)
                        positionY = cellCountY - 1 - positionY;
                    
                    if (m_GroupsSpace > 0)
                    {

	                    // Group gap example: constraintCount 3 and groupsSpace 20 shift children 0
	                    // to 2 by 0, children 3 to 5 by 20, and child 6 by 40.
	                    SetChildAlongAxis(rectChildren[i], 0, startOffset.x + (cellSize[0] + spacing[0]) * positionX + Mathf.Floor(i/(float) m_ConstraintCount) * m_GroupsSpace, cellSize[0]);
                    }
                    else
                    {
	                    SetChildAlongAxis(rectChildren[i], 0, startOffset.x + (cellSize[0] + spacing[0]) * positionX, cellSize[0]);
                    }

                    if(!Mathf.Approximately(curveScale, 0))
                    {
	                    // Uses the x just set above, so horizontal placement must come first. With
	                    // curveScale 500 and x 300, this gives 500 - 400 = 100, moving the child
	                    // 100 lower. Abs keeps the square root defined past the radius.
	                    var y = curveScale - Mathf.Sqrt(Mathf.Abs(Mathf.Pow(curveScale, 2) - Mathf.Pow(rectChildren[i].localPosition.x, 2)));
	                    SetChildAlongAxis(rectChildren[i], 1,  startOffset.y + (cellSize[1] + spacing[1]) * positionY + y, cellSize[1]);

						if (curveRotation)
						{
							// At x 0, this gives 90 - 90 = 0 degrees; x 300 with curveScale 500
							// gives acos(0.6), about 53.13, minus 90, about -36.87 degrees. The
							// clamp keeps acos within its domain.
							rectChildren[i].localEulerAngles = new Vector3(0, 0, Mathf.Acos(Mathf.Clamp(rectChildren[i].localPosition.x / curveScale, -1f, 1f)) * Mathf.Rad2Deg - 90f);
						}
                    }
                    else
                    {
	                    SetChildAlongAxis(rectChildren[i], 1,  startOffset.y + (cellSize[1] + spacing[1]) * positionY, cellSize[1]);
                    }

                }
            }
        }
        
    }
}
