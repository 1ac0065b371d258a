/*
 * Works as a horizontal drag control: pressing starts shooting by setting mg.shotState, releasing
 * stops it, and dragging slides the knob along x within its parent's width while turning the
 * player image to face the drag side. Each handler does nothing unless mg.fightState is true.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class dragRoker : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public mainGame mg;
    public bool touchState;
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!mg.fightState) return;

        mg.shotState = true;

    }
    
    public void OnDrag(PointerEventData eventData)
    {
        if (!mg.fightState) return;
        // Faces right when the pointer is at or to the right of the knob's current position;
        // otherwise the image flips 180 degrees on y.
        if (transform.position.x <= eventData.position.x)
        {
            mg.playerImage.transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        else
        {
            mg.playerImage.transform.rotation = Quaternion.Euler(0, 180, 0);
        }
        // Moves to the pointer's screen x, then zeroes the anchored y and clamps the anchored x to
        // plus or minus half the parent's width; e.g. a width of 600 limits x to -300 to 300.
        transform.position = new Vector2(eventData.position.x, 0);
        GetComponent<RectTransform>().anchoredPosition = new Vector2(GetComponent<RectTransform>().anchoredPosition.x, 0);
        if (GetComponent<RectTransform>().anchoredPosition.x > transform.parent.GetComponent<RectTransform>().sizeDelta.x / 2)
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.parent.GetComponent<RectTransform>().sizeDelta.x / 2, 0);
        }
        if (GetComponent<RectTransform>().anchoredPosition.x < -transform.parent.GetComponent<RectTransform>().sizeDelta.x / 2)
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(-transform.parent.GetComponent<RectTransform>().sizeDelta.x / 2, 0);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!mg.fightState) return;

        mg.shotState = false;
    }
}
