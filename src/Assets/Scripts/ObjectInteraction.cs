using UnityEngine;

public class ObjectInteraction : MonoBehaviour
{
    public Transform cameraTargetPosition; // The position to move the camera to when this object is clicked

}
