/*
 * Runs a rhythm level in which enemies fly toward the player from four coloured spawners on beats
 * of the music. Awake builds the level and turns enemyScript into beat-stamped orders. Update
 * plays an intro that reveals the HUD and grid and then starts the music, whose beats reach OnBeat
 * through AudioManager. On each beat OnBeat performs any order that is due, spawning from one side
 * or turning the spawner root by 90 degrees, and loops the pattern. AddScore and ReceiveDamage
 * drive score and health toward a win or game over, after which Submit returns to the menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// One step of the pattern: either a spawn from the side in direction, or a quarter turn of the
    /// spawner root in the sense given by clockwise.
    /// </summary>
    class EnemyOrder
    {
        // In beats, absolute
        public int beat;

        public bool isRotation;
        public bool clockwise;

        public int direction; // only if not rotation

        public EnemyOrder()
        {
            beat = 0;
            isRotation = false;
            clockwise = false;
            direction = -1;
        }

        public static EnemyOrder Spawn(int beat, int direction)
        {
            return new EnemyOrder()
            {
                beat = beat,
                direction = direction
            };
        }

        public static EnemyOrder Rotation(int beat, bool clockwise)
        {
            return new EnemyOrder()
            {
                beat = beat,
                isRotation = true,
                clockwise = clockwise
            };
        }
    }

    /// <summary>
    /// Each value selects the spawner in OnBeat and is also copied as the type of the enemies that
    /// spawner creates.
    /// </summary>
    public const int NORTH = 0;
    public const int SOUTH = 1;
    public const int EAST = 2;
    public const int WEST = 4;

    /// <summary>
    /// These are inclusive upper bounds on the distance passed to AddScore: 0.15 earns
    /// PERFECT_SCORE, 0.3 earns GOOD_SCORE, and anything above 0.4 earns BAD_SCORE.
    /// </summary>
    public const float PERFECT_MAX_DIST = 0.2f;
    public const float GOOD_MAX_DIST = 0.4f;

    public const int PERFECT_SCORE = 5000;
    public const int GOOD_SCORE = 1000;
    public const int BAD_SCORE = 500;

    /// <summary>
    /// Health lost per miss and regained per hit while below full health; starting from 100, ten
    /// misses end the game.
    /// </summary>
    public const int DAMAGEHIT = 10;
    private int targetScore = 200000;

    /// <summary>
    /// The intro runs from STATE_INIT through to STATE_GAME, and stateIntro reaching STATE_GAME
    /// means the intro is over. stateGame stays at STATE_GAME during play and moves to STATE_WIN or
    /// STATE_GAMEOVER at the end.
    /// </summary>
    const int STATE_INIT = 0;
    const int STATE_TEXTHEALTH = 1;
    const int STATE_TEXTPROGRESS = 2;
    const int STATE_GRID = 3;
    const int STATE_MESSAGE = 4;
    const int STATE_GAME = 5;
    const int STATE_WIN = 6;
    const int STATE_GAMEOVER = 7;


    public static GameManager instance = null;

    public GameObject spawnerObject;
    public GameObject spawnerRoot;
    public GameObject grid;

    [HideInInspector]
    public Color colorNorth;
    public Color colorSouth;
    public Color colorEast;
    public Color colorWest;

    // Number of beats elapsed
    public int nBeats = 0;

    private Player player;
    private int score;
    private int health;
    private EnemySpawner northSpawner;
    private EnemySpawner southSpawner;
    private EnemySpawner eastSpawner;
    private EnemySpawner westSpawner;
    /// <summary>
    /// Measured in degrees per second, so a quarter turn takes 90 / 720 = 0.125 s.
    /// </summary>
    private float rotationSpeedMagnitude = 720.0f;
    /// <summary>
    /// Running goal angle of the spawner root; each rotation order adds or subtracts 90, and
    /// direction holds the sign of the current turn.
    /// </summary>
    private float targetAngle = 0.0f;
    private float direction;
    private GameObject spawnerRootInstance;

    /// <summary>
    /// Parsed orders in script order; orderIdx is the next one to run, and firstBeat is the beat at
    /// which the current pass through the pattern began.
    /// </summary>
    private EnemyOrder[] enemyOrders;
    private int orderIdx;
    private int firstBeat;
    private Text scoreText;
    private Text healthText;
    private Text messageText;
    private Image messageBg;
    private Text consoleText;

    public bool isGameOver = false;
    public bool isWin = false;

    /// <summary>
    /// Spinner frames shown after the progress text, advanced once per beat.
    /// </summary>
    private string[] loadingChar = { "/", "-", "\\", "|" };
    private int loadingCharIndex = 0;
    /// <summary>
    /// The last three console messages, with index 0 the newest; SyncGUIText shows them oldest
    /// first.
    /// </summary>
    private string[] console = { string.Empty, string.Empty, string.Empty };

    private int stateIntro = STATE_INIT;
    private float delayStateIntro = 1.0f;
    private int stateGame = STATE_GAME;
    private float delayEndGame = 1.0f;

    /// <summary>
    /// Each entry is a side (N, S, E, W) or a turn (R+ clockwise, R- counterclockwise), optionally
    /// followed by the gap in beats since the previous entry, which is 1 when omitted.
    /// </summary>
    private string[] enemyScript = {
        "N 2",
        "N 2",
        "N 2",
        "N 2",
        "S 4",
        "S 2",
        "S 2",
        "E 4",
        "E 2",
        "E 2",
        "W 2",
        "W 2",
        "W 2",
        "N 11",
        "N", "N 2", "N 2", "N 2",
        "S", "S", "S 2", "S 2",
        "W 2", "W", "W", "W 2", "E 2", "E 2", "E 2",
        "S 8",
        "S", "N 2", "N",
        "E", "E", "S", "S",
        "W", "W", "N", "N", "E",
        "E", "S", "S", "W", "W",
        "N 2", "E", "S", "W", "N", "E", "S", "W",
        "S 5",
        "S", "N 2", "N", "E", "E", "S", "S", "W",
        "W", "N", "N", "W", "W", "S", "S", "E", "E",
        "N 2", "E", "S", "W", "N", "W", "S", "E",
        "N 2",
        "N 2",
        "R+ 2",
        "R+ 2",
        "N 4", "N",
        "S", "S", "N", "N",
        "S", "S", "R+ 2",
        "N 2", "N", "S", "S",
        "N", "N", "S", "S",
        "R+ 2",
        "W 2", "W", "E",
        "E", "E", "E", "W",
        "W",
        "R- 2",
        "E 2", "E", "W", "W",
        "W", "W", "E", "E",
        "R+",
        "N 2",
        "R+",
        "R+",
        "R-",
        "S",
        "R-",
        "R+",
        "R-",
        "E",
        "R-",
        "R-",
        "R+",
        "S",
        "R+",
        "R-",
        "R+",
        "W",
        "N 4", "N", "N",
        "E", "E", "S", "S",
        "R-", "R-", "R-",
        "E", "W", "E", "W",
        "R+", "N", "N", "R-",
        "S", "S", "R-", "E", "E",
        "R-", "W", "W", "R-",
        "N 4",
        "W",
        "S",
        "E",
        "R+",
        "N",
        "W",
        "S",
        "E",
        "R+",
        "N",
        "W",
        "S",
        "E",
        "R+",
        "N",
        "W",
        "S",
        "E",
        "R+",
        "N",
        "R+",
        "N",
        "R+",
        "N",
        "R+ 8"
    };

    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);

        // The spawners' own Awake runs inside InitGame's Instantiate calls and needs the
        // Player-tagged object and AudioManager.instance. The UI objects are found by name. All of
        // these must already exist at this point.
        InitGame();
    }

    void Update()
    {
        // Cancel returns to the menu from any state, including the intro, and stops the music as
        // Submit does, so its beats do not go on playing the pattern.
        if (Input.GetButton("Cancel"))
        {
            AudioManager.instance.musicSource.pitch = 1.0f;
            AudioManager.instance.musicSource.Stop();
            Application.LoadLevel("Menu");
        }

        // The intro stops updating once it reaches STATE_GAME, and the end sequence starts once
        // stateGame leaves it.
        if (stateIntro != STATE_GAME)
            UpdateIntro();

        if (stateGame != STATE_GAME)
            UpdateEndGame();
    }

    void UpdateIntro()
    {
        // Each step waits out its delay and then sets the next one; from start to music the waits
        // add up to 1.0 + 0.6 + 0.6 + 1.0 + 0.5 = 3.7 s.
        delayStateIntro -= Time.deltaTime;

        if (delayStateIntro <= 0.0f)
        {
            if (stateIntro == STATE_INIT)
            {
                delayStateIntro = 0.6f;
                stateIntro = STATE_TEXTHEALTH;
                healthText.enabled = true;
            }
            else if (stateIntro == STATE_TEXTHEALTH)
            {
                delayStateIntro = 0.6f;
                stateIntro = STATE_TEXTPROGRESS;
                scoreText.enabled = true;
            }
            else if (stateIntro == STATE_TEXTPROGRESS)
            {
                delayStateIntro = 1.0f;
                stateIntro = STATE_GRID;
                Instantiate(grid, new Vector3(-2.70655f, 1.52689f, -38.46f), Quaternion.identity);
            }
            else if (stateIntro == STATE_GRID)
            {
                delayStateIntro = 0.5f;
                stateIntro = STATE_MESSAGE;
                messageText.text = "BEGIN";
            }
            else if (stateIntro == STATE_MESSAGE)
            {
                messageBg.gameObject.SetActive(false);
                stateIntro = STATE_GAME;
                // AudioManager reports beats only while this source plays, so the pattern begins
                // with the music.
                AudioManager.instance.musicSource.Play();
            }
        }
    }

    void UpdateEndGame()
    {
        // Waits 1 s after the end state is set, then reapplies the message every frame until
        // Submit is pressed.
        delayEndGame -= Time.deltaTime;

        if (delayEndGame <= 0.0f)
        {
            if (stateGame == STATE_WIN)
            {
                messageBg.color = new Color(0.0f, 0.141176474f, 0.0f, 0.8705882f);
                messageText.text = "HACKING COMPLETE";
            }
            else
            {
                messageBg.color = new Color(0.388235301f, 0.0f, 0.0f, 0.8705882f);
                messageText.text = "HACKING FAILED";
                // A Lerp with t = deltaTime moves the pitch that fraction of the way to 0, so at
                // 60 frames per second it loses about 1/60 of its value each frame and slows
                // toward a stop.
                AudioManager.instance.musicSource.pitch = Mathf.Lerp(AudioManager.instance.musicSource.pitch, 0, Time.deltaTime);
            }

            if (!messageBg.gameObject.activeSelf)
                messageBg.gameObject.SetActive(true);

            if (Input.GetButton("Submit"))
            {
                // AudioManager is kept across scene loads, so pitch and playback are reset here;
                // otherwise the menu would keep the slowed track still playing.
                AudioManager.instance.musicSource.pitch = 1.0f;
                AudioManager.instance.musicSource.Stop();
                Application.LoadLevel("Menu");
            }
        }
    }

    void InitGame()
    {
        // North: Yellow, #FFFF00FF
        // West: Blue, #00B2FEFF
        // South: Green, #00FF5AFF
        // East: Pink, #FF4088FF
        colorNorth = new Color(1.0f, 1.0f, 0.0f);
        colorSouth = new Color(0.0f, 1.0f, 0.352941185f);
        colorEast = new Color(1.0f, 0.250980407f, 0.533333361f);
        colorWest = new Color(0.0f, 0.6980392f, 0.9960784f);

        nBeats = 0;

        // Reaching 250000 takes at least 50 perfect hits, since hits made while health is below
        // 100 score nothing.
        targetScore = 250 * 1000;
        score = 0;
        health = 100;

        isWin = false;
        isGameOver = false;

        scoreText = GameObject.Find("ScoreText").GetComponent<Text>();
        healthText = GameObject.Find("HealthText").GetComponent<Text>();
        messageText = GameObject.Find("MessageText").GetComponent<Text>();
        messageBg = GameObject.Find("MessageBackground").GetComponent<Image>();
        consoleText = GameObject.Find("ConsoleText").GetComponent<Text>();

        // Create root for rotation
        spawnerRootInstance = Instantiate(spawnerRoot, Vector3.zero, Quaternion.identity) as GameObject;

        stateIntro = STATE_INIT;
        delayStateIntro = 1.0f;
        stateGame = STATE_GAME;
        delayEndGame = 1.0f;

        // Spawners sit 20 units out on each axis and are parented to the root, so turning the root
        // carries all four around together. Each spawner's Awake runs inside Instantiate, before
        // parenting, and measures from this position.
        GameObject northSpawnerObj = Instantiate(spawnerObject, new Vector3(0.0f, 20.0f, 0.0f), Quaternion.identity) as GameObject;
        northSpawnerObj.transform.SetParent(spawnerRootInstance.transform);
        // North, south and west are turned 90, 270 and 180 degrees about z; east keeps the
        // prefab's orientation.
        northSpawnerObj.transform.eulerAngles = new Vector3(0.0f, 0.0f, 90.0f);
        northSpawnerObj.GetComponent<SpriteRenderer>().color = colorNorth;
        northSpawner = northSpawnerObj.GetComponent<EnemySpawner>();
        northSpawner.enemyColor = colorNorth;
        northSpawner.enemyType = NORTH;

        GameObject eastSpawnerObj = Instantiate(spawnerObject, new Vector3(20.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
        eastSpawnerObj.transform.SetParent(spawnerRootInstance.transform);
        eastSpawnerObj.GetComponent<SpriteRenderer>().color = colorEast;
        eastSpawner = eastSpawnerObj.GetComponent<EnemySpawner>();
        eastSpawner.enemyColor = colorEast;
        eastSpawner.enemyType = EAST;

        GameObject southSpawnerObj = Instantiate(spawnerObject, new Vector3(0.0f, -20.0f, 0.0f), Quaternion.identity) as GameObject;
        southSpawnerObj.transform.SetParent(spawnerRootInstance.transform);
        southSpawnerObj.transform.eulerAngles = new Vector3(0.0f, 0.0f, 270.0f);
        southSpawnerObj.GetComponent<SpriteRenderer>().color = colorSouth;
        southSpawner = southSpawnerObj.GetComponent<EnemySpawner>();
        southSpawner.enemyColor = colorSouth;
        southSpawner.enemyType = SOUTH;

        GameObject westSpawnerObj = Instantiate(spawnerObject, new Vector3(-20.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
        westSpawnerObj.transform.SetParent(spawnerRootInstance.transform);
        westSpawnerObj.transform.eulerAngles = new Vector3(0.0f, 0.0f, 180.0f);
        westSpawnerObj.GetComponent<SpriteRenderer>().color = colorWest;
        westSpawner = westSpawnerObj.GetComponent<EnemySpawner>();
        westSpawner.enemyColor = colorWest;
        westSpawner.enemyType = WEST;

        GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
        player = playerObj.GetComponent<Player>();

        ParseEnemyScript();

        SyncGUIText();
    }

    public void ReceiveDamage()
    {
        // The miss sound plays even after the game has ended; only the health change is skipped.
        AudioManager.instance.MissSFX();

        if (isGameOver || isWin)
            return;

        health -= DAMAGEHIT;
        // Health at 0 or below ends the game, and every Enemy-tagged object is destroyed at once.
        if (health <= 0)
        {
            isGameOver = true;
            stateGame = STATE_GAMEOVER;
            player.PlayAnimationGameOver();
            northSpawner.PlayAnimationGameOver();
            southSpawner.PlayAnimationGameOver();
            eastSpawner.PlayAnimationGameOver();
            westSpawner.PlayAnimationGameOver();

            // Destroy all enemies
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
            foreach (GameObject g in enemies)
                Destroy(g);
        }

        AddTextToConsole("<color=\"red\">SYSTEM ERROR</color>");
        SyncGUIText();
    }

    private void AddTextToConsole(string consoleMsg)
    {
        console[2] = console[1];
        console[1] = console[0];
        console[0] = consoleMsg;
    }

    public void AddScore(float distance)
    {
        AudioManager.instance.HitSFX();

        if (isGameOver || isWin)
            return;

        // A hit made below full health restores 10 health, capped at 100, instead of scoring; from
        // 80 it takes two hits before points resume.
        if (health < 100)
        {
            health += DAMAGEHIT;
            health = Mathf.Min(100, health);
            AddTextToConsole("<color=\"yellow\">Restoring Connection</color>");
        }
        else
        {
            string consoleMsg = string.Empty;

            if (distance <= PERFECT_MAX_DIST)
            {
                score += PERFECT_SCORE;
                consoleMsg = "log: <color=\"green\">Perfect</color>-";
            }
            else if (distance <= GOOD_MAX_DIST)
            {
                score += GOOD_SCORE;
                consoleMsg = "log: Great  -";
            }
            else
            {
                score += BAD_SCORE;
                consoleMsg = "log: <color=\"grey\">Bad</color>    -";
            }

            AddTextToConsole(consoleMsg);
        }

        // Check target and set win state
        if (score >= targetScore)
        {
            // Reaching targetScore wins: the player and the spawners play the win animation, and
            // every enemy still flying is bounced back, which destroys it 10 s later.
            isWin = true;
            player.PlayAnimationWin();
            northSpawner.PlayAnimationWin();
            southSpawner.PlayAnimationWin();
            eastSpawner.PlayAnimationWin();
            westSpawner.PlayAnimationWin();
            stateGame = STATE_WIN;

            // Bounce all enemies that have not bounced yet
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
            foreach (GameObject g in enemies)
            {
                Enemy enemyScript = g.GetComponent<Enemy>();
                // Enemies that have already bounced are skipped, so their direction is not
                // reversed a second time.
                if (!enemyScript.bounced)
                    enemyScript.Bounce();
            }
        }

        SyncGUIText();
    }


    public void SyncGUIText()
    {
        // Health is clamped for display only: 100 shows green, 60 to 99 white, 30 to 59 yellow,
        // and anything lower red.
        int cHealth = Mathf.Clamp(health, 0, 100);
        healthText.text = "Connection Status " + cHealth + "%";
        if (cHealth == 100)
            healthText.color = Color.green;
        else if (cHealth >= 60)
            healthText.color = Color.white;
        else if (cHealth >= 30)
            healthText.color = Color.yellow;
        else
            healthText.color = Color.red;

        // Progress is score as a percentage of targetScore; for example, 125000 of 250000 shows
        // 50.0%. The spinner frame is dropped once progress reaches 100.
        float cScore = Mathf.Clamp((100.0f * score) / targetScore, 0.0f, 100.0f);
        if (cScore < 100.0f)
            scoreText.text = "Hacking Progress " + loadingChar[loadingCharIndex] + " " + (cScore).ToString("0.0") + "%";
        else
            scoreText.text = "Hacking Progress " + (cScore).ToString("0.0") + "%";

        consoleText.text = console[2] + "\n" +
                            console[1] + "\n" +
                            console[0];
    }


    // Called when spawning all enemies on target beat
    public void OnBeat()
    {
        // After a win or game over, beats still arrive from the music but change nothing, and
        // nBeats stops counting.
        if (isGameOver || isWin)
            return;

        loadingCharIndex = (loadingCharIndex + 1) % loadingChar.Length;

        SyncGUIText();

        // When the pattern is used up it repeats, shifted by its last order's beat: if that beat
        // is 400, the next pass's order at beat 2 fires when nBeats is 400 + 2 = 402.
        if (orderIdx >= enemyOrders.Length)
        {
            firstBeat += enemyOrders[enemyOrders.Length - 1].beat;
            orderIdx = 0;
        }

        EnemyOrder currentOrder = enemyOrders[orderIdx];
        // At most one order runs per beat, and only when its absolute beat equals nBeats; nBeats
        // starts at 0, so the first entry, at beat 2, runs on the third beat reported.
        if (currentOrder.beat + firstBeat == nBeats)
        {
            if (currentOrder.isRotation)
            {
                if (currentOrder.clockwise)
                    RotateClockwise();
                else
                    RotateCounterClockwise();
            }
            else
            {
                switch (currentOrder.direction)
                {
                    case NORTH:
                        northSpawner.SpawnEnemy();
                        break;

                    case SOUTH:
                        southSpawner.SpawnEnemy();
                        break;

                    case EAST:
                        eastSpawner.SpawnEnemy();
                        break;

                    case WEST:
                        westSpawner.SpawnEnemy();
                        break;
                }
            }

            orderIdx++;
        }

        nBeats++;
    }


    void ParseEnemyScript()
    {
        int lastBeatIdx = 0;
        List<EnemyOrder> list = new List<EnemyOrder>();

        // Beats accumulate down the list: "N 2", "N 2", "S 4", "E" give orders at beats 2, 4, 8
        // and 9.
        for (int i = 0; i < enemyScript.Length; i++)
        {
            // An empty entry is skipped without advancing the beat count.
            if (enemyScript[i] == string.Empty)
                continue;

            string[] info = enemyScript[i].Split(' ');    // direction and time it repeats

            string sdir = info[0];

            if (info.Length > 1)
            {
                try
                {
                    lastBeatIdx += int.Parse(info[1]);
                }
                catch (System.FormatException)
                {
                    // A gap that is not a number counts as 1, the same as an omitted one.
                    lastBeatIdx++;
                }
            }
            else
                lastBeatIdx++;  // 1 default

            // An unrecognised side still advances the beat but adds no order, leaving that beat
            // silent.
            if (sdir == "R+")
                list.Add(EnemyOrder.Rotation(lastBeatIdx, true));
            else if (sdir == "R-")
                list.Add(EnemyOrder.Rotation(lastBeatIdx, false));
            else if (sdir == "N")
                list.Add(EnemyOrder.Spawn(lastBeatIdx, NORTH));
            else if (sdir == "S")
                list.Add(EnemyOrder.Spawn(lastBeatIdx, SOUTH));
            else if (sdir == "E")
                list.Add(EnemyOrder.Spawn(lastBeatIdx, EAST));
            else if (sdir == "W")
                list.Add(EnemyOrder.Spawn(lastBeatIdx, WEST));
        }

        enemyOrders = list.ToArray();
        nBeats = 0;
        orderIdx = 0;
    }


    void RotateCounterClockwise()
    {
        // In 2D a positive angle turns the root counterclockwise, so this adds 90 degrees and sets
        // a positive direction.
        targetAngle += 90.0f;
        direction = +1.0f;
        StartCoroutine(SmoothRotation());
    }

    void RotateClockwise()
    {
        targetAngle -= 90.0f;
        direction = -1.0f;
        StartCoroutine(SmoothRotation());
    }

    /// <summary>
    /// Turns the root's Rigidbody2D toward targetAngle at rotationSpeedMagnitude per second, one
    /// step per frame, and snaps to the target on the step that would reach or pass it. At 60
    /// frames per second a step is 12 degrees, so a quarter turn takes 8 frames.
    /// </summary>
    protected IEnumerator SmoothRotation()
    {
        Rigidbody2D rb2d = spawnerRootInstance.GetComponent<Rigidbody2D>();
        // targetAngle and direction are shared fields read every frame, so a turn started while
        // another is running changes the goal of both coroutines.
        bool check = (direction > 0 && rb2d.rotation < targetAngle) || (direction < 0 && rb2d.rotation > targetAngle);
        while (check)
        {
            float newRotation = rb2d.rotation + rotationSpeedMagnitude * direction * Time.deltaTime;
            check = (direction > 0 && newRotation < targetAngle) || (direction < 0 && newRotation > targetAngle);
            if (check)
                rb2d.MoveRotation(newRotation);
            else
                rb2d.MoveRotation(targetAngle);

            yield return null; // wait until next frame
        }
    }
}
