/*
 * Turns a pointer click on this UI object into an OnClick message sent to Obj, if set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ImageClick : MonoBehaviour,IPointerClickHandler {

    public  GameObject Obj;
    public void OnPointerClick(PointerEventData eventData)
    {
        if (Obj != null)
        {
            Obj.SendMessage("OnClick");
        }
    }
}
