using UnityEngine;
using UnityEngine.Events;

public class AudioTrigger : MonoBehaviour
{
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private UnityEvent OnSound;

    private bool isPlaying = false; // Tracks whether the sound has started playing

    private void Start()
    {
        // If the audioSource is not assigned in the inspector, try to get it from this GameObject
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }
    }

    private void Update()
    {
        // Check if the audioSource field value changed to playing from empty and the sound has not triggered before
        if (audioSource != null && audioSource.isPlaying && !isPlaying)
        {
            isPlaying = true; // Set this flag to true to indicate that the sound has started playing
            OnSound?.Invoke();
        }

        // If the sound stops playing, reset the flag
        if (audioSource != null && !audioSource.isPlaying && isPlaying)
        {
            isPlaying = false;
        }
    }
}
