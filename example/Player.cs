// The host's part: the user's actions on the scene, one a line, each followed by frames until nothing is pending.
// PATH is relative to MainScreen/MainArea; NAME[N] picks the Nth object of that name (rows of a grid).
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Player
{
    // Performs the action and answers what the user sees of it: the screen for show, else an error or nothing.
    public static string Do(string line)
    {
        // At most three parts, so the last keeps its spaces: "type Form/Note two words" gives
        // type, Form/Note and "two words". A blank line would leave no words, which is why Program
        // skips blank lines.
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string answer = string.Empty;
        switch (words[0])
        {
            case "type":
                // Selecting first makes the field the focused object. Setting text raises
                // onValueChanged only on a change, but onEndEdit is always invoked, so its
                // listeners run even for the same text. With no text the field is emptied.
                answer = Use<InputField>(words[1], f => { f.Select(); f.text = words.Length > 2 ? words[2] : string.Empty; f.onEndEdit.Invoke(f.text); });
                break;
            case "pick":
                answer = Use<Dropdown>(words[1], d => d.value = int.Parse(words[2]));
                break;
            case "toggle":
                answer = Use<Toggle>(words[1], t => t.isOn = words[2] == "on");
                break;
            case "click":
                answer = Use<Button>(words[1], b => { b.Select(); b.onClick.Invoke(); });
                break;
            case "call":
                answer = Call(words[1], words.Length > 2 ? words[2] : null);
                break;
            case "key":
                // The line is split again without the three-part limit, so every name after "key"
                // is pressed together, as in "key LeftShift Tab". Names must match KeyCode members
                // exactly.
                Input.Press(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(k => Enum.Parse<KeyCode>(k)).ToArray());
                break;
            case "show":
                return Show();
            default:
                return "unknown action: " + words[0];
        }
        Engine.RunUntilIdle();
        return answer;
    }

    /// <summary>
    /// Walks from MainArea one segment at a time, matching direct children by exact name. The index
    /// is zero-based among same-named siblings, so "Grid/Row[1]/Name" takes the second Row under
    /// Grid, then its Name. The result is null as soon as a step matches nothing, since
    /// Skip(n).FirstOrDefault gives null when there are fewer than n+1 matches.
    /// </summary>
    public static Transform Find(string path)
    {
        Transform at = Scene.MainArea.transform;
        foreach (string part in path.Split('/'))
        {
            string name = part;
            int n = 0, open = part.LastIndexOf('[');
            if (open > 0 && part.EndsWith("]"))
            {
                name = part.Substring(0, open);
                n = int.Parse(part.Substring(open + 1, part.Length - open - 2));
            }
            at = Enumerable.Range(0, at.childCount).Select(at.GetChild).Where(c => c.name == name).Skip(n).FirstOrDefault();
            if (at == null) return null;
        }
        return at;
    }

    /// <summary>
    /// The checks run in order: missing, then hidden (the object or any parent inactive), then not
    /// interactable. The first failure is the answer and the action is not done. An empty answer
    /// means it was done.
    /// </summary>
    static string Use<T>(string path, Action<T> action) where T : Selectable
    {
        Transform found = Find(path);
        T control = found == null ? null : found.GetComponent<T>();
        if (control == null) return "no " + typeof(T).Name + " at " + path;
        if (!found.gameObject.activeInHierarchy) return "not shown: " + path;
        if (!control.IsInteractable()) return "not interactable: " + path;
        action(control);
        return string.Empty;
    }

    // What a scene button's persistent call does: the method of the script on MainScreen, with its number if any.
    static string Call(string scriptMethod, string number)
    {
        string[] names = scriptMethod.Split('.');
        MonoBehaviour script = Scene.Script(names[0]);
        MethodInfo method = script == null ? null : script.GetType().GetMethod(names[1]);
        if (method == null) return "no such method: " + scriptMethod;
        // Each parameter gets the same number text, converted to its type. A method without
        // parameters is called with none, and the number is dropped.
        object[] args = method.GetParameters().Select(p => Convert.ChangeType(number, p.ParameterType)).ToArray();
        try
        {
            method.Invoke(script, args);
        }
        catch (TargetInvocationException e)
        {
            // An exception from the method is unwrapped and logged to standard error, and the
            // answer stays empty.
            Debug.LogException(e.InnerException);
        }
        return string.Empty;
    }

    // The active screen: one line an active object that shows something, indented by depth.
    public static string Show()
    {
        var lines = new StringBuilder();
        Lines(Scene.MainArea.transform, 0, lines);
        return lines.ToString();
    }

    /// <summary>
    /// Works depth-first: each active child's line comes right before the lines of its own
    /// children, indented two spaces a level. An inactive child is skipped with everything under
    /// it.
    /// </summary>
    static void Lines(Transform parent, int depth, StringBuilder lines)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (!child.gameObject.activeSelf) continue;
            string shown = Shown(child.gameObject);
            var below = new StringBuilder();
            // Children of input fields and dropdowns are not listed, since their text already
            // shows on the control's own line through Content.
            if (child.GetComponent<InputField>() == null && child.GetComponent<Dropdown>() == null) Lines(child, depth + 1, below);
            // Below the top level, an object showing nothing and having no listed children is
            // dropped, while top-level objects always appear. Only null drops a line, so an empty
            // shown keeps it.
            if (depth > 0 && shown == null && below.Length == 0) continue;
            lines.Append(' ', depth * 2).Append(child.name).Append(string.IsNullOrEmpty(shown) ? "" : ": " + shown.Trim()).AppendLine().Append(below);
        }
    }

    // What the object shows, then the marks: a colour a script set (white and black are plain), the focus, the state its Animator plays.
    static string Shown(GameObject g)
    {
        string shown = Content(g), marks = string.Empty;
        Graphic graphic = g.GetComponent<Graphic>();
        if (graphic != null && !graphic.color.Equals(Color.white) && !graphic.color.Equals(Color.black)) marks += " (" + Named(graphic.color) + ")";
        if (EventSystem.current.currentSelectedGameObject == g) marks += " (focused)";
        Animator animator = g.GetComponent<Animator>();
        if (animator != null && animator.currentState != null) marks += " (plays " + animator.currentState + ")";
        // When Content gave null but there are marks, the concatenation keeps just the marks, so a
        // coloured, focused or animated object is still listed.
        return marks.Length == 0 ? shown : shown + marks;
    }

    static string Named(Color c)
    {
        if (c.Equals(Color.red)) return "red";
        if (c.Equals(Color.blue)) return "blue";
        if (c.Equals(Color.gray)) return "gray";
        // Any other colour is written as 0-255 channels without alpha, rounded half to even. For
        // (1, 0.5, 0), green is 127.5, giving "255,128,0".
        return Math.Round(c.r * 255) + "," + Math.Round(c.g * 255) + "," + Math.Round(c.b * 255);
    }

    /// <summary>
    /// The first kind of component found decides, in the order written, so an object with both a
    /// Toggle and a Text shows on or off.
    /// </summary>
    static string Content(GameObject g)
    {
        InputField field = g.GetComponent<InputField>();
        if (field != null) return field.text + (field.IsInteractable() ? "" : " (locked)");
        Dropdown dropdown = g.GetComponent<Dropdown>();
        if (dropdown != null) return dropdown.captionText.text + (dropdown.IsInteractable() ? "" : " (locked)");
        Toggle toggle = g.GetComponent<Toggle>();
        if (toggle != null) return toggle.isOn ? "on" : "off";
        Text text = g.GetComponent<Text>();
        if (text != null) return string.IsNullOrEmpty(text.text) ? null : text.text;
        Image image = g.GetComponent<Image>();
        if (image != null && image.sprite != null) return "picture " + image.sprite.texture.width + "x" + image.sprite.texture.height;
        RawImage raw = g.GetComponent<RawImage>();
        if (raw != null && raw.texture != null) return "picture " + raw.texture.width + "x" + raw.texture.height;
        if (g.GetComponent<Button>() != null) return "(button)";
        // An object whose name starts with pnl gives an empty string rather than null, so Lines
        // keeps it even with nothing listed below.
        return g.name.StartsWith("pnl") ? string.Empty : null;
    }
}
