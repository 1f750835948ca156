// The engine's part, no more: it builds scene "1_Game" as the scene file would, runs the frames,
// and passes the player's typed clicks on. Art and sound are blank placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Example
{
    /// <summary>
    /// Build makes one root GameObject per type, named after it, in this order. Awake calls are
    /// queued during loading, so these components wake in this order, each followed by the
    /// placeholder parts made for its fields.
    /// </summary>
    static readonly Type[] s_types = { typeof(MyNetWork), typeof(Popup), typeof(Lobby), typeof(Game), typeof(LogIn) };

    public static void Main(string[] a_args)
    {
        Dictionary<string, string> opt = new Dictionary<string, string>
        {
            ["--account"] = null, ["--web"] = "http://127.0.0.1:8080/AllinSutda/", ["--ip"] = "127.0.0.1", ["--prefs"] = "playerprefs.txt",
        };
        // Arguments are read in pairs, name then value; a trailing name with no value is ignored.
        // For example, "--prefs a.txt --account x" sets two options at i = 0 and i = 2.
        for (int i = 0; i + 1 < a_args.Length; i += 2) opt[a_args[i]] = a_args[i + 1];
        Start(opt["--account"], opt["--web"], opt["--ip"], opt["--prefs"]);
        string strLine;
        // Reads commands until input ends or Command returns false, whether from quit or from the
        // game asking to quit.
        while ((strLine = Console.ReadLine()) != null && Command(strLine)) { }
    }

    /// <summary>Points the client at the servers, then loads the scene; the scene loads again through Host.</summary>
    public static void Start(string a_strAccount, string a_strWeb, string a_strIP, string a_strPrefs)
    {
        // Load must come first because it clears the stored settings; in the other order, the two
        // values set below would be lost.
        PlayerPrefs.Load(a_strPrefs);
        PlayerPrefs.SetString("WebURL", a_strWeb);
        PlayerPrefs.SetString("ServerIP", a_strIP);
        GooglePlayGames.PlayGamesPlatform.DeviceAccount = a_strAccount;
        // The builder is stored before loading so that Application.LoadLevel, which calls
        // Host.LoadScene again, rebuilds the same scene.
        Host.SceneBuilder = Build;
        Host.LoadScene("1_Game");
    }

    /// <summary>
    /// Stands in for the scene file. Each public instance field that is still null after
    /// construction, and whose type or array element type is GameObject, AudioClip or a Component,
    /// gets a placeholder child named after the field. This runs inside Host.LoadScene, so no Awake
    /// has run yet when the fields are filled.
    /// </summary>
    static void Build(string a_strScene)
    {
        foreach (Type t in s_types)
        {
            GameObject obj = new GameObject(t.Name);
            Component c = obj.AddComponent(t);
            // Fields with initializers are kept. Value-type fields such as int or bool return a
            // boxed non-null value, so they are skipped too.
            foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(c) == null))
            {
                Type e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                if (e != typeof(GameObject) && e != typeof(AudioClip) && !typeof(Component).IsAssignableFrom(e)) continue;
                if (!f.FieldType.IsArray)
                {
                    f.SetValue(c, Part(obj, f.Name, e));
                    continue;
                }
                // Every array field gets nine placeholders, named F[0] through F[8] after field F.
                Array a = Array.CreateInstance(e, 9);
                for (int i = 0; i < 9; ++i) a.SetValue(Part(obj, f.Name + "[" + i + "]", e), i);
                f.SetValue(c, a);
            }
        }
        // Adds numbered children with the given component under existing parts. It must run after
        // the loop above, because Host.Find needs those parts to exist.
        Buttons("Popup/m_obj_SelChar", typeof(SelectChar), 9);
        Buttons("Lobby/m_obj_Lobby", typeof(SendRoomInto), 6);
        foreach (string strList in new[] { "Popup/m_obj_TotalRank", "Popup/m_obj_SeasonRank" })
        {
            // These two list objects get a UIWrapContent and are switched on, unlike the other
            // GameObject placeholders, which Part leaves hidden.
            GameObject go = Host.Find(strList);
            go.AddComponent<UIWrapContent>();
            go.SetActive(true);
        }
        Host.Find("Game/m_obj_ChipBox").SetActive(true);
    }

    /// <summary>
    /// Makes one placeholder. An AudioClip is just a named object outside the scene. Anything else
    /// is a child of the owner's object: a bare GameObject is left inactive, and otherwise the
    /// child carries a new component of that type, with an AudioSource also getting a clip of the
    /// same name.
    /// </summary>
    static object Part(GameObject a_parent, string a_strName, Type a_type)
    {
        if (a_type == typeof(AudioClip)) return new AudioClip(a_strName);
        GameObject go = new GameObject(a_strName);
        go.transform.parent = a_parent.transform;
        if (a_type == typeof(GameObject))
        {
            // The placeholder starts hidden, so a click on it reports "hidden" and its scripts get
            // no frames until the game activates it.
            go.SetActive(false);
            return go;
        }
        Component c = go.AddComponent(a_type);
        if (c is AudioSource snd) snd.clip = new AudioClip(a_strName);
        return c;
    }

    static void Buttons(string a_strParent, Type a_type, int a_iCount)
    {
        // Names start at 1, so the children are "1" to "N", reached by paths such as
        // Popup/m_obj_SelChar/3.
        for (int i = 1; i <= a_iCount; ++i)
        {
            GameObject go = new GameObject(i.ToString());
            go.transform.parent = Host.Find(a_strParent).transform;
            go.AddComponent(a_type);
        }
    }

    /// <summary>One line of the player's input; false once the client has ended.</summary>
    public static bool Command(string a_strLine)
    {
        // Splits on whitespace but keeps a double-quoted group as one word without its quotes:
        // click A/b Send "x y" gives click, A/b, Send and x y.
        List<string> words = Regex.Matches(a_strLine, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToList();
        if (words.Count == 0) return true;
        Console.WriteLine("> " + a_strLine);
        GameObject go = words.Count > 1 ? Host.Find(words[1]) : null;
        switch (words[0])
        {
            // Calls the method on every component, passing the remaining words as arguments, which
            // Host.Call converts to the parameter types. "no METHOD" is printed only when no
            // component has a method of that name and argument count.
            case "click" when words.Count >= 3:
                if (go == null || !go.activeInHierarchy) Console.WriteLine(words[1] + (go == null ? ": no such object" : ": hidden, not clickable"));
                else if (!go.Components.ToList().Select(c => Host.Call(c, words[2], words.Skip(3).ToArray())).ToList().Contains(true)) Console.WriteLine(words[1] + ": no " + words[2]);
                break;
            // Needs an object with a UILabel at the path, otherwise the help line prints. The text
            // is the words after the path joined by single spaces, so repeated spaces in unquoted
            // text collapse.
            case "type" when go?.GetComponent<UILabel>() != null:
                go.GetComponent<UILabel>().text = string.Join(" ", words.Skip(2));
                break;
            // The invariant culture makes the decimal separator always a dot: wait 0.5 runs half a
            // second of frames.
            case "wait" when words.Count == 2:
                Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                Show();
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("commands: click PATH METHOD [ARGS…] | type PATH TEXT | wait SECONDS | show | quit");
                break;
        }
        // After any command, a quit requested by the game through Application.Quit also ends the
        // loop.
        return !Host.QuitRequested;
    }

    /// <summary>
    /// Lists active objects in scene order. An object with non-empty label text prints "path:
    /// text"; one with a non-empty sprite name prints "path [name]"; one with neither component
    /// prints its path. One whose label or sprite exists but is empty prints nothing.
    /// </summary>
    static void Show()
    {
        foreach (GameObject go in Host.All().Where(x => x.activeInHierarchy))
        {
            UILabel label = go.GetComponent<UILabel>();
            UISprite sprite = go.GetComponent<UISprite>();
            if (label != null && label.text != "") Console.WriteLine(Host.PathOf(go) + ": " + label.text);
            else if (sprite != null && sprite.spriteName != "") Console.WriteLine(Host.PathOf(go) + " [" + sprite.spriteName + "]");
            else if (label == null && sprite == null) Console.WriteLine(Host.PathOf(go));
        }
    }
}
