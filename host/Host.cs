/*
 * Drives the built scene from text commands. Start builds the game or the Entry scene and runs it
 * briefly; then each Execute call parses one line, acts through button clicks, simulated mouse
 * input, key presses or waiting, and returns the text to print. show lists the GUI buttons and
 * then walks the active hierarchy, and click searches the same tree in a second walk. Clicks,
 * keys, taps and drags each advance the engine at least one frame.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The engine's part of the start program: runs frames of 1/60 s and carries out the typed
/// commands (show, click, tap, drag, key, wait, quit) on the scene that GameScene builds.
/// </summary>
public static class Host
{
    static GameObject root;

    public static void Start(bool entry)
    {
        root = entry ? GameScene.BuildEntry() : GameScene.Build();
        // The scene runs for 1.5 seconds of game time before the first command is read.
        Engine.Run(1.5f);
    }

    public static string Execute(string line)
    {
        // Blank or whitespace-only lines get an empty reply; a missing argument, such as click
        // with no name, throws inside the try and comes back as an error line.
        string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return "";
        try
        {
            switch (w[0])
            {
                case "show":
                    return Show();
                case "click":
                    // The first active button, depth first, whose path ends in /name; a suffix
                    // such as addChickenWin/confirmBut picks one of several buttons with the same
                    // name.
                    UIButton button = FindButton(root.transform, "", w[1]);
                    if (button == null)
                        return "no active button " + w[1] + "\n";
                    button.OnClick();
                    Engine.Step();
                    return "";
                case "tap":
                    Drag(Point(w, 1), Point(w, 1));
                    return "";
                case "drag":
                    Drag(Point(w, 1), Point(w, 3));
                    return "";
                case "key":
                    // Key names are parsed as KeyCode member names, with case significant; an
                    // unknown name ends as an error line.
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
                    Engine.Step();
                    return "";
                case "wait":
                    // Parsed with the invariant culture, so 0.5 reads as one half whatever the
                    // system locale.
                    Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
                    return "";
                case "quit":
                    Application.Quit();
                    return "";
            }
            return "unknown command " + w[0] + "\n";
        }
        catch (Exception e)
        {
            return "error: " + e.Message + "\n";
        }
    }

    static Vector3 Point(string[] w, int i)
    {
        return new Vector3(float.Parse(w[i], CultureInfo.InvariantCulture), float.Parse(w[i + 1], CultureInfo.InvariantCulture), 0);
    }

    /// <summary>Press, ten frames of moving with the button held, release.</summary>
    static void Drag(Vector3 from, Vector3 to)
    {
        Input.SetMouse(from, true, true, false);
        Engine.Step();
        // Frame i of 10 is at from + (to - from)·i/10, so a drag from 0 0 to 100 50 passes (50,
        // 25) at i = 5 and reaches the end point at i = 10; with the press and the release, 12
        // frames run.
        for (int i = 1; i <= 10; i++)
        {
            Input.SetMouse(from + (to - from) * (i / 10f), false, true, false);
            Engine.Step();
        }
        Input.SetMouse(to, false, false, true);
        Engine.Step();
    }

    static string Show()
    {
        StringBuilder sb = new StringBuilder();
        foreach (string b in GUI.buttons)
            sb.AppendLine("gui button: " + b);
        foreach (Transform t in root.transform)
            Walk(t, "", sb);
        return sb.ToString();
    }

    /// <summary>Active widgets that can be seen (alpha over the parents' alphas) and active buttons.</summary>
    static void Walk(Transform t, string path, StringBuilder sb)
    {
        if (!t.gameObject.activeSelf)
            return;
        path = path.Length == 0 ? t.name : path + "/" + t.name;
        float alpha = 1;
        // Alpha multiplies over t and every ancestor that has a widget, so a child of an alpha-0
        // widget is hidden too.
        for (Transform p = t; p != null; p = p.parent)
            if (p.GetComponent<UIWidget>() != null)
                alpha *= p.GetComponent<UIWidget>().alpha;
        UILabel label = t.GetComponent<UILabel>();
        UISprite sprite = t.GetComponent<UISprite>();
        UITexture texture = t.GetComponent<UITexture>();
        UIToggle toggle = t.GetComponent<UIToggle>();
        if (label != null && label.text != "" && alpha > 0.01f)
            sb.AppendLine(path + ": " + label.text);
        if (sprite != null && sprite.spriteName != "" && alpha > 0.01f)
            sb.AppendLine(path + " [" + sprite.spriteName + "]");
        if (texture != null && texture.mainTexture != null)
            sb.AppendLine(path + " <" + texture.mainTexture.name + ">");
        if (t.GetComponent<UIButton>() != null)
            sb.AppendLine(path + " (button" + (toggle != null && toggle.value ? ", chosen" : "") + ")");
        foreach (Transform child in t)
            Walk(child, path, sb);
    }

    static UIButton FindButton(Transform t, string path, string name)
    {
        if (!t.gameObject.activeSelf)
            return null;
        // Unlike in Walk, this path begins with a slash and includes the root name, so name may
        // also match from the root, as in Scene/UIRoot/...
        path = path + "/" + t.name;
        UIButton b = t.GetComponent<UIButton>();
        if (b != null && path.EndsWith("/" + name))
            return b;
        foreach (Transform child in t)
        {
            b = FindButton(child, path, name);
            if (b != null)
                return b;
        }
        return null;
    }
}
