/*
 * Drives first-person mouse look with right-button zoom, and on left click glides the camera to a
 * focus point supplied by the clicked object, then opens an interaction canvas. Update runs in
 * three modes: idle while a move coroutine runs, waiting for a right click to return while
 * interacting, and otherwise look, zoom and click handling. The pose saved when an interaction
 * starts is the one the exit move returns to, and allowedToZoomOut can block that exit.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;


public class CameraController : MonoBehaviour
{
    public float mouseSensitivity = 100f;
    [SerializeField]
    public bool allowedToZoomOut = true;
    public Transform playerBody;
    public LayerMask interactableLayer;
    public Canvas interactionUI;
    public float raycastRange = 5f;

    /// <summary>
    /// Set only once the camera has arrived and the UI is open; clearing it on exit returns Update
    /// to free-look mode.
    /// </summary>
    private bool isInteracting = false;
    /// <summary>
    /// Accumulated pitch in degrees, kept within -90 to 90 so the view cannot flip past straight up
    /// or down.
    /// </summary>
    private float xRotation = 0f;
    private RectTransform uiRectTransform;

    public float cameraMoveDuration = 1.5f;
    /// <summary>
    /// True while MoveCameraToPosition runs, so Update returns early and mouse look cannot fight
    /// the interpolation.
    /// </summary>
    private bool isMovingToPosition = false;
    private Vector3 targetCameraPosition;
    private Quaternion targetCameraRotation;
    private Vector3 originalCameraPosition;
    private Quaternion originalCameraRotation;

    public float zoomFOV = 40f; // The FOV for zoom
    public float normalFOV = 60f; // The normal FOV
    public float zoomSpeed = 10f;

    public UnityEvent onInteraction;
    public UnityEvent onExit;

    public GameObject objectToToggle; // Reference to the GameObject to turn off/on
    private bool isObjectOff = false; // Track whether the object is off or on

    private bool isZoomed = false;
    private Camera mainCamera;

    void Start()
    {
        // The interaction flow unlocks the cursor, and the exit flow locks it again.
        Cursor.lockState = CursorLockMode.Locked;
        interactionUI.gameObject.SetActive(false);
        uiRectTransform = interactionUI.GetComponent<RectTransform>();  // Get RectTransform

        mainCamera = Camera.main;
        mainCamera.fieldOfView = normalFOV;

        // Ensure the object is on at the start
        if (objectToToggle != null)
        {
            objectToToggle.SetActive(true); // Make sure it's on initially
        }
    }

    void Update()
    {
        if (isMovingToPosition)
        {
            return; // Skip logic if moving to a position
        }

        if (isInteracting)
        {
            if (Input.GetMouseButtonDown(1)) // Right mouse button pressed
            {
                if (allowedToZoomOut == true)
                {
                    interactionUI.gameObject.SetActive(false);
                    isInteracting = false;
                    onExit?.Invoke();
                    ToggleObjectState(false);

                    // The cursor is relocked only after the camera has returned, so it stays free
                    // during the move back.
                    StartCoroutine(MoveCameraToPosition(originalCameraPosition, originalCameraRotation, () =>
                    {
                        Cursor.lockState = CursorLockMode.Locked;
                        Cursor.visible = false;
                    }));
                }
            }
        }
        else
        {
            // Camera rotation logic
            float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity * Time.deltaTime;
            // Axis delta scaled by sensitivity and frame time, so an axis of 0.5 at sensitivity
            // 100 with 0.02 s frames gives 1 degree.
            float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity * Time.deltaTime;

            xRotation -= mouseY;
            xRotation = Mathf.Clamp(xRotation, -90f, 90f);

            transform.localRotation = Quaternion.Euler(xRotation, 0f, 0f);
            // Yaw turns the body and pitch turns only this transform, so the body rotates without
            // tilting.
            playerBody.Rotate(Vector3.up * mouseX);

            // Left-click interaction
            if (Input.GetMouseButtonDown(0))
            {
                InteractWithObject();
            }

            // Zoom logic when holding the right mouse button
            if (Input.GetMouseButton(1))
            {
                if (!isInteracting)
                { // Right mouse button held down
                    isZoomed = true;
                    // Lerping from the current value each frame eases in: with zoomSpeed 10 at 60
                    // fps, each frame closes about a sixth of the remaining gap.
                    mainCamera.fieldOfView = Mathf.Lerp(mainCamera.fieldOfView, zoomFOV, Time.deltaTime * zoomSpeed);
                }
            }
            else
            {
                // Right mouse button released, zoom back to normal FOV
                if (isZoomed)
                {
                    mainCamera.fieldOfView = Mathf.Lerp(mainCamera.fieldOfView, normalFOV, Time.deltaTime * zoomSpeed);

                    // The eased approach never lands exactly on normalFOV, so once within 0.1 it
                    // snaps and clears isZoomed to stop further work.
                    if (Mathf.Abs(mainCamera.fieldOfView - normalFOV) < 0.1f)
                    {
                        mainCamera.fieldOfView = normalFOV;
                        isZoomed = false;
                    }
                }
            }
        }
    }

    void InteractWithObject()
    {
        RaycastHit hit;
        // The ray goes through the screen centre and is limited to raycastRange and
        // interactableLayer.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0)), out hit, raycastRange, interactableLayer))
        {
            Debug.Log("Hit object: " + hit.collider.name);

            ObjectInteraction interactableObject = hit.collider.GetComponent<ObjectInteraction>();

            if (interactableObject != null)
            {
                onInteraction?.Invoke();
                // Saved in world space so that the return move restores the exact pre-interaction
                // pose.
                originalCameraPosition = transform.position;
                originalCameraRotation = transform.rotation;

                targetCameraPosition = interactableObject.cameraTargetPosition.position;
                targetCameraRotation = interactableObject.cameraTargetPosition.rotation;

                StartCoroutine(MoveCameraToPosition(targetCameraPosition, targetCameraRotation, () =>
                {
                    // After the camera has moved, show the UI
                    Cursor.lockState = CursorLockMode.None;
                    Cursor.visible = true;
                    // Opening the UI sets isInteracting, so Update switches to waiting for the
                    // right-click exit.
                    OpenInteractionUI();
                }));
            }
        }
    }

    IEnumerator MoveCameraToPosition(Vector3 targetPosition, Quaternion targetRotation, System.Action onComplete = null)
    {
        isMovingToPosition = true;

        float elapsedTime = 0f;
        Vector3 startingPosition = transform.position;
        Quaternion startingRotation = transform.rotation;

        // Move over time duration
        while (elapsedTime < cameraMoveDuration)
        {
            // The fraction elapsed/duration climbs from 0, so with 1.5 s and 0.75 s elapsed the
            // camera is halfway.
            transform.position = Vector3.Lerp(startingPosition, targetPosition, elapsedTime / cameraMoveDuration);
            transform.rotation = Quaternion.Lerp(startingRotation, targetRotation, elapsedTime / cameraMoveDuration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // The loop ends before the fraction reaches 1, and a zero duration skips it, so the exact
        // final pose is set here.
        transform.position = targetPosition;
        transform.rotation = targetRotation;

        isMovingToPosition = false;

        onComplete?.Invoke();
    }

    void OpenInteractionUI()
    {
        isInteracting = true;

        // Set Canvas mode to Screen Space Overlay
        interactionUI.renderMode = RenderMode.ScreenSpaceOverlay;

        // Activate the UI
        interactionUI.gameObject.SetActive(true);
        ToggleObjectState(true);
    }

    public void AllowedToZoomOut()
    {
        allowedToZoomOut = true;
    }

    public void NotAllowedToZoomOut()
    {
        allowedToZoomOut = false;
    }

    // Toggle the object's active state
    private void ToggleObjectState(bool turnOff)
    {
        if (objectToToggle != null)
        {
            objectToToggle.SetActive(!turnOff); // Turn on if turnOff is false, off if true
            isObjectOff = turnOff; // Update the object state tracking
        }
    }
}
