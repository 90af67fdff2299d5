/*
 * Loads the game scene by its path when PlayGame is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartScreenController : MonoBehaviour
{
    public void PlayGame()
    {
        // Load the game scene
        SceneManager.LoadScene("Scenes/SampleScene");
    }
}
