// Does Unity's part for the launcher: builds a scene as the editor holds it, runs its frames and turns typed lines into events.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

public class Player
{
    /// <summary>
    /// Holds either a SelectGame or a Content2 component. It is dynamic so that the same field
    /// assignments and the GameStart, PushEnd and Quit calls reach whichever one was added.
    /// </summary>
    public dynamic m_menu;
    public RectTransform m_banner;
    public bool m_quit;
    Image m_large;
    /// <summary>
    /// Frame walks only objects under these four roots, so the tile prefab, which is never added
    /// here, is never started or updated.
    /// </summary>
    List<GameObject> m_roots = new List<GameObject>();
    /// <summary>
    /// Components whose Start has already run; this set is what separates the Start pass from the
    /// Update pass.
    /// </summary>
    HashSet<Component> m_started = new HashSet<Component>();
    Stopwatch m_clock = Stopwatch.StartNew();

    public static void Main(string[] args)
    {
        var player = new Player(args[0], args[1], args[2]);
        // The first pass uses an empty line, which matches no command and only prints the initial
        // screen; the loop ends at end of input or once the quitting event has set m_quit.
        for (var line = ""; line != null && !player.m_quit; line = Console.ReadLine())
        {
            try { Console.WriteLine(player.Do(line)); }
            catch (Exception e) { Console.WriteLine(e.Message); }
        }
    }

    public Player(string scene, string root, string list)
    {
        Application.quitting += () => m_quit = true;
        bool select_game = scene == "SelectGame";
        var canvas = Make(null, true, 480, 810);
        var black = Make(null, false);
        var end_button = Make(null, false);
        m_banner = Make(null, true, 0, 1050, 1920, 60).GetComponent<RectTransform>();
        m_banner.gameObject.AddComponent<ScrollTect>().scroll_speed = 100;
        m_roots.AddRange(new[] { canvas, black, end_button, m_banner.gameObject });

        // Template for the tiles: 960x540 with a Content in SelectGame, 960x100 with a SubContent
        // otherwise; its picture and video children start active only in the second layout.
        var prefab = Make(null, true, 0, 0, 960, select_game ? 540 : 100);
        dynamic tile = select_game ? prefab.AddComponent<Content>() : prefab.AddComponent<SubContent>();
        GameObject image = tile.m_game_object[0] = Make(prefab.transform, !select_game);
        GameObject video = tile.m_game_object[1] = Make(prefab.transform, !select_game);
        tile.m_image = image.AddComponent<Image>();
        tile.m_raw_image = video.AddComponent<RawImage>();
        tile.m_video = video.AddComponent<VideoPlayer>();
        if (select_game)
        {
            tile.m_frame = Make(prefab.transform, false);
            GameObject info = tile.m_info = Make(prefab.transform, false, 0, 0, 300, 150);
            info.AddComponent<Animator>();
            tile.m_title = Make(info.transform).AddComponent<Text>();
            tile.m_name = Make(info.transform).AddComponent<Text>();
            m_menu = canvas.AddComponent<SelectGame>();
            // In SelectGame the tiles are direct children of the canvas, so Tiles enumerates the
            // canvas itself.
            m_menu.m_contens_transform = canvas.transform;
        }
        else
        {
            m_menu = canvas.AddComponent<Content2>();
            // In Content2 the rows hang under their own holder at (0,170), apart from the large
            // image at (960,-270).
            m_menu.m_contens_transform = Make(canvas.transform, true, 0, 170).transform;
            m_menu.m_image = m_large = Make(canvas.transform, true, 960, -270).AddComponent<Image>();
        }
        m_menu.m_root_path = root;
        m_menu.m_application_list_file = list;
        m_menu.m_contnt_prehub = prefab;
        m_menu.m_black = black;
        m_menu.m_end_button = end_button;
        // This first frame runs Start on every active component before any command is read.
        Frame();
    }

    /// <summary>
    /// Relies on each GameObject having a RectTransform as its first component; a null parent
    /// leaves the object as a root.
    /// </summary>
    static GameObject Make(Transform parent, bool active = true, float x = 0, float y = 0, float width = 0, float height = 0)
    {
        var game_object = new GameObject();
        var rect = game_object.GetComponent<RectTransform>();
        rect.parent = parent;
        rect.localPosition = new Vector3(x, y, 0);
        rect.sizeDelta = new Vector2(width, height);
        game_object.SetActive(active);
        return game_object;
    }

