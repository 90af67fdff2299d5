/*
 * Registers one builder per scene name and then starts Engine.Play on "StartScreen", with console
 * input as its command source. Each builder makes its GameObjects with Make, MakeButton and Text,
 * then wires components together through public fields, chained Set calls and UnityEvent
 * listeners. The start screen's Play button calls StartScreenController.PlayGame. The sample scene
 * ties one GameSequenceController, EmailManager, AudioManager and EmailUI to buttons, global event
 * hooks, a timer and the inbox's Email components. When a builder runs inside SceneManager.Build,
 * every behaviour stays disabled until the builder returns, so fields may be filled in any order
 * within it.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Plays the game's two scenes, built in code, from typed commands
public static class Program
{
    public static void Main()
    {
        // Registration must come first: SceneManager.LoadScene logs an error and loads nothing for
        // a name that has not been added.
        AddScenes();
        Engine.Play("StartScreen", Console.In);
    }

    public static void AddScenes()
    {
        // Add assigns by key, so a repeated name replaces the earlier builder instead of failing.
        SceneManager.Add("StartScreen", BuildStartScreen);
        SceneManager.Add("Scenes/SampleScene", BuildSampleScene);
    }

    public static void BuildStartScreen()
    {
        GameObject mainCamera = Make("Main Camera");
        mainCamera.AddComponent<CameraPan>().Set("mainCamera", mainCamera.AddComponent<Camera>());
        GameObject desk = Make("Desk", at: new Vector3(0, 0, 5));
        Make("Orbit Camera", at: Vector3.up).AddComponent<CameraRotate>().target = desk.transform;
        GameObject canvas = Make("Canvas");
        canvas.AddComponent<Canvas>();
        StartScreenController startScreen = canvas.AddComponent<StartScreenController>();
        Button play = MakeButton("Play", canvas);
        play.gameObject.AddComponent<ButtonLogger>().button = play;
        play.onClick.AddListener(startScreen.PlayGame);
    }

    public static void BuildSampleScene()
    {
        GameObject player = Make("Player");
        GameObject mainCamera = Make("Main Camera", player);
        Camera camera = mainCamera.AddComponent<Camera>();
        CameraController cameraController = mainCamera.AddComponent<CameraController>();
        GameObject crosshair = Make("Crosshair");
        GameObject computer = Make("Computer", at: new Vector3(0, 0, 2));
        // Layer 6 must agree with the mask 1 << 6 given to cameraController.interactableLayer
        // further down.
        computer.layer = 6;
        computer.AddComponent<SphereCollider>().radius = 0.5f;
        GameObject screenView = Make("Screen View", at: new Vector3(0, 0, 1.4f));
        computer.AddComponent<ObjectInteraction>().cameraTargetPosition = screenView.transform;
        GameObject lamp = Make("Lamp", at: new Vector3(0, 0, -3));
        lamp.AddComponent<SphereCollider>().radius = 0.5f;
        // Starts inactive at the lamp's position. The ObjectSwitcher below holds the lamp as
        // objectToDisable and this object as objectToEnable.
        GameObject lampOn = Make("Lamp On", at: new Vector3(0, 0, -3), active: false);

        GameObject game = Make("Game");
        AudioSource voice = game.AddComponent<AudioSource>();
        AudioManager audioManager = game.AddComponent<AudioManager>();
        audioManager.audioSource = voice;
        audioManager.voiceClips = new[] { Clip("Intro", 3), Clip("Email 0 voice", 2), Clip("Email 1 voice", 2), Clip("Conclusion", 2) };
        GameSequenceController sequence = game.AddComponent<GameSequenceController>();
        EmailManager emailManager = game.AddComponent<EmailManager>();
        sequence.audioManager = audioManager;
        sequence.emailManager = emailManager;
        game.AddComponent<StartGameOnSpace>().gameSequenceController = sequence;
        game.AddComponent<GlobalEvent>();
        ObjectSwitcher switcher = game.AddComponent<ObjectSwitcher>();
        switcher.objectToDisable = lamp;
        switcher.objectToEnable = lampOn;
        GameObject speakerLight = Make("Speaker Light", active: false);
        // The listeners form a loop: OnSound activates the speaker light, its
        // ActivationEventHook.onEnabled calls StartDefaultTimer, and onTimerEnded deactivates the
        // light again. The light starts inactive, so nothing fires until OnSound is raised.
        game.AddComponent<AudioTrigger>().Set("audioSource", voice).Set("OnSound", On(() => speakerLight.SetActive(true)));
        TimerEventHook timer = speakerLight.AddComponent<TimerEventHook>();
        speakerLight.AddComponent<ActivationEventHook>().onEnabled.AddListener(timer.StartDefaultTimer);
        timer.defaultTimerDuration = 1;
        timer.onTimerEnded.AddListener(() => speakerLight.SetActive(false));

        GameObject inboxEvents = Make("Inbox Events");
        GameObject radio = Make("Radio");
        AudioSequenceController radioSequence = radio.AddComponent<AudioSequenceController>();
        radioSequence.audioSource = radio.AddComponent<AudioSource>();
        radioSequence.audioClips = new[] { Clip("Radio 1", 1), Clip("Radio 2", 1) };
        DuplicateAndConvertCanvas monitor = Make("Monitor").AddComponent<DuplicateAndConvertCanvas>();

        GameObject screen = Make("Computer Screen");
        Canvas screenCanvas = screen.AddComponent<Canvas>();
        screenCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        screenCanvas.worldCamera = camera;
        GameObject inbox = Make("Inbox", screen);
        emailManager.emailSpawner = inbox.AddComponent<EmailSpawner>();
        MakeButton("Open Next", screen).onClick.AddListener(emailManager.OpenNextEmail);
        MakeButton("Close", screen).onClick.AddListener(sequence.OnEmailClosed);

        GameObject emailView = Make("Email View", screen, active: false);
        EmailUI emailUI = emailView.AddComponent<EmailUI>();
        Destroyer destroyer = emailView.AddComponent<Destroyer>();
        GameObject correct = Text("Correct", screen, active: false).gameObject;
        GameObject incorrect = Text("Incorrect", screen, active: false).gameObject;
        // On adds its calls in argument order and Invoke runs them in that order. So onCorrect and
        // onIncorrect first switch the Correct and Incorrect texts, and only then call
        // MarkAsCompleted.
        emailUI.Set("nameText", Text("Name", emailView)).Set("subjectText", Text("Subject", emailView))
            .Set("bodyText", Text("Body", emailView)).Set("emailText", Text("Address", emailView))
            .Set("Template0", Make("Template 0", emailView, active: false)).Set("Template1", Make("Template 1", emailView, active: false))
            .Set("globalEventObject", game)
            .Set("onCorrect", On(() => { correct.SetActive(true); incorrect.SetActive(false); }, emailUI.MarkAsCompleted))
            .Set("onIncorrect", On(() => { correct.SetActive(false); incorrect.SetActive(true); }, emailUI.MarkAsCompleted))
            .Set("onEmailCompleted", On(destroyer.TriggerDestroy));
        MakeButton("Safe", emailView).onClick.AddListener(emailUI.GaveGreen);
        MakeButton("Phishing", emailView).onClick.AddListener(emailUI.GaveRed);

        GameObject emailList = Make("Email List", screen);
        emailList.AddComponent<EmailOpener>().emailButtons = new[] { MakeButton("List 0", emailList), MakeButton("List 1", emailList) };
        // File.ReadAllText throws if EmailList.txt is missing under Application.dataPath. That
        // ends this builder here, and every assignment after this line is left undone.
        emailList.AddComponent<EmailListReader>().Set("emailListFile", new TextAsset(File.ReadAllText(Application.dataPath + "/EmailList.txt")));
        // The list targets its own GameObject. Destroying it also takes the Dismiss button, which
        // is made as its child.
        DestroyObject destroyList = emailList.AddComponent<DestroyObject>();
        destroyList.targetObjectToDestroy = emailList;
        MakeButton("Dismiss", emailList).onClick.AddListener(destroyList.DestroyAssignedObject);

        // MakeEmail sets safe to number == 1, so email 0 is flagged unsafe and email 1 safe. Each
        // email also takes template index number and emailID "email" + number.
        emailManager.emails = new[]
        {
            MakeEmail(0, inbox, emailView, "IT Support", "it-support@examp1e.com", "Your password expires today", "Reset it here within the hour."),
            MakeEmail(1, inbox, emailView, "Team Lead", "lead@example.com", "Meeting notes", "Notes from this morning's meeting.")
        };
        emailManager.gameSequenceController = sequence;
        // Adds one GlobalEventHook per email, all on the same Inbox Events object. Each hook
        // listens for the name that email's GetEmailID returns and calls only that email's
        // MarkAsCompleted.
        foreach (Email email in emailManager.emails)
        {
            GlobalEventHook hook = inboxEvents.AddComponent<GlobalEventHook>();
            hook.eventNameToListenFor = email.GetEmailID();
            hook.onGlobalEventTriggered.AddListener(email.MarkAsCompleted);
        }

        cameraController.playerBody = player.transform;
        // 1 << 6 is 64. Physics.Raycast keeps a sphere only when layerMask & (1 << layer) is
        // non-zero, so the computer on layer 6 passes (64 & 64), while the lamp on layer 0 gives
        // 64 & 1 = 0 and is skipped.
        cameraController.interactableLayer = 1 << 6;
        cameraController.interactionUI = screenCanvas;
        cameraController.objectToToggle = crosshair;
        monitor.objectToDuplicate = screen;
        monitor.worldSpaceCamera = camera;
        monitor.duplicatePosition = new Vector3(0, 0, 2.5f);
    }

    /// <summary>
    /// Builds one inbox entry as a child of inbox. Clicking its Button calls the Email's
    /// CallSpawnUI, and the entry's GameObject is left inactive when it is returned.
    /// </summary>
    static Email MakeEmail(int number, GameObject inbox, GameObject emailView, string name, string address, string subject, string body)
    {
        GameObject emailObject = Make("Email " + number, inbox);
        Email email = emailObject.AddComponent<Email>()
            .Set("emailName", name).Set("email", address).Set("emailSubject", subject).Set("emailBodyTemplate", body)
            .Set("template", number).Set("safe", number == 1).Set("emailID", "email" + number)
            .Set("nameText", Text("Name", emailObject)).Set("subjectText", Text("Subject", emailObject)).Set("emailUIPrefab", emailView);
        emailObject.AddComponent<Button>().onClick.AddListener(email.CallSpawnUI);
        emailObject.SetActive(false);
        return email;
    }

    static GameObject Make(string name, GameObject parent = null, Vector3 at = default, bool active = true)
    {
        var gameObject = new GameObject(name);
        // The parent is set before the position because the position setter converts the world
        // point into the parent's local space. With the order reversed, the point would end up as
        // a local offset instead.
        gameObject.transform.parent = parent?.transform;
        gameObject.transform.position = at;
        // Activity is applied last, after parenting. An object made with active false never has
        // its behaviours enabled by the calls above it.
        gameObject.SetActive(active);
        return gameObject;
    }

    static Button MakeButton(string name, GameObject parent) => Make(name, parent).AddComponent<Button>();

    static TextMeshProUGUI Text(string name, GameObject parent, bool active = true)
    {
        // The text starts out showing the object's own name, for example "Subject", until
        // something overwrites it.
        TextMeshProUGUI text = Make(name, parent, active: active).AddComponent<TextMeshProUGUI>();
        text.text = name;
        return text;
    }

    /// <summary>
    /// The sample count is seconds times 44100, played at 44100 Hz, which gives back the length.
    /// Clip("Intro", 3) makes 132300 samples, which AudioClip.Create turns into length 3, so
    /// AudioSource.isPlaying stays true for 3 seconds after Play.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    /// <summary>
    /// Returns a new event whose listeners run in the order given. With no arguments it returns an
    /// event with no listeners, whose Invoke does nothing.
    /// </summary>
    static UnityEvent On(params UnityAction[] calls)
    {
        var unityEvent = new UnityEvent();
        foreach (UnityAction call in calls)
        {
            unityEvent.AddListener(call);
        }
        return unityEvent;
    }
}
