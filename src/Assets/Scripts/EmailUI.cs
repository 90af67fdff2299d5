using UnityEngine;
using TMPro; // Assuming you are using TextMeshPro for better text rendering
using UnityEngine.Events;

public class EmailUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI nameText; // Reference to the TextMeshProUGUI component for email name
    [SerializeField] private TextMeshProUGUI subjectText; // Reference to TextMeshProUGUI for email subject
    [SerializeField] private TextMeshProUGUI bodyText; // Reference to TextMeshProUGUI for email body
    [SerializeField] private TextMeshProUGUI emailText; // Reference to TextMeshProUGUI for email address

    [SerializeField] private string emailName;
    [SerializeField] private string emailSubject;
    [SerializeField] private string emailBody;
    [SerializeField] private string emailAddress;
    [SerializeField] private int templateNumber;
    [SerializeField] private string emailID;
    [SerializeField] private bool completed; // Flag to indicate if the email has been completed
    private bool completionReported; // Set once the completion events have fired
    [SerializeField] UnityEvent onEmailCompleted;
    [SerializeField] UnityEvent onCorrect;
    [SerializeField] UnityEvent onIncorrect;
    [SerializeField] GameObject globalEventObject;
    [SerializeField] GameObject Template0;
    [SerializeField] GameObject Template1;
    [SerializeField] GameObject Template2;
    [SerializeField] GameObject Template3;
    [SerializeField] GameObject Template4;
    [SerializeField] GameObject Template5;

    [SerializeField] private bool isSafe;

    // Method to set the email data and update the UI
    public void SetEmailData(string name, string subject, string body, string email, bool completedI, string id, int templateNumberI, bool isSafeI)
    {

        // Assign the email data
        emailName = name;
        emailSubject = subject;
        emailBody = body;
        emailAddress = email;
        emailID = id;
        completed = completedI;
        templateNumber = templateNumberI;
        isSafe = isSafeI;

        // Update the text components
        UpdateTextFields();
    }
    /// <summary>
    /// Each text component is optional; an unassigned one is skipped.
    /// </summary>
    void UpdateTextFields()
    {
        // Check if the references are assigned and update the text fields
        if (nameText != null)
        {
            nameText.text = emailName; // Set the email name in the UI

        }

        if (subjectText != null)
        {
            subjectText.text = emailSubject; // Set the email subject in the UI
        }

        if (bodyText != null)
        {
            bodyText.text = emailBody; // Set the email body in the UI
        }

        if (emailText != null)
        {
            emailText.text = emailAddress; // Set the email address in the UI
        }


    }
    /// <summary>
    /// Runs every frame, so the serialized fields always overwrite any other change made to the
    /// text components.
    /// </summary>
    void Update()
    {
        // Continuously update email data in the UI
        UpdateTextFields();

        // Check if the email was completed; if so, update and trigger events once
        if (completed && !completionReported)
        {
            // The broadcast from Update needs a GlobalEvent on globalEventObject, while
            // MarkAsCompleted broadcasts without that check.
            if (globalEventObject != null && globalEventObject.GetComponent<GlobalEvent>() != null)
            {
                Debug.Log(emailID);
                GlobalEvent.BroadcastEvent(emailID);
            }

            onEmailCompleted?.Invoke(); // Trigger the email completed event
            completionReported = true;
        }
    }
    private void Start()
    {
        if (completed)
        {
            onEmailCompleted?.Invoke(); // Trigger the email completed event
        }
        // Initialize by showing the correct template
        if (templateNumber == 0)
        {
            Template0.SetActive(true);
        }
        else if (templateNumber == 1)
        {
            Template1.SetActive(true);
        }
    }
    public void MarkAsCompleted()
    {
        completed = true; // Set the email as completed
        onEmailCompleted?.Invoke(); // Trigger the email completed event
        GlobalEvent.BroadcastEvent(emailID);
        // Setting the flag here stops the next Update from firing the events a second time.
        completionReported = true;

    }
    /// <summary>
    /// Exactly one of onCorrect or onIncorrect fires per call: green is correct only when isSafe is
    /// true.
    /// </summary>
    public void GaveGreen()
    {
        // false means unsafe and true means safe so if isSafe is true then theyre supposed to say green
        if (isSafe == true)
        {
            onCorrect?.Invoke();
        }
        else
        {
            onIncorrect?.Invoke();
        }
    }
    /// <summary>
    /// Mirror of GaveGreen: red is correct only when isSafe is false.
    /// </summary>
    public void GaveRed()
    {
        if (isSafe == false)
        {
            onCorrect?.Invoke();
        }
        else
        {
            onIncorrect?.Invoke();
        }
    }
}
