using UnityEngine;

public class ObjectSwitcher : MonoBehaviour
{
    public GameObject objectToDisable;
    public GameObject objectToEnable;

    // Update is called once per frame
    void Update()
    {
        // Detect mouse click using raycast
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.gameObject == objectToDisable)
                {
                    // Disable the clicked object
                    objectToDisable.SetActive(false);

                    // Enable the new object
                    objectToEnable.SetActive(true);
                }
            }
        }
    }
}
