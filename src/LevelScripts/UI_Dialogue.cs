/*
 * Holds the image and text components of a dialogue panel; it has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Dialogue : MonoBehaviour
{
    public RawImage imageDialogue;
    public Text txtDialogue;
}
