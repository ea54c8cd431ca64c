// The Unity player's part: starts the first scene, runs the frame loop and takes a person's input
// (click NAME, pick NAME VALUE, key Escape, wait SECONDS, show, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Host
{
    /// <summary>
    /// Set from the --facebook argument in Start; Scenes.Menu reads it when it first makes the
    /// ConnectionManager, to pick Facebook or Guest mode.
    /// </summary>
    public static bool Facebook;

    public static void Main(string[] args)
    {
        Start(args.Contains("--facebook"));
        string line;
        // Reading stops at end of input or at a line that trims to "quit", and Engine.Quit runs
        // either way; an empty result prints nothing.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string result = Command(line.Trim());
            if (result != "") Console.WriteLine(result);
        }
        Engine.Quit();
    }

    public static void Start(bool facebook)
    {
        Facebook = facebook;
        // Scenes must be registered before Engine.Start is handed the name of the first scene,
        // "Game".
        Scenes.Register();
        Engine.Start("Game");
    }

    /// <summary>Carries out one line of input and returns what it prints.</summary>
    public static string Command(string line)
    {
        string[] words = line.Split(' ');
        // rest is the line after the first word, so names keep their spaces: "click Free coins"
        // gives rest "Free coins".
        string rest = line.Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "wait":
                // InvariantCulture reads "0.5" as half a second under any system locale; text that
                // is not a number makes double.Parse throw.
                Engine.Run(double.Parse(rest, CultureInfo.InvariantCulture));
                return "";
            case "show":
                return Show();
            case "key":
                // Enum.Parse matches KeyCode names case-sensitively and throws on an unknown name;
                // one frame of Time.deltaTime is then run after the press.
                Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), rest));
                Engine.Run(Time.deltaTime);
                return "";
            case "click":
                UIButton button = Find<UIButton>(rest);
                if (button == null) return "No button " + rest;
                bool clicked = false;
                // The click runs as the callback given to Engine.Step, and clicked keeps Click's
                // result, so a false result is reported as disabled.
                Engine.Step(() => clicked = button.Click());
                Engine.Run(Time.deltaTime);
                return clicked ? "" : rest + " is disabled";
            case "pick":
                // The value is the last word: "pick AutoSpin 10" gives list name "AutoSpin" and
                // value "10", so a value cannot hold a space; with no space at all the lookup is
                // skipped and "No list" returned.
                int space = rest.LastIndexOf(' ');
                UIPopupList list = space < 0 ? null : Find<UIPopupList>(rest.Substring(0, space));
                if (list == null) return "No list " + rest;
                UIButton owner = list.GetComponent<UIButton>();
                // A popup list sharing its object with a disabled UIButton is refused before its
                // value changes.
                if (owner != null && !owner.isEnabled) return rest.Substring(0, space) + " is disabled";
                Engine.Step(() => list.value = rest.Substring(space + 1));
                Engine.Run(Time.deltaTime);
                return "";
            default:
                return "Commands: click NAME, pick NAME VALUE, key Escape, wait SECONDS, show, quit";
        }
    }

    /// <summary>The active component on the object named NAME (or captioned so); NAME#2 takes the second, in screen order.</summary>
    public static T Find<T>(string name) where T : Component
    {
        // "Card#2" splits into name "Card" and index 2; since hash must be above 0, a leading '#'
        // stays in the name, and a suffix that is not a number leaves the name whole, with index
        // reset to 1 because a failed TryParse sets it to 0.
        int hash = name.LastIndexOf('#'), index = 1;
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index)) name = name.Substring(0, hash);
        else index = 1;
        // Candidates come in Visible's order, so the index counts top to bottom, then left to
        // right; a component matches by its object's name or by its caption.
        return Visible().Select(w => w.Item3.GetComponent<T>())
            .Where(c => c != null && (c.gameObject.name == name || Caption(c.gameObject) == name))
            .Distinct().Skip(index - 1).FirstOrDefault();
    }

    private static string Caption(GameObject go)
    {
        // Caption order: the text of an enabled, active child named Label with newlines made
        // spaces, then the object's sprite name, then the object's name.
        Transform child = go.transform.FindChild("Label");
        UILabel label = child == null ? null : child.GetComponent<UILabel>();
        if (label != null && label.enabled && child.gameObject.activeInHierarchy && label.text != "") return label.text.Replace("\n", " ");
        UISprite sprite = go.GetComponent<UISprite>();
        return sprite != null && !string.IsNullOrEmpty(sprite.spriteName) ? sprite.spriteName : go.name;
    }

    /// <summary>A button's caption, with its sprite when it has both.</summary>
    private static string Face(GameObject go)
    {
        string caption = Caption(go);
        UISprite sprite = go.GetComponent<UISprite>();
        // A sprite name that is empty or equal to the caption adds nothing; caption "7" on sprite
        // "Button" gives "7:Button".
        return sprite == null || sprite.spriteName == caption || string.IsNullOrEmpty(sprite.spriteName) ? caption : caption + ":" + sprite.spriteName;
    }

    /// <summary>Visible widgets (and buttons) with their screen position, top to bottom and left to right.</summary>
    private static List<Tuple<int, int, GameObject>> Visible()
    {
        var found = new List<Tuple<int, int, GameObject>>();
        foreach (Transform t in Engine.All())
        {
            GameObject go = t.gameObject;
            // Kept are objects active in the hierarchy, inside their clipping panels, and holding
            // a UIButton or at least one enabled widget; an object with no widgets is dropped,
            // since All is true on an empty list.
            if (!go.activeInHierarchy || !Inside(t) || (go.GetComponent<UIButton>() == null && go.GetComponents<UIWidget>().All(w => !w.enabled))) continue;
            Transform parent = t.parent;
            // A button's Label already shows in the button's token through Caption, so listing it
            // as well would print its text twice.
            if (go.name == "Label" && parent != null && parent.GetComponent<UIButton>() != null) continue;
            // Rounding puts widgets a fraction apart into one row; negating y sorts higher widgets
            // first, so y 200 becomes -200 and precedes y 0.
            found.Add(Tuple.Create(-(int)Math.Round(t.position.y), (int)Math.Round(t.position.x), go));
        }
        return found.OrderBy(f => f.Item1).ThenBy(f => f.Item2).ToList();
    }

    /// <summary>A widget outside its panel's area is hidden.</summary>
    private static bool Inside(Transform t)
    {
        Vector3 offset = Vector3.zero;
        // offset gathers local positions from t up to, but not including, p, so at each panel it
        // is t's position within that panel; a tile at local y 200 under the 300-high ReelArea
        // exceeds 150 and is hidden. The p != t test keeps a panel from clipping itself.
        for (Transform p = t; p != null; offset = offset + p.localPosition, p = p.parent)
        {
            UIPanel panel = p.GetComponent<UIPanel>();
            if (panel != null && panel.clipping && p != t && (Math.Abs(offset.y) > panel.height / 2 || Math.Abs(offset.x) > panel.width / 2)) return false;
        }
        return true;
    }

    private static string Token(GameObject go)
    {
        UIButton button = go.GetComponent<UIButton>();
        // e.g. "[DEAL]", "[BET +*]" when the default colour is not white, "[DEAL off]" when
        // disabled.
        if (button != null) return "[" + Face(go) + (button.defaultColor != Color.white ? "*" : "") + (button.isEnabled ? "" : " off") + "]";
        var words = new List<string>();
        foreach (UIWidget w in go.GetComponents<UIWidget>().Where(w => w.enabled))
        {
            if (w is UILabel label && label.text != "") words.Add(label.text.Replace("\n", " "));
            // A sprite tinted other than white gets "*", so a tile TileAnim is colouring reads
            // "name*"; an empty sprite name gives an empty word.
            if (w is UISprite sprite) words.Add(sprite.spriteName + (sprite.color != Color.white ? "*" : ""));
        }
        return string.Join(" ", words);
    }

    /// <summary>What a person would see: one line per screen row; widgets at one spot read as one word.</summary>
    public static string Show()
    {
        var lines = new List<string>();
        // GroupBy keeps the order of first appearance, so rows stay top to bottom and widgets left
        // to right within each row.
        foreach (var row in Visible().GroupBy(f => f.Item1))
        {
            string line = "";
            int lastX = int.MinValue;
            foreach (var f in row)
            {
                string token = Token(f.Item3);
                if (token == "") continue;
                // A token within one unit of the previous one's x joins it with no gap; others get
                // two spaces, e.g. a label "17" at x 0 and a tinted empty sprite at x 1 read
                // "17*".
                line += (line == "" || f.Item2 - lastX <= 1 ? "" : "  ") + token;
                lastX = f.Item2;
            }
            if (line != "") lines.Add(line);
        }
        return string.Join("\n", lines);
    }
}
