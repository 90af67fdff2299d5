/*
 * Starts the game sequence on each Space key press, checked every frame.
 */
using UnityEngine;

public class StartGameOnSpace : MonoBehaviour
{
    public GameSequenceController gameSequenceController;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            gameSequenceController.StartGameSequence();
        }
    }
}
