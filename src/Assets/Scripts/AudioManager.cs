using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioSource audioSource; // Single AudioSource to play all clips
    public AudioClip[] voiceClips; // Array to hold all voice clips
    private int currentClipIndex = 0;

    // Method to play the current clip
    public void PlayCurrentClip()
    {
        if (currentClipIndex < voiceClips.Length)
        {
            audioSource.clip = voiceClips[currentClipIndex];
            audioSource.Play();
        }
    }

    // Method to play the next clip
    public void PlayNextClip()
    {
        currentClipIndex++;
        PlayCurrentClip();
    }

    // Method to play a specific clip by index
    public void PlaySpecificClip(int index)
    {
        if (index >= 0 && index < voiceClips.Length)
        {
            currentClipIndex = index;
            PlayCurrentClip();
        }
    }

    // Method to check if the audio is still playing
    public bool IsPlaying()
    {
        return audioSource.isPlaying;
    }
}
