using UnityEngine;

public class CameraRotate : MonoBehaviour
{
    public Transform target;
    public float speed = 10;

    // Update is called once per frame
    void Update()
    {
        transform.RotateAround(target.position, Vector3.up, speed * Time.deltaTime);
        transform.LookAt(target);
    }
}
