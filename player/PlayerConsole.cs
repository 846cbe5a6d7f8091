// The player's command console: the typed commands that stand for a person's taps and keys and for
// a scene's event wiring. Used by the player program and by the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Turns one typed line into an action on the running scene and returns a reply for the caller to
/// print. Execute takes the first word as the command and passes the rest to one handler. Each
/// handler finds its object through EngineHost.FindByPath and reports a missing or unusable object
/// in the reply instead of throwing. Only key and wait let frames run, through the callback given
/// to the constructor.
/// </summary>
public class PlayerConsole
{
    public const string Usage =
        "commands: show [OBJECT] | click OBJECT | call OBJECT COMPONENT METHOD [ARGS...] | type OBJECT TEXT | key KEYCODE | wait SECONDS | quit | help";

    const string Help =
        "show [OBJECT]                         active texts (under OBJECT) as path: text, then the active panels (containers under a root, *Panel, *Dialog...)\n" +
        "click OBJECT                          tap an object (Button, Toggle, InputField, pointer handlers)\n" +
        "call OBJECT COMPONENT METHOD [ARGS]   call a public method of a component (or GameObject), arguments from text\n" +
        "type OBJECT TEXT                      type TEXT into an InputField (then end the edit)\n" +
        "key KEYCODE                           press a key for one frame (Return, Tab, UpArrow, enter, a, 1...)\n" +
        "wait SECONDS                          let the game run\n" +
        "quit                                  quit the program\n" +
        "OBJECT is a path (Canvas/login/usernameField) or a name; quote words with spaces: \"Main Camera\"";

    /// <summary>
    /// Called with 0.05 by key and with the parsed seconds by wait; the console runs no frames in
    /// any other way.
    /// </summary>
    readonly Action<float> m_wait;

    // wait: lets the game run for the given seconds (the player: real time; tests: EngineHost.Run).
    public PlayerConsole(Action<float> wait)
    {
        m_wait = wait;
    }

