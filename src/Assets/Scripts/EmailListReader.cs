/*
 * Reads an assigned text asset once at start, splits it on a literal marker word, and logs each
 * resulting piece.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmailListReader : MonoBehaviour
{
    [SerializeField] private TextAsset emailListFile; // Assign the email text file in the inspector

    void Start()
    {
        ReadAndLogEmailList();
    }

    private void ReadAndLogEmailList()
    {
        if (emailListFile != null)
        {
            // StringSplitOptions.None keeps empty pieces, so text ending with the marker yields a
            // trailing empty entry.
            string[] emailLines = emailListFile.text.Split(new string[] { "breakhere" }, System.StringSplitOptions.None);


            foreach (string emailLine in emailLines)
            {
               Debug.Log(emailLine);
                
            }
        }
        else
        {
            Debug.LogError("Text file not assigned in the inspector.");
        }
    }
}
