/*
 * Logs a fixed debug message on each click of the assigned button, which must be set before Start
 * runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonLogger : MonoBehaviour
{
    public Button button;

    private void Start()
    {
        button.onClick.AddListener(OnButtonClick);
    }

    private void OnButtonClick()
    {
        Debug.Log("Button was clicked!");
    }
}
