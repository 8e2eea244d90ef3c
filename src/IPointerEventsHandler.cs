/*
 * Combines all the Unity EventSystems pointer and drag handler interfaces into one, and adds an
 * OnPointerPress callback.
 */
using UnityEngine.EventSystems;

public interface IPointerEventsHandler : IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler,
IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    void OnPointerPress(PointerEventData eventData);
}
