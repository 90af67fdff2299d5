using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class Email : MonoBehaviour
{
    [SerializeField] private string emailName;
    [SerializeField] private string email;
    [SerializeField] private string emailSubject;
    [SerializeField] private int template;
    [SerializeField] private bool safe;
    [SerializeField] private bool completed;
    [SerializeField] private string emailID;

    [SerializeField] [TextArea(5, 10)] private string emailBodyTemplate;

    [SerializeField] private TextMeshProUGUI nameText; // Reference to the TextMeshProUGUI component for email name
    [SerializeField] private TextMeshProUGUI subjectText; // Reference to TextMeshProUGUI for email subject

    [SerializeField] private GameObject emailUIPrefab;

    public IEnumerator SpawnUI()
    {
        yield return null; // Wait for the next frame

        Transform parentCanvas = emailUIPrefab.transform.parent;

        // Store the local position of the template
        Vector3 originalLocalPosition = emailUIPrefab.transform.localPosition;
        Quaternion originalLocalRotation = emailUIPrefab.transform.localRotation;

        // Instantiate and parent the new UI object
        GameObject emailUI = Instantiate(emailUIPrefab, parentCanvas);

        // Restore the local position
        emailUI.transform.localPosition = originalLocalPosition;
        emailUI.transform.localRotation = originalLocalRotation;
        emailUI.SetActive(true);


        EmailUI emailUIScript = emailUI.GetComponent<EmailUI>();
        if (emailUIScript != null)
        {
            emailUIScript.SetEmailData(emailName, emailSubject, emailBodyTemplate, email, completed, emailID, template, safe);
        }
    }

    public void CallSpawnUI()
    {
        StartCoroutine(SpawnUI());
    }

    private void UpdateEmailUI()
    {
        if (nameText != null)
        {
            nameText.text = emailName;
        }

        if (subjectText != null)
        {
            subjectText.text = emailSubject;
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdateEmailUI();
    }

    // Getter method for emailID
    public string GetEmailID()
    {
        return emailID;
    }
    public void MarkAsCompleted()
    {
        completed = true;
    }
}