    /// <summary>
    /// The reply is empty for null, blank or "#" lines, so a script's comments print nothing. The
    /// command word is matched without regard to case: "CLICK  Canvas/ok" gives command "click" and
    /// rest "Canvas/ok".
    /// </summary>
    public string Execute(string line)
    {
        if (line == null) return "";
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return "";
        int space = line.IndexOf(' ');
        string command = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        try
        {
            switch (command)
            {
                case "show": return Show(rest);
                case "click": return Click(rest);
                case "call": return Call(rest);
                case "type": return Type(rest);
                case "key": return Key(rest);
                case "wait": return Wait(rest);
                case "quit":
                case "exit":
                    EngineHost.Quit();
                    return "quit";
                case "help": return Help;
                default: return "unknown command '" + command + "'; " + Usage;
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return "error: " + e.Message;
        }
    }

    // ---- show ----

    // show [OBJECT]: the whole scene, or only what lies under OBJECT.
    string Show(string under)
    {
        // Only the first word of OBJECT is used: show "Main Camera" extra shows what lies under
        // Main Camera.
        var top = under.Length > 0 ? EngineHost.FindByPath(Split(under)[0]) : null;
        if (under.Length > 0 && top == null) return "not found: " + under;
        var sb = new StringBuilder();
        var all = EngineHost.HierarchyOrder();
        foreach (var go in all)
        {
            // IsUnder counts top itself, so the texts on the named object are listed too.
            if (!go.activeInHierarchy || (top != null && !IsUnder(go.transform, top.transform))) continue;
            foreach (var text in go.GetComponents<Text>())
                if (text.isActiveAndEnabled && !string.IsNullOrEmpty(text.text))
                    sb.Append(EngineHost.GetPath(go)).Append(": ").Append(text.text.Replace("\r", "").Replace("\n", "\\n")).Append('\n');
            foreach (var field in go.GetComponents<InputField>())
                if (field.isActiveAndEnabled && !string.IsNullOrEmpty(field.text))
                    sb.Append(EngineHost.GetPath(go)).Append(": [").Append(field.text).Append("]\n");
        }
        // First pass: each active child, with children of its own, of an active root counts as a
        // panel.
        var panels = new List<string>();
        foreach (var root in EngineHost.RootObjects())
        {
            if (!root.activeInHierarchy) continue;
            foreach (Transform child in root.transform)
                if (child.gameObject.activeSelf && child.childCount > 0) panels.Add(EngineHost.GetPath(child.gameObject));
        }
        foreach (var go in all)
        {
            if (!go.activeInHierarchy) continue;
            var n = go.name;
            // Second pass: active objects anywhere whose names end in Panel, Dialog, Popup or Box.
            // The Contains check keeps a path that both passes find from being listed twice.
            if (n.EndsWith("Panel") || n.EndsWith("Dialog") || n.EndsWith("Popup") || n.EndsWith("Box"))
            {
                var p = EngineHost.GetPath(go);
                if (!panels.Contains(p)) panels.Add(p);
            }
        }
        sb.Append("panels: ").Append(panels.Count > 0 ? string.Join(", ", panels) : "(none)");
        return sb.ToString();
    }

    /// <summary>
    /// Walks up from t through its parents, so it is true when t is top or any object below it.
    /// </summary>
    static bool IsUnder(Transform t, Transform top)
    {
        for (; t != null; t = t.parent) if (t == top) return true;
        return false;
    }

    // ---- click ----

    string Click(string rest)
    {
        var args = Split(rest);
        if (args.Count != 1) return "usage: click OBJECT";
        var go = EngineHost.FindByPath(args[0]);
        if (!go) return "not found: " + args[0];
        if (!go.activeInHierarchy) return EngineHost.GetPath(go) + " is inactive";

        // The tap goes to the object when it handles pointer events itself, else to its nearest
        // ancestor that handles clicks (a button's label taps the button), as in the event system.
        var target = go;
        if (!HasHandler<IEventSystemHandler>(go))
            for (var t = go.transform.parent; t; t = t.parent)
                if (HasHandler<IPointerClickHandler>(t.gameObject)) { target = t.gameObject; break; }
        var path = EngineHost.GetPath(target);
        // Only an enabled Selectable can refuse the tap; an object without one is always tapped.
        var selectable = Enabled<Selectable>(target);
        if (selectable && !selectable.IsInteractable()) return path + " is not interactable";

        var system = EventSystem.current;
        var data = new PointerEventData(system) { button = PointerEventData.InputButton.Left, pointerEnter = target, pointerPress = target };
        // With no Selectable on the target, the current selection is cleared, as a tap on empty
        // space would do.
        if (!selectable) system.SetSelectedGameObject(null, data);
        // Enter, down, up, click, exit in the order of a real tap, all with the same event data.
        Send<IPointerEnterHandler>(target, h => h.OnPointerEnter(data));
        Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
        Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
        Send<IPointerClickHandler>(target, h => h.OnPointerClick(data));
        Send<IPointerExitHandler>(target, h => h.OnPointerExit(data));
        return "clicked " + path;
    }

    /// <summary>
    /// The first enabled component of type T, or null when there is none or all are disabled.
    /// </summary>
    static T Enabled<T>(GameObject go) where T : Behaviour
    {
        foreach (var c in go.GetComponents<T>())
            if (c.enabled) return c;
        return null;
    }

    static bool HasHandler<T>(GameObject go)
    {
        // A handler that is not a Behaviour, so it cannot be disabled, always counts.
        foreach (var h in go.GetComponents<T>())
            if (!(h is Behaviour b) || b.isActiveAndEnabled) return true;
        return false;
    }

    // Each enabled handler gets the event; an exception is logged and the others still get it.
    static void Send<T>(GameObject go, Action<T> send)
    {
        foreach (var h in go.GetComponents<T>())
        {
            if (h is Behaviour b && !b.isActiveAndEnabled) continue;
            try { send(h); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    // ---- call ----

    string Call(string rest)
    {
        var args = Split(rest);
        if (args.Count < 3) return "usage: call OBJECT COMPONENT METHOD [ARGS...]";
        var go = EngineHost.FindByPath(args[0]);
        if (!go) return "not found: " + args[0];
        // "GameObject" stands for the object itself (a scene's wiring may call SetActive on it).
        UnityEngine.Object component = args[1] == "GameObject" ? go : FindComponent(go, args[1]);
        if (!component) return "no component " + args[1] + " on " + EngineHost.GetPath(go);

        var texts = args.GetRange(3, args.Count - 3);
        var named = new List<MethodInfo>();
        // Methods whose name matches exactly are preferred; a match that ignores case is looked
        // for only when there is none. Generic methods are skipped, since their types cannot come
        // from text.
        foreach (var m in component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
            if (m.Name == args[2] && !m.ContainsGenericParameters) named.Add(m);
        if (named.Count == 0)
            foreach (var m in component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
                if (string.Equals(m.Name, args[2], StringComparison.OrdinalIgnoreCase) && !m.ContainsGenericParameters) named.Add(m);
        if (named.Count == 0) return "no public method " + args[2] + " on " + component.GetType().Name;

        // Overloads are tried in the order reflection gives them, and the first whose parameters
        // all take the texts is called. Missing trailing arguments take their default values. An
        // overload with fewer parameters than texts is skipped. Example: call panel GameObject
        // SetActive false converts "false" to the bool false.
        foreach (var m in named)
        {
            var ps = m.GetParameters();
            if (texts.Count > ps.Length) continue;
            var values = new object[ps.Length];
            bool ok = true;
            for (int i = 0; i < ps.Length && ok; i++)
            {
                if (i < texts.Count) ok = TryConvert(texts[i], ps[i].ParameterType, out values[i]);
                else if (ps[i].HasDefaultValue) values[i] = ps[i].DefaultValue;
                else ok = false;
            }
            if (!ok) continue;
            object result;
            // DoNotWrapExceptions makes the reply name the method's own exception rather than a
            // TargetInvocationException.
            try { result = m.Invoke(m.IsStatic ? null : component, BindingFlags.DoNotWrapExceptions, null, values, CultureInfo.InvariantCulture); }
            catch (Exception e)
            {
                Debug.LogException(e);
                return "error: " + e.GetType().Name + ": " + e.Message;
            }
            var called = "called " + component.GetType().Name + "." + m.Name;
            return m.ReturnType == typeof(void) ? called : called + ": " + Format(result);
        }
        // Reached only when every overload refused the texts, whether by count, by conversion or
        // by a missing default.
        return "cannot use arguments (" + string.Join(", ", texts) + ") for " + component.GetType().Name + "." + args[2];
    }

    /// <summary>
    /// Three passes in order of strictness: exact type name or full name, then a base type's name,
    /// then the type name ignoring case. Example: "Selectable" finds a Button through its base type
    /// when no component is named Selectable.
    /// </summary>
    static Component FindComponent(GameObject go, string typeName)
    {
        var all = go.GetComponents<Component>();
        foreach (var c in all)
            if (c.GetType().Name == typeName || c.GetType().FullName == typeName) return c;
        foreach (var c in all)
            for (var t = c.GetType().BaseType; t != null; t = t.BaseType)
                if (t.Name == typeName) return c;
        foreach (var c in all)
            if (string.Equals(c.GetType().Name, typeName, StringComparison.OrdinalIgnoreCase)) return c;
        return null;
    }

    /// <summary>
    /// Converts one argument text to a parameter type; false means this overload cannot take it.
    /// "null" is accepted for nullable value types and for reference types other than string. A
    /// string always takes the text as it is.
    /// </summary>
    static bool TryConvert(string text, System.Type type, out object value)
    {
        value = null;
        var inv = CultureInfo.InvariantCulture;
        var underlying = Nullable.GetUnderlyingType(type);
        if (underlying != null)
        {
            if (text == "null") return true;
            type = underlying;
        }
        if (type == typeof(string)) { value = text; return true; }
        if (!type.IsValueType && text == "null") return true;
        if (type == typeof(bool))
        {
            // Besides true and false, the words 1/yes/on and 0/no/off are accepted, in any case.
            switch (text.ToLowerInvariant())
            {
                case "true": case "1": case "yes": case "on": value = true; return true;
                case "false": case "0": case "no": case "off": value = false; return true;
                default: return false;
            }
        }
        if (type.IsEnum)
        {
            // Enum names are matched ignoring case.
            if (Enum.TryParse(type, text, true, out var e)) { value = e; return true; }
            return false;
        }
        if (type == typeof(char)) { if (text.Length != 1) return false; value = text[0]; return true; }
        if (type.IsPrimitive || type == typeof(decimal))
        {
            // Numbers are read in the invariant culture, so "1.5" is one and a half everywhere. A
            // text that does not parse or overflows the type is refused.
            try { value = Convert.ChangeType(text, type, inv); return true; }
            catch (Exception) { return false; }
        }
        if (type == typeof(GameObject))
        {
            var go = EngineHost.FindByPath(text);
            value = go;
            // The return relies on Unity's object-to-bool conversion, which is false when the path
            // found nothing.
            return go;
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            var go = EngineHost.FindByPath(text);
            if (!go) return false;
            // The first component on the found object that is an instance of the parameter type; a
            // subclass counts.
            foreach (var c in go.GetComponents<Component>())
                if (type.IsInstanceOfType(c)) { value = c; return true; }
            return false;
        }
        if (type == typeof(object)) { value = text; return true; }
        return false;
    }

    /// <summary>
    /// The order of the cases matters. string comes before IEnumerable, since a string is an
    /// IEnumerable of chars. IFormattable numbers print in the invariant culture. An IEnumerator,
    /// such as a coroutine, is printed rather than run through. A destroyed Unity object prints as
    /// "null".
    /// </summary>
    static string Format(object value)
    {
        switch (value)
        {
            case null: return "null";
            case string s: return s;
            case bool b: return b ? "true" : "false";
            case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
            case UnityEngine.Object o: return o ? o.ToString() : "null";
            case IEnumerator _: return value.ToString();
            case IEnumerable list:
                var parts = new List<string>();
                foreach (var item in list) parts.Add(Format(item));
                // Lists are formatted item by item, so a list holding 1 and 2 prints as [1, 2].
                return "[" + string.Join(", ", parts) + "]";
            default: return value.ToString();
        }
    }

    // ---- type, key, wait ----

    string Type(string rest)
    {
        var args = Split(rest);
        // An object with no text is allowed and sets the field's text to the empty string.
        if (args.Count < 1) return "usage: type OBJECT TEXT";
        // The text is taken from the raw rest rather than from Split's words, so its spaces are
        // kept as typed.
        var text = RestAfterFirstToken(rest);
        var go = EngineHost.FindByPath(args[0]);
        if (!go) return "not found: " + args[0];
        var path = EngineHost.GetPath(go);
        if (!go.activeInHierarchy) return path + " is inactive";
        var fields = go.GetComponents<InputField>();
        if (fields.Length == 0) return "no InputField on " + path;
        // Only the first InputField on the object is used.
        var field = fields[0];
        if (!field.IsInteractable() || field.readOnly) return path + " is not interactable";
        // Select and activate before setting the text, then raise onEndEdit with the final text,
        // as a person ending an edit would; listeners on onEndEdit run here.
        field.Select();
        field.ActivateInputField();
        field.text = text;
        field.onEndEdit.Invoke(field.text);
        return "typed into " + path;
    }

    string Key(string rest)
    {
        if (!EngineHost.TryParseKey(rest, out var key)) return "unknown key: " + rest;
        EngineHost.PressKey(key);
        // A short wait lets frames run while the key is down, so code that reads input in Update
        // sees the press.
        m_wait(0.05f);
        return "pressed " + key;
    }

    string Wait(string rest)
    {
        // A negative or unreadable number is refused. A good wait returns the empty reply, so
        // nothing is printed.
        if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) || seconds < 0)
            return "usage: wait SECONDS";
        m_wait(seconds);
        return "";
    }

    // ---- words ----

    // Words separated by spaces; "quoted words" keep their spaces (\" for a quote inside).
    static List<string> Split(string s)
    {
        var words = new List<string>();
        var cur = new StringBuilder();
        bool quoted = false, any = false;
        for (int i = 0; i < s.Length; i++)
        {
            char c = s[i];
            // any is set on quotes too, so "" gives one empty word instead of nothing.
            if (c == '\\' && i + 1 < s.Length && s[i + 1] == '"') { cur.Append('"'); i++; any = true; }
            else if (c == '"') { quoted = !quoted; any = true; }
            else if (char.IsWhiteSpace(c) && !quoted)
            {
                if (any) { words.Add(cur.ToString()); cur.Clear(); any = false; }
            }
            else { cur.Append(c); any = true; }
        }
        if (any) words.Add(cur.ToString());
        return words;
    }

    // The text after the first word, unquoted when it is one quoted string.
    static string RestAfterFirstToken(string s)
    {
        int i = 0;
        bool quoted = false;
        for (; i < s.Length; i++)
        {
            if (s[i] == '"') quoted = !quoted;
            else if (char.IsWhiteSpace(s[i]) && !quoted) break;
        }
        var rest = i < s.Length ? s.Substring(i + 1) : "";
        var trimmed = rest.Trim();
        // Quotes are removed only when the first and last characters are the sole quotes, so "a"
        // "b" is returned as it stands.
        if (trimmed.Length >= 2 && trimmed[0] == '"' && trimmed[trimmed.Length - 1] == '"' && trimmed.IndexOf('"', 1) == trimmed.Length - 1)
            return trimmed.Substring(1, trimmed.Length - 2);
        return trimmed;
    }
}
