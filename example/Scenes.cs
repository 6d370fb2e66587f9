// The host's part: Unity's scene and prefab files are not written, so each scene and prefab is
// built here in code as its file would hold it, with the scripts' fields set by name as a scene
// file sets them. The art is blank: plain named materials, sprites and clips.
using Lean.Localization;
using Lean.Touch;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Register builds the shared materials and prefabs and maps each scene name in Host.Scenes to a
/// method that builds that scene. The static fields carry those prefabs from Register into the
/// scene methods, so Register must run before any scene is built or those methods read null.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Five materials in the order Red, Yellow, Green, Blue, Purple. The same array goes to
    /// BoardCreator as allMaterials and to every mode's GameLogic as materials, so an index names
    /// the same colour in both.
    /// </summary>
    static Material[] colours;
    static GameObject audioManagerPrefab, crossPlatformPrefab, localizationPrefab;
    static GameObject ringPrefab, changeColorRingPrefab, orbPrefab;

    public static void Register()
    {
        // Once any scene is registered, a second call returns at once, so the materials and
        // prefabs are built only once.
        if (Host.Scenes.Count > 0) return;
        colours = new[] { Paint("Red", 1, 0, 0), Paint("Yellow", 1, 1, 0), Paint("Green", 0, 1, 0), Paint("Blue", 0, 0, 1), Paint("Purple", 0.6f, 0, 1) };
        var segment = Segment("Board", Paint("White", 1, 1, 1));
        var changeColorSegment = Segment("ChangeColorBoard", Paint("Rainbow", 0.5f, 0.5f, 0.5f));
        ringPrefab = Host.Prefab("BoardCreator");
        // Script sets fields by name, so the anonymous members boardPrefab and allMaterials must
        // match BoardCreator's public fields exactly.
        Script<BoardCreator>(ringPrefab, new { boardPrefab = segment, allMaterials = colours });
        changeColorRingPrefab = Host.Prefab("ChangeColorBoardCreator");
        Script<ChangeColorBoardCreator>(changeColorRingPrefab, new { boardPrefab = segment, changeColorPrefab = changeColorSegment, blackMaterial = Paint("Black", 0, 0, 0) });
        orbPrefab = Host.Prefab("ChangeColor");
        orbPrefab.tag = GameTags.ChangeColor;
        orbPrefab.AddComponent<SphereCollider>().radius = 0.3f;
        // The orb takes the Material object off the change-colour segment's renderer, so the orb
        // and that segment share one material instance.
        orbPrefab.AddComponent<MeshRenderer>().material = changeColorSegment.GetComponent<MeshRenderer>().material;
        orbPrefab.AddComponent<RotateForever>();

        audioManagerPrefab = Host.Prefab("AudioManager");
        audioManagerPrefab.AddComponent<AudioSource>();
        // AudioManager's Awake fetches the AudioSource added above with GetComponent. Without it,
        // audioSource stays null and PlaySound fails on the first sound played while sound is on.
        Script<AudioManager>(audioManagerPrefab, new { clickSound = Clip("click"), soundOnSprite = new Sprite { name = "sound_on" }, soundOffSprite = new Sprite { name = "sound_off" } });
        crossPlatformPrefab = Host.Prefab("CrossPlatform");
        crossPlatformPrefab.AddComponent<CrossPlatform>();
        localizationPrefab = Host.Prefab("LeanLocalization");
        // This is the only phrase defined, so GetTranslationText gives null for any other name.
        localizationPrefab.AddComponent<LeanLocalization>().Phrases["ShareMessage"] = "Can you pass more rings than me?";

        var ratePanel = Host.Prefab("RequesRatePanel");
        var likePanel = Host.Prefab("LikePanel");
        likePanel.transform.SetParent(ratePanel.transform);
        var rateAskPanel = Host.Prefab("RatePanel");
        rateAskPanel.transform.SetParent(ratePanel.transform);
        rateAskPanel.SetActive(false);
        Script<RequestRatePanel>(ratePanel, new { requestLikePanel = likePanel, requestRatePanel = rateAskPanel });
        // The prefab is stored in Resources.Assets under this exact spelling, so only a lookup
        // with the same string finds it.
        Resources.Assets["RequesRatePanel"] = ratePanel;

        Host.Scenes["HomeScene"] = Home;
        // Up and Down differ only in their GameLogic and StuffManager types. Both put the camera
        // at z -11 and the ball at z -2.75, the same offset as a segment's box centre, and both
        // let the ball tap.
        Host.Scenes["UpModeScene"] = () => Mode<GameLogicUp, StuffManagerUp>(new Vector3(0, 0, -11), new Vector3(0, -3.8f, -2.75f), new { boardPrefab = ringPrefab, changeColorPrefab = orbPrefab }, Player(true));
        Host.Scenes["DownModeScene"] = () => Mode<GameLogicDown, StuffManagerDown>(new Vector3(0, 0, -11), new Vector3(0, -3.8f, -2.75f), new { boardPrefab = ringPrefab, changeColorPrefab = orbPrefab }, Player(true));
        Host.Scenes["DashModeScene"] = Dash;
        Host.Scenes["FlyModeScene"] = Fly;
    }

    static void Home()
    {
        var canvas = Common(new Vector3(0, 0, -11));
        var soundButton = Make("SoundButton", canvas);
        // Button.image finds this Image through GetComponent, and AudioManager.UpdateSoundButton
        // sets its sprite through that property; without the Image that property would be null.
        soundButton.AddComponent<Image>();
        var modePanel = Make("ModePanel", canvas);
        ModeButton("UpModeButton", modePanel, GameConstants.best_score_upmode);
        ModeButton("DownModeButton", modePanel, GameConstants.best_score_downmode);
        ModeButton("DashModeButton", modePanel, GameConstants.best_score_dashmode);
        ModeButton("FlyModeButton", modePanel, GameConstants.best_score_flymode);
        modePanel.SetActive(false);
        // The Button is added inside the field list, after the Image. The bare name modePanel
        // gives the anonymous member that name, matching HomeSceneUI's field.
        Script<HomeSceneUI>(Make("HomeSceneUI", canvas), new { boardPrefab = ringPrefab, soundButton = soundButton.AddComponent<Button>(), modePanel });
        Script<RequestRateLogic>(Make("RequestRateLogic"), new { canvas });
        Make("TakeScreenShot").AddComponent<TakeScreenShot>();
    }

    static void ModeButton(string name, GameObject panel, string bestKey)
    {
        var button = Make(name, panel.transform);
        // Each button gets a GameConstants key in BestKey and an empty child Text named after it
        // plus "Best"; for example, "UpModeButton" gets "UpModeButtonBest".
        Script<ModeButtonInit>(button, new { BestKey = bestKey, bestText = Label(name + "Best", button.transform, "") });
    }

    static void Dash()
    {
        var container = Make("BoardContainer").transform;
        var logic = Mode<GameLogicDash, StuffManagerDash>(new Vector3(0, -0.3f, -11), new Vector3(0, -3.8f, -2.75f), new { boardPrefab = ringPrefab, changeColorPrefab = changeColorRingPrefab, boardContainer = container }, Player(false));
        // Mode hands the field list only to the StuffManager, so the GameLogic's own
        // boardContainer field is set here, to the same Transform.
        logic.boardContainer = container;
    }

    static void Fly()
    {
        // Mode runs this lambda after Common has made the tagged camera, so FindWithTag finds it.
        // Here the ball starts at y 2.25 and gets FlyModeBallController instead of
        // PlayerController.
        Mode<GameLogicFly, StuffManagerFly>(new Vector3(0, 0, -11), new Vector3(0, 2.25f, -2.75f), new { boardPrefab = ringPrefab, changeColorPrefab = changeColorRingPrefab },
            ball => Script<FlyModeBallController>(ball, new { maxSpeed = 5f, cameraTransform = GameObject.FindWithTag(GameTags.MainCamera).transform }));
        // The camera looks up at the climbing ball, as StuffManagerFly puts it back on a restart.
        GameObject.FindWithTag(GameTags.MainCamera).transform.eulerAngles = new Vector3(-30, 0, 0);
    }

    /// <summary>
    /// Player returns a delegate rather than adding the script itself, because the ball exists only
    /// inside Mode. Each call makes a new "jump" clip.
    /// </summary>
    static System.Action<GameObject> Player(bool canTap)
    {
        return ball => Script<PlayerController>(ball, new { canTap, jumpSound = Clip("jump") });
    }

    /// <summary>
    /// Mode builds one play scene: the common objects, a ball tagged Player, the start, score and
    /// game-over UI, and one GameLogic object carrying both TLogic and TStuff. It returns the
    /// TLogic so a caller can set fields that Mode does not.
    /// </summary>
    static TLogic Mode<TLogic, TStuff>(Vector3 cameraPosition, Vector3 ballPosition, object stuffFields, System.Action<GameObject> ballScript)
        where TLogic : GameLogic, new() where TStuff : MonoBehaviour, new()
    {
        var canvas = Common(cameraPosition);
        var ball = Make("Ball");
        ball.tag = GameTags.Player;
        ball.transform.position = ballPosition;
        ball.AddComponent<SphereCollider>().radius = 0.25f;
        ball.AddComponent<MeshRenderer>();
        ball.AddComponent<TrailRenderer>();
        ballScript(ball);

        var startPanel = Make("StartPanel", canvas);
        Label("StartText", startPanel.transform, "Tap to start");
        var scoreText = Label("ScoreText", canvas, "0");
        var overPanel = Make("OverPanel", canvas);
        var bestText = Label("BestText", overPanel.transform, "0");
        var restartBt = Make("RestartButton", overPanel.transform);
        var videoBtGroups = Make("VideoButtons", overPanel.transform);
        Make("ContinueButton", videoBtGroups.transform);
        var countdown = Label("CountdownText", overPanel.transform, "");
        // The panel is hidden only after its children are made. Because activeInHierarchy follows
        // the parent, the children stay hidden while it is off.
        overPanel.SetActive(false);

        var logic = Make("GameLogic");
        // The member names must match TLogic's public fields as they stand, including bestParticl
        // and ShowStartTime. The countdown Text goes into ShowStartTime.
        var script = Script<TLogic>(logic, new
        {
            materials = colours, startPanel, overPanel, scoreText, bestText, videoBtGroups,
            crashSound = Clip("crash"), scoreSound = Clip("score"), changeColorSound = Clip("change_color"),
            particle = Particle("Particle"), canvasTransform = canvas, restartBt, ShowStartTime = countdown,
            bestParticl = Particle("BestParticle"), bestSound = Clip("best")
        });
        Script<TStuff>(logic, stuffFields);
        return script;
    }

    // What every scene holds: InitGlobalObject first, so the global objects exist before any other
    // script wakes, then the camera, the touch input and the canvas.
    static Transform Common(Vector3 cameraPosition)
    {
        // The member is named leanLocalizationPrefab to match InitGlobalObject's field, even
        // though the static field here is localizationPrefab.
        Script<InitGlobalObject>(Make("InitGlobalObject"), new { audioManagerPrefab, crossPlatformPrefab, leanLocalizationPrefab = localizationPrefab });
        var camera = Make("Main Camera");
        camera.tag = GameTags.MainCamera;
        camera.transform.position = cameraPosition;
        Make("LeanTouch").AddComponent<LeanTouch>();
        return Make("Canvas").transform;
    }

    static T Script<T>(GameObject go, object fields) where T : Component, new()
    {
        var script = go.AddComponent<T>();
        foreach (var field in fields.GetType().GetProperties())
        {
            // Type.GetField with only a name finds public fields only. A member with no matching
            // public field makes GetField return null and SetValue throw NullReferenceException,
            // and a value of the wrong type makes SetValue throw ArgumentException.
            typeof(T).GetField(field.Name).SetValue(script, field.GetValue(fields));
        }
        return script;
    }

    static GameObject Make(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        // With worldPositionStays false, the new object keeps its local position, rotation and
        // scale under the parent; a null parent leaves it at the root.
        go.transform.SetParent(parent, false);
        return go;
    }

    static Text Label(string name, Transform parent, string text)
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static ParticleSystem Particle(string name)
    {
        var go = Make(name);
        go.AddComponent<MeshRenderer>();
        return go.AddComponent<ParticleSystem>();
    }

    // A board segment: a box 2.75 out from the ring's axis on local -Z, so that a segment at
    // angle 0 sits under the ball, with a child on its outer edge.
    static GameObject Segment(string name, Material material)
    {
        var segment = Host.Prefab(name);
        segment.AddComponent<MeshRenderer>().material = material;
        var box = segment.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 0, -2.75f);
        box.size = new Vector3(1.1f, 0.3f, 1f);
        // The Edge child sits at z -3.25, which is the box centre at -2.75 plus half of the box's
        // 1-unit depth: the box's outer face.
        var edge = Host.Prefab("Edge");
        edge.transform.SetParent(segment.transform);
        edge.transform.localPosition = new Vector3(0, 0, -3.25f);
        return segment;
    }

    static Material Paint(string name, float r, float g, float b)
    {
        return new Material { name = name, color = new Color(r, g, b) };
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }
}
