/*
 * Registers three scene builders with the engine by name and builds a scene from the game's
 * classes whenever the engine loads it. Each builder creates objects and sets script fields right
 * after AddComponent. Engine.Load sends Awake only after the builder returns, in the order the
 * components were added, so fields set here are already in place when a script wakes. Game ties a
 * tagged core and its four paddles to an audio object, the UI labels and a camera. The camera's
 * Loader gets a GameManager prefab, whose spawner prefab carries the bit prefab.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes Menu, Intro and Game, built from the game's own classes with the names, tags, fields
/// and order that the scripts look up, as the engine would load them.
/// </summary>
public static class Scenes
{
    // The paddles stand this far from the centre. A bit (radius 0.25) passes a paddle's zone
    // (radius 0.5) before it reaches the centre's collider (radius 0.5).
    public const float PADDLE_DISTANCE = 2f;

    /// <summary>
    /// Engine.Begin and Application.LoadLevel look scenes up in this table, so it must be filled
    /// before Begin; loading a name that is not in it throws KeyNotFoundException.
    /// </summary>
    public static void Register()
    {
        Engine.scenes["Menu"] = Menu;
        Engine.scenes["Intro"] = Intro;
        Engine.scenes["Game"] = Game;
    }

    static void Menu()
    {
        Screen(CameraObject());
        new GameObject("StartButton").AddComponent<Button>().interactable = false;
        new GameObject("StartText").AddComponent<Text>();
        new GameObject("MenuManager").AddComponent<MenuManager>();
    }

    static void Intro()
    {
        TextMesh console = new GameObject("Console").AddComponent<TextMesh>();
        GameObject camera = CameraObject();
        // ConsoleScript and IntroCamera both point at the one Console TextMesh, and the sound
        // array puts the server sound at index 0 and the typing sound at index 1.
        camera.AddComponent<ConsoleScript>().textObject = console;
        camera.AddComponent<ConsoleAutomator>().sfxPlayer = new[] { Sound("Server Sound", camera), Sound("Typing Sound", camera) };
        camera.AddComponent<IntroCamera>().outputScreen = console;
        Screen(camera);
    }

    static void Game()
    {
        GameObject sounds = new GameObject("AudioManager");
        AudioManager audio = sounds.AddComponent<AudioManager>();
        audio.hitSFXPlayer = Sound("Hit Sound", sounds);
        audio.missSFXPlayer = Sound("Miss Sound", sounds);
        audio.musicSource = Sound("Music", sounds);

        // The core is tagged Player so that a tag lookup finds it.
        GameObject core = new GameObject("Core");
        core.tag = "Player";
        core.AddComponent<Rigidbody2D>();
        core.AddComponent<Animator>();
        Player player = core.AddComponent<Player>();
        player.rotationSpeedMagnitude = 900f;
        // Child takes world coordinates and the core sits at the origin, so North lands at (0, 2)
        // and West at (-2, 0). As children, the paddles turn with the core when its Rigidbody2D
        // rotates it.
        player.paddleNorth = NewPaddle("Paddle North", core, 0f, PADDLE_DISTANCE);
        player.paddleSouth = NewPaddle("Paddle South", core, 0f, -PADDLE_DISTANCE);
        player.paddleEast = NewPaddle("Paddle East", core, PADDLE_DISTANCE, 0f);
        player.paddleWest = NewPaddle("Paddle West", core, -PADDLE_DISTANCE, 0f);
        player.rendererNorth = Child("Marker North", core, 0f, 0f).AddComponent<SpriteRenderer>();
        player.rendererSouth = Child("Marker South", core, 0f, 0f).AddComponent<SpriteRenderer>();
        player.rendererEast = Child("Marker East", core, 0f, 0f).AddComponent<SpriteRenderer>();
        player.rendererWest = Child("Marker West", core, 0f, 0f).AddComponent<SpriteRenderer>();
        // The Centre collider keeps the default radius 0.5 and shares its object with
        // PlayerDamage, so trigger messages caused by bits reach PlayerDamage.
        GameObject centre = Child("Centre", core, 0f, 0f);
        centre.AddComponent<Collider2D>();
        centre.AddComponent<Animator>();
        PlayerDamage damage = centre.AddComponent<PlayerDamage>();

        // The health and score labels start disabled, while ConsoleText stays enabled.
        Label("HealthText").enabled = false;
        Label("ScoreText").enabled = false;
        GameObject message = new GameObject("MessageBackground");
        message.AddComponent<Image>();
        Child("MessageText", message, 0f, 0f).AddComponent<Text>();
        Label("ConsoleText");

        GameObject camera = CameraObject();
        damage.cameraAnimator = camera.AddComponent<Animator>();
        Screen(camera);
        // Loader is the last behaviour added, so it is the last of this scene's behaviours to get
        // Awake.
        camera.AddComponent<Loader>().gameManager = GameManagerPrefab();
    }

    /// <summary>
    /// The GameManager prefab, with the prefabs it copies into the scene.
    /// </summary>
    static GameObject GameManagerPrefab()
    {
        // Engine.Prefab drops each object from the engine's list. These objects get no frames, are
        // not found by Find and survive scene loads. Their behaviours sit in the fresh list, but
        // Load skips them, so they never get Awake; only copies made by Instantiate come to life.
        GameObject bit = Engine.Prefab("Bit");
        bit.tag = "Enemy";
        bit.AddComponent<SpriteRenderer>();
        bit.AddComponent<Animator>();
        bit.AddComponent<Collider2D>().radius = 0.25f;
        bit.AddComponent<Enemy>();

        GameObject spawner = Engine.Prefab("Spawner");
        spawner.AddComponent<SpriteRenderer>();
        spawner.AddComponent<Animator>();
        EnemySpawner enemySpawner = spawner.AddComponent<EnemySpawner>();
        // The spawner holds a reference to the bit prefab itself, and Instantiate's field copy
        // hands that same reference to each spawner copy.
        enemySpawner.enemy = bit;
        enemySpawner.distanceInBeats = 2;

        GameObject spawnerRoot = Engine.Prefab("Spawner Root");
        spawnerRoot.AddComponent<Rigidbody2D>();

        GameObject prefab = Engine.Prefab("GameManager");
        GameManager gameManager = prefab.AddComponent<GameManager>();
        gameManager.spawnerObject = spawner;
        gameManager.spawnerRoot = spawnerRoot;
        // Grid is a bare prefab that has only its Transform.
        gameManager.grid = Engine.Prefab("Grid");
        return prefab;
    }

    static GameObject CameraObject()
    {
        GameObject camera = new GameObject("Camera");
        // ViewportToWorldPoint adds the viewport z to this -10, so (0.5, 0.5, 10) lands at world
        // (0, 0, 0).
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>();
        return camera;
    }

    // Every scene's camera shows the old-TV effect with the webcam's reflex.
    static void Screen(GameObject camera)
    {
        camera.AddComponent<OLDTVTube>();
        camera.AddComponent<CameraReflex>();
    }

    static GameObject NewPaddle(string name, GameObject core, float x, float y)
    {
        GameObject paddle = Child(name, core, x, y);
        paddle.AddComponent<SpriteRenderer>();
        paddle.AddComponent<Animator>();
        paddle.AddComponent<Collider2D>();
        // The clone is placed at the paddle's own world point, so its local offset from the paddle
        // is zero.
        paddle.AddComponent<Paddle>().cloneAnimator = Child(name + " Clone", paddle, x, y).AddComponent<Animator>();
        return paddle;
    }

    /// <summary>
    /// The position is set before SetParent, which keeps the world position, so x and y are world
    /// coordinates wherever the parent stands.
    /// </summary>
    static GameObject Child(string name, GameObject parent, float x, float y)
    {
        GameObject child = new GameObject(name);
        child.transform.position = new Vector3(x, y, 0f);
        child.transform.SetParent(parent.transform);
        return child;
    }

    static AudioSource Sound(string name, GameObject parent)
    {
        return Child(name, parent, 0f, 0f).AddComponent<AudioSource>();
    }

    static Text Label(string name)
    {
        return new GameObject(name).AddComponent<Text>();
    }
}
