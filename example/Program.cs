// The host's part, where Unity would load scene 0: builds its objects, runs frames with typed touches and draws the board as text.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    static Vector2 finger;

    public static void Main(string[] args)
    {
        // Two arguments set the screen size in pixels; otherwise the stub's 1080 by 1920 stays.
        // int.Parse throws on a non-number.
        if (args.Length == 2)
        {
            Screen.width = int.Parse(args[0]);
            Screen.height = int.Parse(args[1]);
        }
        Start();
        Console.WriteLine(Draw());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0] == "wait" && int.TryParse(words[1], out int frames))
                for (int i = 0; i < frames; i++)
                    PlayerLoop.Frame();
            else if (words.Length == 1 && words[0] == "up")
                Tap(TouchPhase.Ended, finger);
            else if (words.Length == 2 && int.TryParse(words[0], out int x) && int.TryParse(words[1], out int y))
                Tap(TouchPhase.Began, new Vector2(x, y));
            else
            {
                Console.Error.WriteLine("type X Y, up or wait N");
                // Unknown input draws nothing and runs no frame.
                continue;
            }
            Console.WriteLine(Draw());
        }
    }

    // registers scene 0 and plays its first frame
    public static void Start()
    {
        // Register before loading: LoadScene only records the index, and the next frame looks the
        // builder up, builds the scene, then runs Start and Update.
        SceneManager.scenes[0] = BuildScene0;
        SceneManager.LoadScene(0);
        PlayerLoop.Frame();
    }

    // scene 0 as its objects stand in the editor
    public static void BuildScene0()
    {
        var camera = new GameObject("Main Camera");
        camera.transform.position = new Vector3(4.86f, 7.56f, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFitter>();
        // The prefab is an asset, so it is neither run nor drawn; only its copies are. Layer 8
        // gives the mask 1 << 8 = 256.
        var prefab = new GameObject("chest", true) { layer = 8 };
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<BoxCollider2D>();
        prefab.AddComponent<chest>();
        var splash = new GameObject("start", true);
        splash.AddComponent<SpriteRenderer>();
        var game = new GameObject("GameManager").AddComponent<GameManager>();
        game.chest = prefab;
        game.splashPrefab = splash;
        game.chestLayer = 1 << prefab.layer;
        game.upRayObject = Line("up");
        game.down = Line("down");
        game.left = Line("left");
        game.right = Line("right");
        game.text = new GameObject("text").AddComponent<Text>();
        game.combo = new GameObject("combo").AddComponent<Text>();
        // Draw turns these into letters by index, a to d; a colour not listed gives '`'.
        game.Colors = new[] { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(1, 0.92f, 0.016f) };
    }

    static GameObject Line(string name)
    {
        var line = new GameObject(name);
        // Rays start hidden; Draw shows only enabled ones.
        line.AddComponent<LineRenderer>().enabled = false;
        return line;
    }

    // one frame with the finger down or lifted
    public static void Tap(TouchPhase phase, Vector2 position)
    {
        finger = position;
        Input.touches = new[] { new Touch { phase = phase, position = position } };
        PlayerLoop.Frame();
        // A touch lasts one frame; the frames after it see no touches.
        Input.touches = new Touch[0];
    }

    // the Texts, then the board's rows, top first; only what lies on the board is drawn
    public static string Draw()
    {
        var game = UnityEngine.Object.FindObjectOfType<GameManager>();
        var rays = new[] { game.upRayObject, game.down, game.left, game.right }.Select(g => g.GetComponent<LineRenderer>()).Where(l => l.enabled).ToArray();
        // 15 rows by 10 columns; cell (r, c) is centred on (c * 1.08, r * 1.08).
        var cells = new char[15, 10];
        for (int r = 0; r < 15; r++)
            for (int c = 0; c < 10; c++)
                cells[r, c] = rays.Any(l => Between(c * 1.08f, l.GetPosition(0).x, l.GetPosition(1).x) && Between(r * 1.08f, l.GetPosition(0).y, l.GetPosition(1).y)) ? '+' : '.';
        foreach (var sprite in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>())
        {
            // Nearest cell, e.g. x = 2.2 gives 2.2 / 1.08 = 2.04, column 2.
            int c = (int)Math.Round(sprite.transform.position.x / 1.08f), r = (int)Math.Round(sprite.transform.position.y / 1.08f);
            if (c >= 0 && c < 10 && r >= 0 && r < 15)
                cells[r, c] = sprite.GetComponent<Collider2D>() ? (char)('a' + Array.IndexOf(game.Colors, sprite.color)) : '*';
        }
        var screen = new StringBuilder($"chests {game.text.text} combo {game.combo.text}");
        for (int r = 14; r >= 0; r--)
        {
            screen.Append('\n');
            for (int c = 0; c < 10; c++)
                screen.Append(cells[r, c]);
        }
        return screen.ToString();
    }

    /// <summary>
    /// The 0.01 slack keeps a cell centre lying on a segment's end despite float error.
    /// </summary>
    static bool Between(float v, float a, float b) => v > Math.Min(a, b) - 0.01f && v < Math.Max(a, b) + 0.01f;
}
