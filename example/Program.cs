// The start: builds the Game scene, runs the engine stand-in's frames and presses the buttons from typed
// commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds the console driver's shared state: mainMenu ends the command loop, and deer lists the
/// current scene's EnemyHealth components in build order, so command number N refers to deer[N -
/// 1].
/// </summary>
public class Program
{
    public static bool mainMenu;
    public static List<EnemyHealth> deer = new List<EnemyHealth>();
    /// <summary>
    /// These are only the public fields declared on GameManager itself, not inherited ones.
    /// BuildGame fills them, and Play reads the GameObject ones back as panels.
    /// </summary>
    static IEnumerable<FieldInfo> fields = typeof(GameManager).GetFields().Where(f => f.DeclaringType == typeof(GameManager));

    public static void Main()
    {
        Start();
        // mainMenu is checked before each read, so no further line is read once a command has
        // reached the main menu.
        for (string line; !mainMenu && (line = Console.ReadLine()) != null && line.Trim() != "quit";)
        {
            Command(line);
        }
    }

    public static void Start()
    {
        // The builders run when LoadSceneAsync's queued action fires. The main menu builds nothing
        // and only raises mainMenu.
        SceneManager.scenes["Game"] = BuildGame;
        SceneManager.scenes["MainMenu"] = () => mainMenu = true;
        // Lowered again so that a second Start, as the tests make, runs in a fresh Game scene.
        mainMenu = false;
        SceneManager.LoadSceneAsync("Game");
        Play();
    }

    public static void Command(string line)
    {
        // The appended empty word makes words[1] exist for one-word commands, so a bare "shoot"
        // reads its argument as "".
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Append("").ToArray();
        // InvariantCulture makes "0.7" parse with a dot under any system locale. For a missing or
        // non-numeric argument, number is false and value is 0.
        bool number = float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value);
        GameManager gm = GameManager.Instance;
        switch (words[0])
        {
            case "begin": gm.OnBeginButton(); break;
            case "pause": gm.OnPauseButton(); break;
            case "resume": gm.OnResumeButton(); break;
            case "retry": gm.OnRetryButton(); break;
            case "home": gm.OnHomeButton(); break;
            case "next": gm.OnNextButton(); break;
            // The slider's value is set as well as its handler called, so the slider holds what
            // the handler received.
            case "sensitivity" when number:
                gm.sensitivitySlider.value = value;
                gm.OnSensitivitySlider(value);
                break;
            // A bare "shoot" is a miss. "shoot N" is accepted only for 1 ≤ N ≤ deer.Count; any
            // other N falls through to the usage text.
            case "shoot" when words[1] == "" || number && value >= 1 && value <= deer.Count:
                gm.bullets--;
                // A miss passes -1, for which ElementAtOrDefault gives null and ?. skips the
                // damage, so only a bullet is spent. For example, "shoot 2" hits deer[1], and so
                // does "shoot 2.7", because the cast truncates.
                deer.ElementAtOrDefault(number ? (int)value - 1 : -1)?.TakeDamage(100);
                break;
            case "alert": deer.ForEach(d => d.GetComponent<EnemyMovement>().isAlert = true); break;
            // "wait S" runs round(S × 50) frames before Play adds two more, so "wait 1" lets 52
            // frames, or 1.04 s at timeScale 1, pass.
            case "wait" when number: Engine.Run(value); break;
            default:
                Console.WriteLine("usage: begin | pause | resume | retry | home | next | sensitivity V | shoot [N] | alert | wait S | quit");
                // Returns before Play, so a rejected command lets no frame pass.
                return;
        }
        Play();
    }

    // Lets two frames pass (a loaded scene starts in its first) and prints the state.
    static void Play()
    {
        Engine.Run(0.04f);
        if (mainMenu)
        {
            Console.WriteLine("The main menu is shown.");
            return;
        }
        GameManager gm = GameManager.Instance;
        // BuildGame names each object after its field, so the names printed here are those of the
        // GameManager fields holding active GameObjects.
        IEnumerable<string> panels = fields.Select(f => f.GetValue(gm)).OfType<GameObject>().Where(p => p.activeSelf).Select(p => p.name);
        Console.WriteLine($"[{string.Join(" ", panels)}] time {gm.timeText.text}, gold {gm.goldText.text}, bullets {gm.bulletText.text}, deer {gm.deerText.text} | {gm.gameOverReasonText.text} | {gm.o_yourGoldText.text} {gm.o_totalGoldText.text}");
        for (int i = 0; i < deer.Count; i++)
        {
            Vector3 p = deer[i].transform.position;
            // A destroyed deer stays in the list; it is marked "gone" because a destroyed
            // component compares equal to null.
            Console.WriteLine($"  deer {i + 1}: ({p.x:0.##}, {p.z:0.##}) {deer[i].GetComponent<Animation>().playing}, health {deer[i].currentHealth}{(deer[i] == null ? ", gone" : "")}");
        }
    }

    // The Game scene, as its scene file would build it.
    static void BuildGame()
    {
        GameObject root = new GameObject("GameManager");
        // Kept inactive while the fields are filled, so the Awake that SetActive(true) sends to
        // GameManager finds every reference already set.
        root.SetActive(false);
        GameManager gm = root.AddComponent<GameManager>();
        // Int fields are skipped. Every other field gets a new object named after it: the object
        // itself for a GameObject field, otherwise a new component of the field's type on that
        // object.
        foreach (FieldInfo field in fields.Where(f => f.FieldType != typeof(int)))
        {
            GameObject g = new GameObject(field.Name);
            field.SetValue(gm, field.FieldType == typeof(GameObject) ? g : g.AddComponent(field.FieldType));
        }
        root.SetActive(true);
        // Deer from an earlier scene were destroyed by the scene load, so the list starts over.
        deer.Clear();
        // gm.deer is read as it stands after the Awake that SetActive(true) just sent.
        for (int i = 0; i < gm.deer; i++)
        {
            GameObject d = new GameObject("Deer");
            // Kept inactive so that the Awake of EnemyHealth and EnemyMovement runs only after the
            // settings below are in place.
            d.SetActive(false);
            d.AddComponent<Animation>();
            d.AddComponent<Collider>();
            EnemyHealth health = d.AddComponent<EnemyHealth>();
            health.DIE = "Die";
            health.startingHealth = 100;
            EnemyMovement movement = d.AddComponent<EnemyMovement>();
            movement.IDLE = "Idle";
            movement.WALK = "Walk";
            movement.RUN = "Run";
            movement.movementSpeed = 2;
            movement.rotationSpeed = 5;
            movement.thinkTime = 2;
            // Only even indexes walk, which are deer 1, 3 and 5 in command numbering.
            movement.canWalk = i % 2 == 0;
            d.transform.position = new Vector3(10 * i, 0, 0);
            movement.targetPoints = new Transform[3];
            for (int j = 0; j < 3; j++)
            {
                // Each waypoint gets a Collider and the Target tag, so a deer arriving on it gets
                // OnTriggerEnter with a tagged collider.
                Transform point = new GameObject("Waypoint").AddComponent<Collider>().transform;
                point.gameObject.tag = "Target";
                // Deer i starts at x = 10i with its waypoints beside it. For deer 1 (i = 0) they
                // are (3, 4), (6, 0) and (3, -4).
                point.position = new Vector3(10 * i + 3 + j % 2 * 3, 0, 4 - 4 * j);
                movement.targetPoints[j] = point;
            }
            d.SetActive(true);
            deer.Add(health);
        }
    }
}