    public string Do(string line)
    {
        // Frames run before and after the command, so Update reacts to the command before the
        // screen is rendered; an unknown word, including the empty line, only runs these two
        // frames.
        Frame();
        var word = line.Split(' ');
        switch (word[0])
        {
            case "mouse": Input.mousePosition = new Vector3(float.Parse(word[1]), float.Parse(word[2]), 0); break;
            // A tile without the handler ignores the event; a bad index throws, and Main prints
            // the message.
            case "enter": Tile<IPointerEnterHandler>(word)?.OnPointerEnter(new PointerEventData()); break;
            case "exit": Tile<IPointerExitHandler>(word)?.OnPointerExit(new PointerEventData()); break;
            case "click": Tile<IPointerClickHandler>(word)?.OnPointerClick(new PointerEventData()); break;
            case "start": m_menu.GameStart(); break;
            case "end": m_menu.PushEnd(); break;
            case "quit": m_menu.Quit(); break;
            case "wait":
                // Runs a frame about every 10 ms until the given seconds have passed, so timers in
                // the scripts advance in small real-time steps.
                for (var until = DateTime.Now.AddSeconds(double.Parse(word[1])); DateTime.Now < until; Thread.Sleep(10)) Frame();
                break;
        }
        Frame();
        return Screen();
    }

    T Tile<T>(string[] word) => Tiles().ElementAt(int.Parse(word[1])).GetComponent<T>();

    IEnumerable<Transform> Tiles() => ((Transform)m_menu.m_contens_transform).Cast<Transform>();

    void Frame()
    {
        Time.deltaTime = (float)m_clock.Elapsed.TotalSeconds;
        m_clock.Restart();
        // Start can create or activate components, so this pass repeats until no active unstarted
        // component is left; components started here still get Update in the same frame.
        for (var fresh = Active(false); fresh.Count > 0; fresh = Active(false))
            foreach (var component in fresh)
            {
                // Marked before Start runs, so a Start that throws is not retried.
                m_started.Add(component);
                Call(component, "Start");
            }
        foreach (var component in Active(true)) Call(component, "Update");
    }

    List<Component> Active(bool started) => m_roots.SelectMany(Walk).Where(component => m_started.Contains(component) == started).ToList();

    /// <summary>
    /// An inactive object hides its whole subtree. The order is the object's own components first,
    /// then its children depth-first.
    /// </summary>
    static IEnumerable<Component> Walk(GameObject game_object) => !game_object.activeSelf ? new Component[0]
        : game_object.GetComponents<Component>().Concat(game_object.transform.Cast<Transform>().SelectMany(child => Walk(child.gameObject)));

    static void Call(Component component, string method)
    {
        // Only non-public instance methods are looked up, and a component without one is skipped;
        // an exception thrown inside is written to stderr and the frame carries on.
        try { component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(component, null); }
        catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
    }

    string Screen()
    {
        // The parts are joined with " | ": the black and end flags, one part per tile, the large
        // picture in Content2, and last the banner x, e.g. "black off end off | (480,810) ... |
        // banner 0".
        var parts = new List<string> { $"black {On(m_menu.m_black)} end {On(m_menu.m_end_button)}" };
        foreach (var tile in Tiles())
        {
            var text = $"({tile.position.x:0},{tile.position.y:0})";
            var content = tile.GetComponent<Content>();
            if (content != null)
            {
                var info = content.m_info.transform.position;
                text += $" frame {On(content.m_frame)} info {On(content.m_info)} '{content.m_info.GetComponent<Animator>().m_state}'"
                    + $" at ({info.x:0},{info.y:0}) '{content.m_title.text}' '{content.m_name.text}'";
            }
            dynamic behaviour = tile.GetComponent<MonoBehaviour>();
            VideoPlayer video = behaviour.m_video;
            // A tile with a video url is shown as a video, marked unshown when there is no target
            // texture or its raw image holds another texture; otherwise its Image is described,
            // e.g. " image 320x180".
            parts.Add(text + (video.url != null ? $" {(video.targetTexture == null || behaviour.m_raw_image.texture != video.targetTexture ? "unshown " : "")}video {video.url} {(video.isPlaying ? "playing" : "paused")}" : Picture(behaviour.m_image)));
        }
        if (m_large != null) parts.Add($"large{Picture(m_large)} selected {m_menu.m_content_index}");
        parts.Add($"banner {m_banner.position.x:0}");
        return string.Join(" | ", parts);
    }

    static string On(GameObject game_object) => game_object.activeSelf ? "on" : "off";

    static string Picture(Image image) => image.sprite == null ? " blank" : $" image {image.sprite.texture.width}x{image.sprite.texture.height}";
}
