/*
 * A title and message panel whose close button can be shown or hidden on each Show call.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Multiplay_MsgBox : MonoBehaviour
{
    public Text lblTitle;
    public Text lblMessage;
    public Button btnClose;

    public void Show(string title, string message, bool showCloseButton)
    {
        this.gameObject.SetActive(true);
        this.btnClose.gameObject.SetActive(showCloseButton);
        this.lblTitle.text = title;
        this.lblMessage.text = message;
    }
}
