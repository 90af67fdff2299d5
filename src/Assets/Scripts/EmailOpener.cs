/*
 * Loads EmailList.txt from the data folder as one string per line at start, then wires button i to
 * log line i, or to log an error when that line does not exist.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class EmailOpener : MonoBehaviour
{
    private string emailListFilePath; // Path to your EmailList.txt
    private string[] emailList;

    public Button[] emailButtons; // Array of buttons to interact with

    private void Start()
    {
        LoadEmailList();

        // Assign buttons to open emails
        for (int i = 0; i < emailButtons.Length; i++)
        {
            // A per-iteration copy gives each listener its own index; capturing i directly would
            // leave every lambda reading the loop's final value.
            int index = i; // Capture the correct index in the loop
            emailButtons[i].onClick.AddListener(() => OpenEmail(index));
        }
    }

    private void LoadEmailList()
    {
        emailListFilePath = Application.dataPath + "/EmailList.txt";
        if (File.Exists(emailListFilePath))
        {
            emailList = File.ReadAllLines(emailListFilePath);
            Debug.Log("Email list loaded successfully.");
        }
        else
        {
            Debug.LogError("Email list file not found: " + emailListFilePath);
            // An empty array keeps OpenEmail's bounds check valid, so every click then logs an
            // invalid index.
            emailList = new string[0];
        }
    }

    private void OpenEmail(int index)
    {
        if (index >= 0 && index < emailList.Length)
        {
            Debug.Log("Email [" + index + "]: " + emailList[index]);
        }
        else
        {
            Debug.LogError("Invalid email index: " + index);
        }
    }
}
