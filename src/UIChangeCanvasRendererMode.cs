/*
 * While this object exists, the main UI canvas renders in screen-space-camera mode with the given
 * camera, sorting layer and order. Awake saves the canvas's earlier mode, layer and order, and
 * OnDestroy restores them.
 */
using UnityEngine;

public class UIChangeCanvasRendererMode : MonoBehaviour
{
    public Camera canvasCamera;
    public string sortingLayerName;
    public int layer;

	protected Canvas m_Canvas;
	protected RenderMode m_Mode;
	protected string m_SortingLayerName;
	protected int m_SortingOrder;


    protected void Awake()
    {
        // Without a main UI controller nothing is saved, m_Canvas stays null, and OnDestroy
        // returns early.
        if(!UIMainController.HasInstance())
        {
            return;
        }
        
		m_Canvas = UIMainController.Instance.GetComponent<Canvas>();
		
		m_Mode = m_Canvas.renderMode;
		m_SortingLayerName = m_Canvas.sortingLayerName;
		m_SortingOrder = m_Canvas.sortingOrder;
		
        m_Canvas.renderMode = RenderMode.ScreenSpaceCamera;
		m_Canvas.worldCamera = canvasCamera;

        m_Canvas.sortingOrder = layer;
        m_Canvas.sortingLayerName = sortingLayerName;
	}

    protected void OnDestroy()
    {
        if (m_Canvas == null)
        {
            return;
        }

        m_Canvas.renderMode = m_Mode;
        m_Canvas.sortingOrder = m_SortingOrder;
        m_Canvas.sortingLayerName = sortingLayerName;
        m_Canvas.sortingLayerName = m_SortingLayerName;
    }
}
