/*
 * Plays the assigned clips one per call, in array order. Each CallNextAudio starts a coroutine
 * that plays the clip at the stored index, advances the index, and then waits for that clip's
 * length.
 */
using System.Collections;
using UnityEngine;

public class AudioSequenceController : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip[] audioClips;

    private int currentAudioIndex = 0;
    private bool gameStarted  = true;

    void Update()
    {
    }

    public IEnumerator PlayNextAudioClipCoroutine()
    {

        Debug.Log("Went here!");
        if (gameStarted && currentAudioIndex < audioClips.Length)
        {
            audioSource.clip = audioClips[currentAudioIndex];
            audioSource.Play();
            currentAudioIndex++;
            // Logged after the increment, so the first clip (index 0) is reported as clip 1.
            Debug.Log(string.Format("Playing audio clip {0}", currentAudioIndex));

            yield return new WaitForSeconds(audioSource.clip.length);
           
        }
        else if (currentAudioIndex >= audioClips.Length)
        {
            Debug.Log("All audio clips played.");
        }
    }

    public void CallNextAudio()
    {
        StartCoroutine(PlayNextAudioClipCoroutine());
    }
}
