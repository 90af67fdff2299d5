using UnityEngine;

public class EmailManager : MonoBehaviour
{
    public EmailSpawner emailSpawner; // Reference to the EmailSpawner script
    public Email[] emails; // Array to hold all custom email objects
    public GameSequenceController gameSequenceController; // Reference to the GameSequenceController

    private int currentEmailIndex = 0;
    public bool CanOpenNextEmail = false;

    // Method to trigger spawning the next email UI
    public void OpenNextEmail()
    {
        if (CanOpenNextEmail && currentEmailIndex < emails.Length)
        {
            emailSpawner.TriggerSpawnEmail(); // This will spawn the UI for the email
            gameSequenceController.OnEmailOpened(emails[currentEmailIndex].GetEmailID()); // Play the email's voice line
            CanOpenNextEmail = false; // Prevent multiple openings
        }
    }

    // Method to close the current email UI
    public void CloseCurrentEmail()
    {
        if (currentEmailIndex < emails.Length)
        {
            emails[currentEmailIndex].gameObject.SetActive(false);
        }
    }

    // Method to move to the next email after closing the current one
    public void MoveToNextEmail()
    {
        currentEmailIndex++;
    }

    // Method to check if there are more emails to open
    public bool HasMoreEmails()
    {
        return currentEmailIndex < emails.Length;
    }
}
