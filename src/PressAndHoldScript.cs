/*
 * Forwards presses on this UI element to the GameLoopScript on the object tagged GameLoop: pointer
 * down starts shooting and pointer up stops it. Exiting the area does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;  // Required when using UI elements.

public class PressAndHoldScript : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        GameObject.FindGameObjectWithTag("GameLoop").GetComponent<GameLoopScript>().startShooting();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        GameObject.FindGameObjectWithTag("GameLoop").GetComponent<GameLoopScript>().stopShooting();
    }

    // if the pointer leaves the tap box
    public void OnPointerExit(PointerEventData eventData)
    {
    }
}
