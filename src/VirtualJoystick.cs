/*
 * Turns a UI image into an on-screen joystick. The first pointer pressed on it is captured, its
 * drags become an input vector clamped to the unit circle, and the child image moves as the knob.
 * Other code reads the vector through Horizontal and Vertical, and releasing the captured pointer
 * resets it to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VirtualJoystick : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    Image joystickBG, joystick;
    Vector3 inputVector;
    bool touched;
    int pointerID;

    void Awake()
    {
        joystickBG = GetComponent<Image>();
        joystick = gameObject.transform.GetChild(0).GetComponent<Image>();
        touched = false;
    }

    public virtual void OnDrag(PointerEventData ped)
    {
        Vector2 pos;
        // Drags from any pointer other than the captured one are ignored.
        if (ped.pointerId == pointerID) {
            if(RectTransformUtility.ScreenPointToLocalPointInRectangle(joystickBG.rectTransform, ped.position, ped.pressEventCamera, out pos)) {

                // The position relative to the background's pivot is divided by its size and
                // doubled, so with a centred pivot the edge reads 1. For example, with a 200-wide
                // background, 80 right gives 0.8, and the knob sits 40 right (a quarter of the
                // width times the input).
                pos.x = pos.x / joystickBG.rectTransform.sizeDelta.x;
                pos.y = pos.y / joystickBG.rectTransform.sizeDelta.y;

                inputVector = new Vector3((pos.x * 2), (pos.y * 2), 0);
                inputVector = (inputVector.magnitude > 1) ? inputVector.normalized : inputVector;

                joystick.rectTransform.anchoredPosition = new Vector3( inputVector.x * (joystickBG.rectTransform.sizeDelta.x / 4), inputVector.y * (joystickBG.rectTransform.sizeDelta.y / 4), 0);
            }
        }
    }

    public virtual void OnPointerDown(PointerEventData ped)
    {
        if (!touched)
        {
            touched = true;
            pointerID = ped.pointerId;
            OnDrag(ped);
        }
    }

    public virtual void OnPointerUp(PointerEventData ped)
    {
        if (ped.pointerId == pointerID) {
            inputVector = Vector2.zero;
            joystick.rectTransform.anchoredPosition = Vector2.zero;
            touched = false;
        }
    }

    public float Horizontal()
    {
        return inputVector.x;
    }

    public float Vertical()
    {
        return inputVector.y;
    }
}
