using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Routes pointer input on the galnotor to GalnotorManager; the drag handlers are empty so a drag
/// does not bubble to a parent handler.
/// </summary>
public class GalnotorInteraction : MonoBehaviour, IEventSystemHandler, IBeginDragHandler, IDragHandler, IPointerDownHandler, IPointerClickHandler, IPointerUpHandler
{
    public GalnotorManager galnotorManager;

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        galnotorManager.GalnotorClick();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        galnotorManager.IsHolding = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        galnotorManager.IsHolding = false;
        // Resetting to one second means every new press must be held a full second before the
        // galnotor switches to Play.
        galnotorManager.countHoldTime = GalnotorConstant.GALNOTOR_TIME_HOLD;
    }
}
