/*
 * Plays the example's scenes through Engine.Command strings, as a player would, and checks scene
 * objects, private fields and captured console output. Each test gets a fresh engine from
 * Engine.Reset and the scenes that Program.AddScenes registers. Console output goes into a
 * StringWriter, so log lines can be asserted as text. Engine state is static and the console is
 * redirected, so parallel test runs are disabled for the assembly.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The scripts in the example's scenes, driven by typed commands as a player plays
public class GameTests : IDisposable
{
    /// <summary>
    /// Collects every console line written since this test's constructor ran; Logged and the
    /// split-by-line checks read it.
    /// </summary>
    readonly StringWriter log = new StringWriter();
    /// <summary>
    /// Kept so that Dispose can put the real console back after the test.
    /// </summary>
    readonly TextWriter console = Console.Out;

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test. Reset first
    /// destroys the root objects and input state left by the previous test, and only then are the
    /// scenes registered.
    /// </summary>
    public GameTests()
    {
        Engine.Reset();
        Program.AddScenes();
        Console.SetOut(log);
    }

    public void Dispose() => Console.SetOut(console);

    /// <summary>
    /// Loads a scene and then runs two frames, as Engine.Play does before it reads any commands, so
    /// tests begin from the same state a typed session does.
    /// </summary>
    static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>
    /// Engine.Command runs one Frame after most commands, but not after wait, screen, quit or an
    /// unknown command. Its return value is ignored here, so a "quit" would not stop the commands
    /// that follow it.
    /// </summary>
    static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Engine.Command(command);
        }
    }

    /// <summary>
    /// Returns the first object of the type; if the scene has none, this throws on the empty array
    /// instead of returning null.
    /// </summary>
    static T Find<T>() where T : Object => Object.FindObjectsOfType<T>()[0];

    /// <summary>
    /// Reads a private instance field by name, such as an Email's "completed" flag. A misspelled
    /// name fails with a null reference.
    /// </summary>
    static object Field(object target, string name) => target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    /// <summary>
    /// Rotates local +z, which is Unity's forward axis, by the transform's rotation.
    /// </summary>
    static Vector3 Forward(Transform transform) => transform.rotation * new Vector3(0, 0, 1);

    /// <summary>
    /// This is a substring match over the whole log, so it also matches the text inside a longer
    /// line.
    /// </summary>
    bool Logged(string text) => log.ToString().Contains(text);

    [Fact]
    public void PlayOnTheStartScreenLoadsTheGame()
    {
        Load("StartScreen");
        // The Frame that Command runs after the press is what lets the scene switch appear before
        // the asserts: the start screen's button is gone and the player exists.
        Do("press Play");
        Assert.True(Logged("Button was clicked!"));
        Assert.NotNull(GameObject.Find("Player"));
        Assert.Null(GameObject.Find("Play"));
    }

    [Fact]
    public void SequencePlaysTheIntroEachEmailsVoiceAndTheConclusion()
    {
        Load("Scenes/SampleScene");
        EmailManager emailManager = Find<EmailManager>();
        GameObject first = emailManager.emails[0].gameObject, second = emailManager.emails[1].gameObject;
        // Pressing Open Next 1.6 s after the click plays the intro but opens no email yet; only
        // the press 1.5 s later opens email 0.
        Do("key Space", "click", "wait 1.6", "press Open Next");
        Assert.True(Logged("Audio: Intro"));
        Assert.False(first.activeSelf);
        Do("wait 1.5", "press Open Next");
        Assert.True(first.activeSelf);
        Assert.True(Logged("Audio: Email 0 voice"));
        // A Close pressed right away leaves the email open; after 2 s the same press closes it.
        Do("press Close");
        Assert.True(first.activeSelf);
        Do("wait 2", "press Close");
        Assert.False(first.activeSelf);
        Do("press Open Next");
        Assert.True(second.activeSelf);
        Assert.True(Logged("Audio: Email 1 voice"));
        // The conclusion audio starts 1.9 s after the last close, and completion is logged only
        // within the next 0.2 s.
        Do("wait 2", "press Close", "wait 1.9");
        Assert.True(Logged("Audio: Conclusion"));
        Assert.False(Logged("Game Sequence Completed."));
        Do("wait 0.2");
        Assert.True(Logged("Game Sequence Completed."));
    }

    [Fact]
    public void ClickingTheComputerSeatsThePlayerAndARightClickLeaves()
    {
        Load("Scenes/SampleScene");
        Transform camera = Camera.main.transform;
        CameraController controller = Find<CameraController>();
        Canvas screen = controller.interactionUI;
        GameObject crosshair = GameObject.Find("Crosshair");
        // A click seats the player: the camera moves to z 1.4, the screen canvas shows as an
        // overlay, the cursor is freed and the crosshair is hidden.
        Do("click", "wait 1.6");
        Assert.Equal(1.4f, camera.position.z, 3);
        Assert.True(screen.gameObject.activeSelf);
        Assert.Equal(RenderMode.ScreenSpaceOverlay, screen.renderMode);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        Assert.False(crosshair.activeSelf);
        Do("rclick", "wait 1.6");
        Assert.Equal(0, camera.position.z, 3);
        Assert.False(screen.gameObject.activeSelf);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
        Assert.True(crosshair.activeSelf);
        Do("click", "wait 1.6");
        Assert.True(Cursor.visible);
        // Once the controller is told zooming out is not allowed, a right click leaves the player
        // seated with the screen still shown.
        controller.NotAllowedToZoomOut();
        Do("rclick", "wait 1.6");
        Assert.Equal(1.4f, camera.position.z, 3);
        Assert.True(screen.gameObject.activeSelf);
    }

    [Fact]
    public void MouseLookTurnsThePlayerAndPitchesWithinNinetyDegrees()
    {
        Load("Scenes/SampleScene");
        Transform player = GameObject.Find("Player").transform, camera = Camera.main.transform;
        // In a quaternion, x is sin(half the pitch). So sin(π/12) is a 30-degree pitch from a
        // mouse Y of -9, and a forward x of 1 is a 90-degree yaw from a mouse X of 27: 10/3
        // degrees per unit in each case.
        Do("look 27 -9");
        Assert.Equal(1, Forward(player).x, 3);
        Assert.Equal(Math.Sin(Math.PI / 12), camera.localRotation.x, 3);
        // Facing sideways, the click hits nothing: no hit is logged and the player stays standing
        // at z 0.
        Do("click", "wait 1.6");
        Assert.False(Logged("Hit object"));
        Assert.Equal(0, camera.position.z, 3);
        // By the same rate, -100 would add about 333 degrees of pitch; x equal to sin(π/4) shows
        // the pitch stops at 90 degrees.
        Do("look 0 -100");
        Assert.Equal(Math.Sin(Math.PI / 4), camera.localRotation.x, 3);
    }

    [Fact]
    public void HoldingTheRightButtonZoomsAndReleasingItZoomsBack()
    {
        Load("Scenes/SampleScene");
        Do("hold", "wait 0.5");
        // Half a second of holding narrows the field of view from 60 to between 40 and 41; one
        // second after release it is back at exactly 60.
        Assert.InRange(Camera.main.fieldOfView, 40, 41);
        Do("release", "wait 1");
        Assert.Equal(60, Camera.main.fieldOfView);
    }

    [Fact]
    public void EmailViewShowsTheEmailAndGradesTheAnswer()
    {
        Load("Scenes/SampleScene");
        Email inboxEmail = Find<EmailManager>().emails[0];
        Do("key Space", "wait 3.1", "click", "wait 1.6", "press Open Next", "press Email 0", "press Email 0", "wait 0.1");
        GameObject view = GameObject.Find("Email View(Clone)");
        // GetComponentsInChildren gives the texts in hierarchy order: sender, subject, body, then
        // address.
        string[] texts = view.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).ToArray();
        Assert.Equal(new[] { "IT Support", "Your password expires today", "Reset it here within the hour.", "it-support@examp1e.com" }, texts);
        Assert.NotNull(GameObject.Find("Template 0"));
        Assert.Null(GameObject.Find("Template 1"));
        // For email 0, Safe is graded Incorrect and Phishing Correct; for email 1 it is the other
        // way round.
        Do("press Safe");
        Assert.NotNull(GameObject.Find("Incorrect"));
        Assert.Null(GameObject.Find("Correct"));
        // The destroyed view compares equal to null, as a destroyed UnityEngine.Object does, even
        // though the C# reference still exists.
        Assert.True(view == null);
        Assert.True((bool)Field(inboxEmail, "completed"));
        // Although Email 0 was pressed twice, the email0 event is broadcast exactly once.
        Assert.Single(log.ToString().Split(Environment.NewLine), line => line == "Broadcasting Global Event: email0");
        Do("press Phishing");
        Assert.NotNull(GameObject.Find("Correct"));
        Assert.Null(GameObject.Find("Incorrect"));
        Do("wait 2", "press Close", "press Open Next", "press Email 1", "press Email 1", "wait 0.1", "press Safe");
        Assert.NotNull(GameObject.Find("Correct"));
        Do("press Phishing");
        Assert.NotNull(GameObject.Find("Incorrect"));
    }

    [Fact]
    public void GlobalEventsReachOnlyEnabledHooksForTheirName()
    {
        Load("Scenes/SampleScene");
        Email[] emails = Find<EmailManager>().emails;
        GlobalEvent globalEvent = Find<GlobalEvent>();
        int later = 0;
        foreach (GlobalEventHook hook in Object.FindObjectsOfType<GlobalEventHook>())
        {
            // Counts the delayed callback of every hook in the scene.
            hook.onCoroutineTriggered.AddListener(() => later++);
        }
        // Only the hook for email1 reacts, and only that email is marked completed.
        globalEvent.defaultEventName = "email1";
        Do("send Game TriggerDefaultEvent");
        Assert.True((bool)Field(emails[1], "completed"));
        Assert.False((bool)Field(emails[0], "completed"));
        // The delayed callback has not fired during the frame that followed the send; it fires on
        // the next frame.
        Assert.Equal(0, later);
        Engine.Frame();
        Assert.Equal(1, later);
        // With the hooks' object inactive, firing email0 no longer marks email 0 completed.
        GameObject.Find("Inbox Events").SetActive(false);
        globalEvent.defaultEventName = "email0";
        Do("send Game TriggerDefaultEvent");
        Assert.False((bool)Field(emails[0], "completed"));
    }

    [Fact]
    public void TimerEndsOnceItsDurationHasPassedAndNotBefore()
    {
        TimerEventHook timer = new GameObject("Timer").AddComponent<TimerEventHook>();
        int ended = 0;
        timer.onTimerEnded.AddListener(() => ended++);
        timer.defaultTimerDuration = 1;
        timer.StartDefaultTimer();
        // 0.9 s is short of the 1 s duration; 0.2 s more crosses it once, and a further 2 s adds
        // no second end.
        Engine.Run(0.9f);
        Assert.Equal(0, ended);
        Engine.Run(0.2f);
        Assert.Equal(1, ended);
        Engine.Run(2);
        Assert.Equal(1, ended);
    }

    [Fact]
    public void TimersLoopCancelAndRestartAndActivationHooksFire()
    {
        TimerEventHook timer = new GameObject("Timer").AddComponent<TimerEventHook>();
        int ended = 0;
        timer.onTimerEnded.AddListener(() => ended++);
        timer.isLooping = true;
        timer.StartTimer(1);
        // A looping 1 s timer ends twice in 2.1 s; cancelling it stops further ends.
        Engine.Run(2.1f);
        Assert.Equal(2, ended);
        timer.CancelTimer();
        Engine.Run(2);
        Assert.Equal(2, ended);
        timer.isLooping = false;
        timer.StartTimer(1);
        Engine.Run(0.5f);
        // Restarting at 0.5 s starts the count again, so there is no end at 1.4 s after the first
        // start, only 1.1 s after the restart.
        timer.StartTimer(1);
        Engine.Run(0.9f);
        Assert.Equal(2, ended);
        Engine.Run(0.2f);
        Assert.Equal(3, ended);

        ActivationEventHook hook = new GameObject("Light").AddComponent<ActivationEventHook>();
        int enabled = 0, disabled = 0;
        hook.onEnabled.AddListener(() => enabled++);
        hook.onDisabled.AddListener(() => disabled++);
        // Deactivating and then reactivating the object fires each hook once.
        hook.gameObject.SetActive(false);
        hook.gameObject.SetActive(true);
        Assert.Equal((1, 1), (enabled, disabled));
    }

    [Fact]
    public void AudioPlaysTheAskedClipsAndTriggersOncePerPlay()
    {
        Load("Scenes/SampleScene");
        AudioManager audioManager = Find<AudioManager>();
        // Index 2 logs the Email 1 voice and index 4 the conclusion. The asserted list holds only
        // these two lines, so index -1 and the PlayNextClip that follows log no audio line.
        audioManager.PlaySpecificClip(2);
        audioManager.PlaySpecificClip(4);
        audioManager.PlaySpecificClip(-1);
        audioManager.PlayNextClip();
        Assert.Equal(new[] { "Audio: Email 1 voice", "Audio: Conclusion" }, log.ToString().Split(Environment.NewLine).Where(line => line.StartsWith("Audio:")));

        AudioSource speaker = new GameObject("Speaker").AddComponent<AudioSource>();
        int sounds = 0;
        var onSound = new UnityEvent();
        onSound.AddListener(() => sounds++);
        // Engine.Set writes the trigger's OnSound field by reflection.
        speaker.gameObject.AddComponent<AudioTrigger>().Set("OnSound", onSound);
        // 44100 samples at 44100 Hz make a one-second clip: it triggers once within 0.5 s, has
        // ended by 1.1 s, and a fresh Play triggers again within one frame.
        speaker.clip = AudioClip.Create("Beep", 44100, 1, 44100, false);
        speaker.Play();
        Engine.Run(0.5f);
        Assert.Equal(1, sounds);
        Engine.Run(0.6f);
        speaker.Play();
        Engine.Frame();
        Assert.Equal(2, sounds);

        // Three calls one second apart log clips 1 and 2 and then the end message, never a clip 3.
        Do("send Radio CallNextAudio", "wait 1", "send Radio CallNextAudio", "wait 1", "send Radio CallNextAudio");
        string text = log.ToString();
        Assert.True(text.IndexOf("Playing audio clip 1") < text.IndexOf("Playing audio clip 2"));
        Assert.True(text.IndexOf("Playing audio clip 2") < text.IndexOf("All audio clips played."));
        Assert.False(Logged("Playing audio clip 3"));
    }

    [Fact]
    public void DismissingTheEmailListDestroysItOnce()
    {
        Load("Scenes/SampleScene");
        Do("click", "wait 1.6");
        DestroyObject destroyObject = Find<DestroyObject>();
        GameObject emailList = destroyObject.gameObject, handed = null;
        destroyObject.onDestroyObject.AddListener(target => handed = target);
        // The listener receives the list object itself, and the Frame that follows the press
        // destroys it.
        Engine.Command("press Dismiss");
        Assert.Same(emailList, handed);
        Assert.True(emailList == null);
        // Once the list is gone, a second call has no target and logs an error.
        destroyObject.DestroyTarget();
        Assert.True(Logged("Error: No target object specified for destruction."));
    }

    [Fact]
    public void MonitorCopiesTheScreenIntoWorldSpace()
    {
        Load("Scenes/SampleScene");
        Camera worldCamera = new GameObject("World Camera").AddComponent<Camera>();
        Find<DuplicateAndConvertCanvas>().worldSpaceCamera = worldCamera;
        // The copy is placed at z 2.5 in world space, scaled to 0.01 and linked to the assigned
        // camera.
        Do("click", "wait 1.6", "send Monitor DuplicateAndConvert");
        Canvas copy = GameObject.Find("Computer Screen_Duplicate").GetComponent<Canvas>();
        Assert.Equal(2.5f, copy.transform.position.z);
        Assert.Equal(RenderMode.WorldSpace, copy.renderMode);
        Assert.Same(worldCamera, copy.worldCamera);
        Assert.Equal(0.01f, copy.transform.localScale.x);
        Find<DuplicateAndConvertCanvas>().worldSpaceCamera = null;
        // Without a camera the copy is refused with an error, so exactly one duplicate still
        // exists.
        Do("send Monitor DuplicateAndConvert");
        Assert.True(Logged("Error: Please assign both the object to duplicate and the world space camera."));
        Assert.Single(Object.FindObjectsOfType<Canvas>(), canvas => canvas.name == "Computer Screen_Duplicate");
    }

    [Fact]
    public void ClickingTheLampSwitchesItOn()
    {
        Load("Scenes/SampleScene");
        GameObject lamp = GameObject.Find("Lamp");
        // This first click seats the player at the computer and leaves the lamp alone.
        Do("click");
        Assert.True(lamp.activeSelf);
        // 54 is twice the 27 that gave a quarter turn in the mouse-look test, so the player turns
        // round 180 degrees before clicking and switching the lamp.
        Do("wait 1.6", "rclick", "wait 1.6", "look 54 0", "click");
        Assert.False(lamp.activeSelf);
        Assert.NotNull(GameObject.Find("Lamp On"));
    }

    [Fact]
    public void EmailListsLogTheShippedFile()
    {
        Load("Scenes/SampleScene");
        Do("click", "wait 1.6", "press List 1");
        string[] lines = File.ReadAllLines(Application.dataPath + "/EmailList.txt");
        string[] logged = log.ToString().Split(Environment.NewLine);
        Assert.Contains("Email [1]: " + lines[1], logged);
        Assert.Contains(lines[0].Replace("breakhere", ""), logged);
        Assert.Contains(lines[1].Replace("breakhere", ""), logged);
    }

    [Fact]
    public void EmailListsReportAMissingFile()
    {
        string path = Application.dataPath + "/EmailList.txt";
        // The file is moved back in the finally block, so a throwing frame cannot leave later
        // tests without it.
        File.Move(path, path + ".away");
        try
        {
            // An empty button array lets the opener start without a scene around it.
            new GameObject("List").AddComponent<EmailOpener>().emailButtons = new Button[0];
            new GameObject("Reader").AddComponent<EmailListReader>();
            // One frame runs Start on both objects: one logs that the file is missing and the
            // other that no text file is assigned.
            Engine.Frame();
        }
        finally
        {
            File.Move(path + ".away", path);
        }
        Assert.True(Logged("Error: Email list file not found"));
        Assert.True(Logged("Error: Text file not assigned in the inspector."));
    }

    [Fact]
    public void StartScreenCamerasPanWithinBoundsAndOrbitTheDesk()
    {
        Load("StartScreen");
        Transform pan = Camera.main.transform, orbit = GameObject.Find("Orbit Camera").transform, desk = GameObject.Find("Desk").transform;
        double most = 0;
        // After every frame the orbit camera must stay sqrt(26) from the desk and look straight at
        // it; a dot product of 1 between forward and the unit direction to the desk means exactly
        // that.
        for (int i = 0; i < 300; i++)
        {
            Engine.Frame();
            most = Math.Max(most, Math.Max(Math.Abs(pan.localRotation.x), Math.Abs(pan.localRotation.y)));
            Vector3 toDesk = desk.position - orbit.position;
            double distance = Math.Sqrt(toDesk.x * toDesk.x + toDesk.y * toDesk.y + toDesk.z * toDesk.z);
            Vector3 forward = Forward(orbit);
            Assert.Equal(Math.Sqrt(26), distance, 3);
            Assert.Equal(1, (forward.x * toDesk.x + forward.y * toDesk.y + forward.z * toDesk.z) / distance, 3);
        }
        // A bound of sin(π/400) to sin(π/360) on a quaternion part is a half-angle, so the pan's
        // widest swing in 300 frames must lie between 0.9 and 1 degree.
        Assert.InRange(most, Math.Sin(Math.PI / 400), Math.Sin(Math.PI / 360) + 1e-6);
    }

    [Fact]
    public void SpawnerWarnsWhenNoEmailIsLeft()
    {
        Load("Scenes/SampleScene");
        Do("click", "wait 1.6");
        EmailSpawner spawner = Find<EmailSpawner>();
        // The first two spawns find their emails; the third looks for "Email 2", finds none and
        // warns.
        spawner.TriggerSpawnEmail();
        spawner.TriggerSpawnEmail();
        Assert.False(Logged("Warning"));
        spawner.TriggerSpawnEmail();
        Assert.True(Logged("Warning: No GameObject found with name: Email 2"));
    }
}
