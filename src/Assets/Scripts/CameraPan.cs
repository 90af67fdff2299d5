/*
 * Sways the camera's local rotation around the orientation it had at Start, with separate yaw and
 * pitch offsets. Update recomputes both offsets every frame from an accumulating time counter.
 */
using UnityEngine;

public class CameraPan : MonoBehaviour
{
    [SerializeField]
    private Camera mainCamera;

    [SerializeField]
    private float panAmount = 2f;

    [SerializeField]
    private float panSpeed = 0.5f;

    private Quaternion initialRotation;
    private float timeCounter = 0;

    private void Start()
    {
        if (mainCamera == null)
        {
            Debug.LogError("Main Camera not assigned.");
            return;
        }
        initialRotation = mainCamera.transform.localRotation;
    }

    private void Update()
    {
        PanCamera();
    }

    private void PanCamera()
    {
        timeCounter += Time.deltaTime * panSpeed;
        // PingPong returns 0 to panAmount, so subtracting half centres the swing; the default of 2
        // gives -1 to 1 degrees.
        float yOffset = Mathf.PingPong(timeCounter, panAmount) - panAmount / 2;
        // The 0.8 factor slows pitch so the two axes drift out of phase.
        float xOffset = Mathf.PingPong(timeCounter * 0.8f, panAmount) - panAmount / 2;

        Quaternion panRotation = Quaternion.Euler(xOffset, yOffset, 0);
        // Offsets are applied to the stored base each frame rather than added to the current
        // rotation, so they never accumulate.
        mainCamera.transform.localRotation = initialRotation * panRotation;
    }
}
