/*
 * Clones an assigned object, places it at a configured pose, and switches every non-world-space
 * canvas inside the clone to world space, scaled down and centred. DuplicateAndConvert does all
 * the work in one call and leaves the original untouched.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class DuplicateAndConvertCanvas : MonoBehaviour
{
    public GameObject objectToDuplicate;
    public Camera worldSpaceCamera;

    public float worldSpaceScale = 0.01f; // Default scaling for canvas in world space

    public Vector3 duplicatePosition = Vector3.zero;
    public Vector3 duplicateRotation = Vector3.zero;
    public Vector3 duplicateScale = Vector3.one;

    public void DuplicateAndConvert()
    {
        if (objectToDuplicate == null || worldSpaceCamera == null)
        {
            Debug.LogError("Please assign both the object to duplicate and the world space camera.");
            return;
        }

        // With no parent the clone sits at scene root, so the position, rotation and scale below
        // act as world values.
        GameObject duplicate = Instantiate(objectToDuplicate);
        duplicate.name = objectToDuplicate.name + "_Duplicate";
        duplicate.transform.position = duplicatePosition;
        duplicate.transform.rotation = Quaternion.Euler(duplicateRotation);
        duplicate.transform.localScale = duplicateScale;

        Canvas[] canvases = duplicate.GetComponentsInChildren<Canvas>();

        foreach (Canvas canvas in canvases)
        {
            // Canvases already in world space keep their settings, and only overlay or
            // camera-space ones are rewritten.
            if (canvas.renderMode != RenderMode.WorldSpace)
            {
                canvas.renderMode = RenderMode.WorldSpace;
                canvas.worldCamera = worldSpaceCamera;

                RectTransform canvasRect = canvas.GetComponent<RectTransform>();
                if (canvasRect != null)
                {
                    // Pixel-sized canvas units become world units, so at 0.01 a 1920-wide canvas
                    // spans 19.2 units.
                    canvasRect.localScale = Vector3.one * worldSpaceScale;
                    canvasRect.anchorMin = new Vector2(0.5f, 0.5f);
                    canvasRect.anchorMax = new Vector2(0.5f, 0.5f);
                    canvasRect.anchoredPosition3D = Vector3.zero;
                }
            }
        }

        Debug.Log("Object duplicated, transformed, and canvases converted to world space.");
    }
}
