using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameSequenceController : MonoBehaviour
{
    public AudioManager audioManager;
    public EmailManager emailManager;
    private bool isEmailOpen = false;
    private bool isAudioPlaying = false;

    // Start game by playing intro audio
    public void StartGameSequence()
    {
      
        PlayIntro();
    }

    void PlayIntro()
    {
        audioManager.PlayCurrentClip(); // Play the intro audio
        StartCoroutine(WaitForIntroToFinish());
    }

    /// <summary>
    /// WaitUntil checks once per frame, so emails stay locked until the intro has fully stopped.
    /// </summary>
    IEnumerator WaitForIntroToFinish()
    {
        yield return new WaitUntil(() => !audioManager.IsPlaying()); // Wait for intro audio to finish
        emailManager.CanOpenNextEmail = true; // Now the player can open the first email
    }

    // This method triggers when an email is opened
    public void OnEmailOpened(string emailID)
    {
        // Repeat opens are ignored so each email advances the audio by exactly one clip.
        if (!isEmailOpen) // Only if no email is already open
        {
            isEmailOpen = true;
            audioManager.PlayNextClip(); // Play the audio corresponding to the email
            isAudioPlaying = true;
            StartCoroutine(WaitForAudioToFinish());
        }
    }

    IEnumerator WaitForAudioToFinish()
    {
        yield return new WaitUntil(() => !audioManager.IsPlaying()); // Wait for the email's audio to finish
        isAudioPlaying = false;
        emailManager.CanOpenNextEmail = true; // Allow the next email to be opened
    }

    // This method triggers when the email is closed
    public void OnEmailClosed()
    {
        // Closing is ignored while the email's audio still plays or when nothing is open.
        if (isEmailOpen && !isAudioPlaying)
        {
            isEmailOpen = false; // Close the email
            emailManager.CloseCurrentEmail(); // Close the current email in the EmailManager

            // Move to the next email
            emailManager.MoveToNextEmail();

            if (emailManager.HasMoreEmails())
            {
                emailManager.CanOpenNextEmail = true; // Allow the next email to be opened
            }
            else
            {
                PlayConclusion(); // Play the conclusion audio when all emails are done
            }
        }
    }

    void PlayConclusion()
    {
        // PlayNextClip follows the last email clip, so the clip order is intro, one per email,
        // then conclusion.
        audioManager.PlayNextClip(); // Play the conclusion audio
        StartCoroutine(WaitForConclusionToFinish());
    }

    IEnumerator WaitForConclusionToFinish()
    {
        yield return new WaitUntil(() => !audioManager.IsPlaying());
        Debug.Log("Game Sequence Completed.");
    }
}
