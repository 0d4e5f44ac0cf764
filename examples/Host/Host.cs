// The player's side of input and output: starts scene 0 as the player does, finds objects by
// their path, turns taps, typing, swipes and keys into the events that Unity's EventSystem and
// Input would give, and lists what is on the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>A new start of the player: everything goes, scene 0 loads and its start runs.</summary>
    public static void Start(float startSeconds = 3f)
    {
        StandInPlayer.Restart();
        // Static fields outlive a restart, so these two LoginManager flags are cleared here; left
        // set, they would carry the previous run's state into the new start.
        LoginManager.comeFromVideo = false;
        LoginManager.vrLoaded = false;
        // Loading goes through Scenes.Build: index 0 builds the menu and any other index the video
        // player.
        SceneManager.sceneBuilder = Scenes.Build;
        SceneManager.LoadNow(0);
        StandInPlayer.Run(startSeconds);
    }

    /// <summary>The object at PATH: names from a root joined by '/'; Name[i] is the i-th child of that name.</summary>
    public static GameObject Find(string path)
    {
        GameObject found = null;
        // Each part narrows the search one level: the first among the scene roots, later ones
        // among the direct children of the last match, so "Canvas/Login/Content/Main/BuyButton"
        // names every level on the way down.
        foreach (string part in path.Split('/'))
        {
            string name = part;
            int index = 0;
            // A trailing [i] picks by position: "Card[2]" looks for the third child named Card. A
            // part starting with '[' or with a non-number inside keeps its whole text as the name,
            // and since TryParse writes 0 on failure the index is then 0.
            int bracket = part.LastIndexOf('[');
            if (bracket > 0 && part.EndsWith("]") && int.TryParse(part.Substring(bracket + 1, part.Length - bracket - 2), out index))
                name = part.Substring(0, bracket);
            var candidates = found == null
                ? StandInPlayer.Roots.Where(g => g != null && g.name == name)
                : found.transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.name == name);
            found = candidates.Skip(index).FirstOrDefault();
            if (found == null) throw new ArgumentException("no object at " + path);
        }
        return found;
    }

    /// <summary>On the screen: active, and under no section whose animator hides it.</summary>
    public static bool Shown(GameObject go)
    {
        if (!go.activeInHierarchy) return false;
        // The walk starts at the object itself, so a hidden section hides itself and everything
        // under it, even while all of them are active.
        for (Transform t = go.transform; t != null; t = t.parent)
            if (Hidden(t.gameObject)) return false;
        return true;
    }

    static bool Hidden(GameObject go)
    {
        var anim = go.GetComponent<Animator>();
        // Section animators start in Hide (see Scenes.SectionController), so a section stays off
        // the screen until its code sets show to true.
        return anim != null && anim.currentState == "Hide";
    }

    static bool InputOpen()
    {
        var es = EventSystem.current;
        // No event system, or a disabled one, means taps, typing and swipes are refused as locked
        // input.
        return es != null && es.enabled;
    }

    public static void Tap(string path, string link = null)
    {
        var go = Find(path);
        if (!Shown(go)) { Console.WriteLine("not on the screen: " + path); return; }
        if (!InputOpen()) { Console.WriteLine("input is locked"); return; }
        Rect r = go.GetComponent<RectTransform>().rect;
        var data = new PointerEventData(EventSystem.current) { position = r.center, pressPosition = r.center };
        if (link != null)
        {
            var text = go.GetComponent<TMP_Text>();
            var info = text == null ? default(TMP_LinkInfo) : text.textInfo.linkInfo.FirstOrDefault(l => l.GetLinkID() == link);
            if (info.GetLinkID() == null) { Console.WriteLine("no link " + link); return; }
            // The link's middle character as a share of all characters gives x across the rect: a
            // link starting at character 10 with length 4 in 40 characters gives (10 + 2) / 40 =
            // 0.3, so the tap lands 30% along the width, at mid-height.
            float at = (info.linkTextfirstCharacterIndex + info.linkTextLength / 2f) / text.textInfo.characterCount;
            data.position = data.pressPosition = new Vector2(r.x + at * r.width, r.center.y);
        }
        // ExecuteHierarchy climbs from the object to the first click handler, so tapping a
        // button's Label child still presses the button; null means no handler was found.
        if (ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler) == null)
            Console.WriteLine("nothing to tap at " + path);
        StandInPlayer.Run(0.05f);
    }

    public static void Type(string path, string text)
    {
        var field = Find(path).GetComponent<TMP_InputField>();
        if (field == null || !Shown(field.gameObject)) { Console.WriteLine("no input field on the screen at " + path); return; }
        if (!InputOpen() || !field.interactable) { Console.WriteLine("input is locked"); return; }
        field.text = text;
        StandInPlayer.Run(0.05f);
    }

    public static void Swipe(string path, float dx, float dy = 0)
    {
        var go = Find(path);
        if (!InputOpen()) { Console.WriteLine("input is locked"); return; }
        var target = ExecuteEvents.GetEventHandler<IDragHandler>(go);
        if (target == null) { Console.WriteLine("nothing to drag at " + path); return; }
        // The drag is cut into 10 equal steps: dx = 300 moves the pointer 30 units per step,
        // ending at start + (300, dy).
        const int steps = 10;
        var start = go.GetComponent<RectTransform>().rect.center;
        var step = new Vector2(dx / steps, dy / steps);
        // The press stays at the start while position is already one step in, so the begin event
        // sees movement in the drag direction.
        var data = new PointerEventData(EventSystem.current) { pressPosition = start, position = start + step, delta = step, dragging = true };
        ExecuteEvents.Execute(target, data, ExecuteEvents.beginDragHandler);
        for (int i = 1; i <= steps; i++)
        {
            data.position = new Vector2(start.x + step.x * i, start.y + step.y * i);
            ExecuteEvents.Execute(target, data, ExecuteEvents.dragHandler);
            // One frame per step lets scroll rects and animators move between drag events.
            StandInPlayer.Frame();
        }
        ExecuteEvents.Execute(target, data, ExecuteEvents.endDragHandler);
        StandInPlayer.Run(0.05f);
    }

    public static void Key(string name)
    {
        // Names match KeyCode without regard to case, so "escape" works; an unknown name throws
        // ArgumentException, which Execute prints.
        Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), name, true));
        StandInPlayer.Run(0.05f);
    }

    /// <summary>The objects on the screen with their texts, toggles, fields and images.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        foreach (var root in StandInPlayer.Roots.ToList()) Show(root, 0, sb);
        return sb.ToString();
    }

    static void Show(GameObject go, int depth, StringBuilder sb)
    {
        // An inactive or hidden object is skipped with its whole subtree, so nothing under a
        // hidden section is listed.
        if (!go.activeSelf || Hidden(go)) return;
        // Each level indents by two spaces: a line such as BuyButton <button> is followed by its
        // child Label "Suscríbete" one level deeper.
        var line = new StringBuilder(new string(' ', depth * 2) + go.name);
        var text = go.GetComponent<TMP_Text>();
        if (text != null && text.enabled && text.plainText.Length > 0) line.Append(" \"" + text.plainText + "\"");
        var uText = go.GetComponent<Text>();
        if (uText != null && uText.text.Length > 0) line.Append(" \"" + uText.text + "\"");
        var field = go.GetComponent<TMP_InputField>();
        if (field != null) line.Append(" [field \"" + field.text + "\"" + (field.interactable ? "" : " locked") + "]");
        var toggle = go.GetComponent<Toggle>();
        if (toggle != null) line.Append(toggle.isOn ? " [on]" : " [off]");
        var image = go.GetComponent<Image>();
        if (image != null && image.sprite != null) line.Append(" <" + image.sprite.name + ">");
        var anim = go.GetComponent<Animator>();
        if (anim != null && anim.runtimeAnimatorController != null) line.Append(" {" + anim.currentState + "}");
        sb.AppendLine(line.ToString());
        foreach (Transform child in go.transform) Show(child.gameObject, depth + 1, sb);
    }

    /// <summary>Runs one command line; false once the input or the player has ended.</summary>
    public static bool Execute(string line)
    {
        // At most three words are split off, so the last keeps its spaces: "type PATH hello there"
        // passes "hello there" as the text, and "swipe PATH 300 -50" passes "300 -50", which the
        // swipe case splits again.
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        try
        {
            switch (words[0])
            {
                // A missing PATH makes words[1] throw IndexOutOfRangeException, which the catch
                // below reports.
                case "tap": Tap(words[1], words.Length > 2 ? words[2] : null); break;
                case "type": Type(words[1], words.Length > 2 ? words[2] : string.Empty); break;
                case "swipe":
                    var d = (words.Length > 2 ? words[2] : "0").Split(' ');
                    Swipe(words[1], float.Parse(d[0], CultureInfo.InvariantCulture), d.Length > 1 ? float.Parse(d[1], CultureInfo.InvariantCulture) : 0);
                    break;
                case "key": Key(words[1]); break;
                case "wait": StandInPlayer.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                case "show": Console.Write(Show()); break;
                case "quit": return false;
                default: Console.WriteLine("commands: tap PATH [LINK], type PATH TEXT, swipe PATH DX [DY], key NAME, wait SECONDS, show, quit"); break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
        {
            Console.WriteLine(e.Message);
        }
        // Once StandInPlayer.quit is set, false ends Program's loop even after a command that
        // worked.
        return !StandInPlayer.quit;
    }
}
