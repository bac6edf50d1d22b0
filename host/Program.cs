using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: `dotnet run --project host` opens scene Main as a phone, `-- Admin` opens the map tool
/// as the editor. Reads one command a line from standard input, each followed by one frame.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "Main");
        string line;
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
            Console.Write(Run(line));
        PlayerPrefs.Save();
        return 0;
    }

    /// <summary>Registers the scenes and opens the first one, and runs its first frame, the one a
    /// phone shows before a finger can come: Admin runs as the editor, any other scene as a phone.</summary>
    public static void Start(string scene)
    {
        Engine.Reset();
        Application.platform = scene == "Admin" ? RuntimePlatform.WindowsEditor : RuntimePlatform.Android;
        Scenes.Register();
        Engine.LoadScene(scene);
        Engine.Step();
    }

    /// <summary>Runs one command and returns what it prints (besides Debug.Log lines). A press
    /// acts inside the frame that follows it; a refused line runs no frame.</summary>
    public static string Run(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return "";
        string output = "";
        switch (w[0])
        {
            case "down":
            case "move":
                Input.SetFingers(Enumerable.Range(0, (w.Length - 1) / 2)
                    .Select(i => new Vector2(Num(w[1 + 2 * i]), Num(w[2 + 2 * i]))).ToArray());
                break;
            case "up":
                Input.LiftFingers();
                break;
            case "back":
                Input.PressBack();
                break;
            case "click":
                Button button = Find<Button>(w[1]);
                if (button == null)
                    return "no active button " + w[1] + "\n";
                Engine.NextFrame(() =>
                {
                    if (button.interactable)
                        button.onClick.Invoke();
                });
                break;
            case "type":
                InputField field = Find<InputField>(w[1]);
                if (field == null)
                    return "no active input field " + w[1] + "\n";
                Engine.NextFrame(() =>
                {
                    field.text = string.Join(" ", w.Skip(2));
                    field.onEndEdit.Invoke(field.text);
                });
                break;
            case "wait":
                for (int i = (int)Math.Round(Num(w[1]) / Time.deltaTime); i > 1 && !Application.isQuitting; i--)
                    Engine.Step();
                break;
            case "screen":
                output = Screenshot();
                break;
            default:
                return "unknown command: " + w[0] + "\n";
        }
        if (!Application.isQuitting)
            Engine.Step();
        return output;
    }

    static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static T Find<T>(string name) where T : Behaviour
    {
        foreach (GameObject go in Engine.Objects)
            if (go.name == name && go.activeInHierarchy && go.GetComponent<T>() is T c && c.enabled)
                return c;
        return null;
    }

    /// <summary>The scene's name, then a line for each active object that shows something: its
    /// path, screen position and size, and what it shows.</summary>
    public static string Screenshot()
    {
        StringBuilder sb = new StringBuilder("scene " + Engine.SceneName + "\n");
        Camera cam = Camera.main;
        foreach (GameObject go in Engine.Objects)
        {
            if (!go.activeInHierarchy)
                continue;
            Image img = go.GetComponent<Image>();
            SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
            Text txt = go.GetComponent<Text>();
            string shows = "";
            Vector2 size = Vector2.zero;
            Vector3 scale = go.transform.lossyScale;
            // A UI object's world position is already its screen pixel; a world object goes
            // through the camera, a sprite being 100 pixels a unit.
            bool ui = go.transform.root.GetComponent<Canvas>() != null;
            float pixels = ui || cam == null ? 1 : UnityEngine.Screen.height / (cam.orthographicSize * 2);
            if (img != null && img.enabled)
            {
                shows += " sprite=" + img.sprite?.name + " " + img.color + (img.type == Image.Type.Filled ? " fill=" + img.fillAmount.ToString("0.##") : "");
                size = ((RectTransform)go.transform).sizeDelta;
            }
            if (txt != null && txt.enabled)
            {
                shows += " text=\"" + txt.text + "\" " + txt.color;
                size = ((RectTransform)go.transform).sizeDelta;
            }
            if (sr != null && sr.enabled)
            {
                shows += " sprite=" + sr.sprite?.name + " " + sr.color;
                size = sr.sprite == null ? Vector2.zero : new Vector2(sr.sprite.width, sr.sprite.height) / 100;
            }
            if (shows == "")
                continue;
            Button b = go.GetComponent<Button>();
            if (b != null && b.enabled)
                shows += b.interactable ? " button" : " button(off)";
            Vector3 p = ui || cam == null ? go.transform.position : cam.WorldToScreenPoint(go.transform.position);
            sb.AppendFormat(CultureInfo.InvariantCulture, "{0} ({1:0},{2:0}) {3:0}x{4:0}{5}\n", Path(go), p.x, p.y,
                Math.Abs(size.x * scale.x * pixels), Math.Abs(size.y * scale.y * pixels), shows);
        }
        return sb.ToString();
    }

    static string Path(GameObject go)
    {
        return go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
    }
}
