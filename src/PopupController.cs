/*
 * Show sets the message and switches the popup on; ButtonClose switches it off.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupController : MonoBehaviour
{
    public Text Message;

    public void Show(string message)
    {
        Message.text = message;
        gameObject.SetActive(true);
    }

    public void ButtonClose()
    {
        gameObject.SetActive(false);
    }
}
