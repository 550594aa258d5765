// The host's part of the start: what Unity's editor, player and physics would do, driven by one command a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Runs text commands against the running scene. Each line is split into words, the first word
/// picks the command in Dispatch, and objects, components, fields and methods are then found by
/// name through reflection. Errors are written to output instead of thrown, so one bad line doesn't
/// stop the caller.
/// </summary>
public class Host
{
    readonly TextWriter output;
    public bool Quit { get; private set; }

    public Host(TextWriter output)
    {
        this.output = output;
        // Quit also turns true when the engine raises QuitRequested. Nothing sets it back to
        // false.
        Engine.QuitRequested += () => Quit = true;
    }

    public static List<string> Split(string line)
    {
        // Splits on whitespace outside double quotes, and the quote marks are dropped. Because any
        // is set on a quote, a bare "" still gives an empty argument. For example, set a "b c" ""
        // gives set, a, b c and the empty string. An unclosed quote runs to the end of the line.
        var args = new List<string>();
        var current = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char ch in line)
        {
            if (ch == '"') { quoted = !quoted; any = true; }
            else if (char.IsWhiteSpace(ch) && !quoted)
            {
                if (any) args.Add(current.ToString());
                current.Clear(); any = false;
            }
            else { current.Append(ch); any = true; }
        }
        if (any) args.Add(current.ToString());
        return args;
    }

    public void Execute(string line)
    {
        var a = Split(line);
        // Blank lines and lines whose first word starts with # do nothing.
        if (a.Count == 0 || a[0].StartsWith("#")) return;
        // A HostError prints its message alone. Exceptions from reflected calls are unwrapped so
        // the called method's own error type is printed. Any other exception prints its type and
        // message.
        try { Dispatch(a[0], a.Skip(1).ToList()); }
        catch (HostError e) { output.WriteLine("error: " + e.Message); }
        catch (TargetInvocationException e) { output.WriteLine("error: " + (e.InnerException ?? e).GetType().Name + ": " + (e.InnerException ?? e).Message); }
        catch (Exception e) { output.WriteLine("error: " + e.GetType().Name + ": " + e.Message); }
    }

    class HostError : Exception { public HostError(string m) : base(m) { } }

    /// <summary>
    /// Throws the usage text when fewer than n words follow the command word.
    /// </summary>
    void Need(List<string> a, int n, string usage) { if (a.Count < n) throw new HostError("usage: " + usage); }

    void Dispatch(string cmd, List<string> a)
    {
        switch (cmd)
        {
            case "load":
                Need(a, 1, "load SCENE");
                // A number loads the scene by build index; any other word loads it by scene name.
                if (int.TryParse(a[0], out int index)) UnityEngine.SceneManagement.SceneManager.LoadScene(index);
                else UnityEngine.SceneManagement.SceneManager.LoadScene(a[0]);
                break;
            case "run":
                Need(a, 1, "run SECONDS");
                // Read with the invariant culture, so "0.5" parses whatever the machine's locale.
                Engine.Run(float.Parse(a[0], CultureInfo.InvariantCulture));
                break;
            case "call": Need(a, 2, "call PATH Component.Method [ARGS]"); CallMethod(Find(a[0]), a[1], a.Skip(2).ToList()); break;
            case "type":
                Need(a, 2, "type PATH TEXT");
                // Sets the text member of the object's InputField by reflection, the same way set
                // would.
                SetMember(ComponentOn(Find(a[0]), "InputField"), "text", a[1]);
                break;
            case "toggle":
                Need(a, 2, "toggle PATH on|off");
                // Any word other than "on" turns the toggle off.
                SetMember(ComponentOn(Find(a[0]), "Toggle"), "isOn", a[1] == "on" ? "true" : "false");
                break;
            case "key":
                Need(a, 1, "key KEYCODE");
                // The key name matches KeyCode regardless of case, so "space" gives KeyCode.Space.
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[0], true));
                break;
            case "gui": Need(a, 1, "gui LABEL"); GUI.PressButton(a[0]); break;
            case "trigger":
                Need(a, 2, "trigger PATH OTHER");
                // Delivers OnTriggerEnter to the first object, passing the second object's
                // collider. ColliderOf adds a BoxCollider to OTHER if it had none.
                Engine.Message(Find(a[0]), "OnTriggerEnter", ColliderOf(Find(a[1])));
                break;
            case "collide":
                Need(a, 3, "collide PATH OTHER SPEED");
                var speed = float.Parse(a[2], CultureInfo.InvariantCulture);
                // The speed goes into the Collision as the vector (0, 0, SPEED).
                Engine.Message(Find(a[0]), "OnCollisionEnter", new Collision(ColliderOf(Find(a[1])), new Vector3(0f, 0f, speed)));
                break;
            case "event":
                Need(a, 1, "event CODE JSON");
                // The words after CODE are joined again with single spaces and read by
                // EventContent; with no such words, null is passed. The sender is 0. A CODE above
                // 255 fails byte.Parse, and Execute prints that error.
                if (PhotonNetwork.OnEventCall == null) throw new HostError("nothing listens to room events");
                PhotonNetwork.OnEventCall(byte.Parse(a[0]), a.Count > 1 ? EventContent(string.Join(" ", a.Skip(1))) : null, 0);
                break;
            case "new":
                {
                    Need(a, 1, "new PATH");
                    // The part after the last slash names the new object; the part before it is
                    // the parent path, which must exist. With a leading slash, as in "/x", slash
                    // is 0 and a root object "x" is made.
                    int slash = a[0].LastIndexOf('/');
                    var go = new GameObject(slash < 0 ? a[0] : a[0].Substring(slash + 1));
                    if (slash > 0) go.transform.SetParent(Find(a[0].Substring(0, slash)).transform, false);
                    break;
                }
            case "add":
                Need(a, 2, "add PATH Component");
                Find(a[0]).AddComponent(ComponentType(a[1]));
                break;
            case "set":
                {
                    Need(a, 3, "set PATH Component.field VALUE");
                    // The first dot splits the component from the member. The word "GameObject"
                    // targets the object itself, as in "GameObject.name". The value is all the
                    // remaining words joined by single spaces.
                    int dot = a[1].IndexOf('.');
                    if (dot < 0) throw new HostError("expected Component.field: " + a[1]);
                    var go = Find(a[0]);
                    object target = a[1].Substring(0, dot) == "GameObject" ? (object)go : ComponentOn(go, a[1].Substring(0, dot));
                    SetMember(target, a[1].Substring(dot + 1), string.Join(" ", a.Skip(2)));
                    break;
                }
            // Any word other than "on" deactivates the object.
            case "active": Need(a, 2, "active PATH on|off"); Find(a[0]).SetActive(a[1] == "on"); break;
            case "tag": Need(a, 2, "tag PATH TAG"); Find(a[0]).tag = a[1]; break;
            case "show": Need(a, 1, "show PATH"); Show(Find(a[0])); break;
            case "prefs":
                foreach (var p in PlayerPrefs.All()) output.WriteLine(p.Key + " = " + Format(p.Value));
                break;
            case "lib": LibraryExample.Run(a, output); break;
            case "quit": Quit = true; break;
            default: throw new HostError("unknown command: " + cmd);
        }
    }

    /// <summary>What the room server sends: a number as an int, a list of numbers as an int[], anything else as its JSON text.</summary>
    static object EventContent(string json)
    {
        // "7" gives the int 7 and "[1,2,3]" gives the int[] {1, 2, 3}. "[]", a mixed list, or text
        // that is not valid JSON is passed on as the original string.
        JToken token;
        try { token = JToken.Parse(json); } catch (JsonException) { return json; }
        if (token.Type == JTokenType.Integer) return token.ToObject<int>();
        if (token is JArray list && list.Count > 0 && list.All(t => t.Type == JTokenType.Integer)) return list.ToObject<int[]>();
        return json;
    }

    // ---- lookup ----
    public static GameObject FindAny(string path)
    {
        // Leading and trailing slashes are ignored. The first part must match a root's name and
        // the rest is resolved with Transform.Find. With several roots of the same name, each is
        // tried until one holds the path.
        var parts = path.Trim('/').Split('/');
        foreach (var root in Engine.Roots())
        {
            if (root.name != parts[0]) continue;
            var t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
            if (t != null) return t.gameObject;
        }
        // The fallbacks are GameObject.Find, then a Resources asset at the same path. An asset
        // that is not a GameObject gives null.
        return GameObject.Find(path) ?? Resources.Load(path) as GameObject;
    }

    GameObject Find(string path)
    {
        var go = FindAny(path);
        if (go == null) throw new HostError("no object at " + path);
        return go;
    }

    /// <summary>
    /// Maps a name to a type and is filled on each successful lookup. A cached type is reused only
    /// if it fits the requested base type; otherwise the assemblies are searched again and the
    /// entry replaced.
    /// </summary>
    static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

    public static Type FindType(string name, Type baseType)
    {
        if (typeCache.TryGetValue(name, out var cached) && baseType.IsAssignableFrom(cached)) return cached;
        // The "Game" assembly is searched before the engine's, so a game type wins over an engine
        // type with the same short name. If an assembly fails to load some types, the ones that
        // did load are still searched.
        foreach (var asm in new[] { Assembly.Load("Game"), typeof(Object).Assembly })
        {
            Type[] types;
            try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            // Matches the short or the full name. Abstract and open generic types are skipped
            // because neither can be instantiated.
            var t = types.FirstOrDefault(x => (x.Name == name || x.FullName == name) && baseType.IsAssignableFrom(x) && !x.IsAbstract && !x.IsGenericTypeDefinition);
            if (t != null) return typeCache[name] = t;
        }
        // Null when nothing matches, and a miss is not cached.
        return null;
    }

    Type ComponentType(string name)
    {
        return FindType(name, typeof(Component)) ?? throw new HostError("no component type " + name);
    }

    Component ComponentOn(GameObject go, string name)
    {
        var c = go.GetComponent(name);
        if (c == null) throw new HostError(go.name + " has no " + name);
        return c;
    }

    static Collider ColliderOf(GameObject go)
    {
        // Adds a BoxCollider when the object has no collider, so trigger and collide work on any
        // object. The added collider stays on the object.
        return go.GetComponent<Collider>() ?? go.AddComponent<BoxCollider>();
    }

    // ---- call and set ----
    void CallMethod(GameObject go, string spec, List<string> args)
    {
        // The last dot splits the component from the method, so in "A.B.Method" the component name
        // is "A.B".
        int dot = spec.LastIndexOf('.');
        if (dot < 0) throw new HostError("expected Component.Method: " + spec);
        var comp = ComponentOn(go, spec.Substring(0, dot));
        string name = spec.Substring(dot + 1);
        MethodInfo method = null;
        // Walks from the component's type up through its base types. It takes the first method
        // whose name matches, including an explicit interface implementation ending in "." plus
        // the name. The method's required parameter count must be at most the given arguments, and
        // its total count at least that. Overloads are not ranked: the first fit in reflection
        // order wins, and a match on a derived type hides any on its bases.
        for (var t = comp.GetType(); t != null && method == null; t = t.BaseType)
            method = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                      .FirstOrDefault(m => (m.Name == name || m.Name.EndsWith("." + name)) && m.GetParameters().Count(p => !p.IsOptional) <= args.Count && m.GetParameters().Length >= args.Count);
        if (method == null) throw new HostError(comp.GetType().Name + " has no method " + name + " taking " + args.Count + " argument(s)");
        var ps = method.GetParameters();
        var values = new object[ps.Length];
        // Trailing parameters without a word take their defaults. For example, Foo(int a, bool b =
        // false) called with "3" gets (3, false).
        for (int i = 0; i < ps.Length; i++) values[i] = i < args.Count ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
        var result = method.Invoke(method.IsStatic ? null : comp, values);
        // A returned IEnumerator is started as a coroutine on the component. Any other non-void
        // result is printed, and void methods print nothing.
        if (result is IEnumerator routine && comp is MonoBehaviour mb) mb.StartCoroutine(routine);
        else if (method.ReturnType != typeof(void)) output.WriteLine(name + " returned " + Format(result));
    }

    void SetMember(object target, string member, string value)
    {
        // At each level fields are checked before properties, starting from the most derived type.
        // Properties without a setter are skipped, so they end in the no-field error.
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(member, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(f.IsStatic ? null : target, Convert(value, f.FieldType)); return; }
            var p = t.GetProperty(member, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType)); return; }
        }
        throw new HostError(target.GetType().Name + " has no field " + member);
    }

    object Convert(string text, Type type)
    {
        // The order matters: string and object take the text as it is, so "null" stays text for
        // them. The word null gives null only for reference types.
        if (type == typeof(string)) return text;
        if (type == typeof(object)) return text;
        if (text == "null" && !type.IsValueType) return null;
        if (type.IsEnum) return Enum.Parse(type, text, true);
        // Besides true and false in any case, "on" reads as true. Any other word throws a
        // FormatException.
        if (type == typeof(bool)) return text == "on" || bool.Parse(text);
        // Numbers use the invariant culture, so "1.5" parses but "1,5" does not.
        if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        if (type == typeof(Vector3) || type == typeof(Vector2) || type == typeof(Color))
        {
            // Values are comma-separated floats. Vector3 defaults z to 0 and Color defaults alpha
            // to 1, so "1,0,0" gives opaque red. Too few numbers throw an
            // IndexOutOfRangeException.
            var n = text.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
            if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0f);
            return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
        }
        if (type.IsArray)
        {
            // Each item is trimmed and converted to the element type, and empty text gives an
            // empty array. For a List, empty text still gives one item, converted from the empty
            // string.
            var items = text.Length == 0 ? new string[0] : text.Split(',');
            var arr = Array.CreateInstance(type.GetElementType(), items.Length);
            for (int i = 0; i < items.Length; i++) arr.SetValue(Convert(items[i].Trim(), type.GetElementType()), i);
            return arr;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            var list = (IList)Activator.CreateInstance(type);
            foreach (var item in text.Split(',')) list.Add(Convert(item.Trim(), type.GetGenericArguments()[0]));
            return list;
        }
        if (typeof(Object).IsAssignableFrom(type))
        {
            // Engine objects are looked up first as a Resources asset, then as an object path. If
            // neither exists, a new Sprite, Texture, AudioClip, Shader or Material named after the
            // text is made; any other type throws.
            var asset = Resources.Load(text, type);
            if (asset != null) return asset;
            var go = FindAny(text);
            if (go == null)
            {
                Object blank = type == typeof(Sprite) ? Scenes.BlankSprite(text)
                    : type == typeof(Texture2D) || type == typeof(Texture) ? new Texture2D(2, 2)
                    : type == typeof(AudioClip) ? Scenes.BlankClip(text)
                    : type == typeof(Shader) ? new Shader()
                    : type == typeof(Material) ? new Material(new Shader())
                    : throw new HostError("no object at " + text);
                blank.name = text;
                return blank;
            }
            // For a found object, GameObject and Transform are returned directly. Any other type
            // must be a component on that object.
            if (type == typeof(GameObject)) return go;
            if (type == typeof(Transform)) return go.transform;
            return go.GetComponent(type) ?? throw new HostError(go.name + " has no " + type.Name);
        }
        throw new HostError("cannot read a " + type.Name + " from '" + text + "'");
    }

    // ---- show ----
    void Show(GameObject go)
    {
        var t = go.transform;
        // Notes when the object is switched on but a parent keeps it inactive. Then it lists every
        // component except Transform, marks disabled Behaviours, and prints each component's
        // members from Members.
        output.WriteLine(go.name + " active=" + go.activeSelf + (go.activeSelf != go.activeInHierarchy ? " (inactive parent)" : "") + " tag=" + go.tag + " layer=" + go.layer);
        output.WriteLine("  Transform position=" + t.position + " euler=" + t.eulerAngles + " scale=" + t.localScale + " children=" + t.childCount);
        foreach (var c in go.GetComponents<Component>())
        {
            if (c is Transform) continue;
            output.WriteLine("  " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : ""));
            foreach (var line in Members(c)) output.WriteLine("    " + line);
        }
    }

    /// <summary>
    /// Walking up the types stops at these bases, so members declared on Object, Component,
    /// Behaviour or MonoBehaviour are never listed.
    /// </summary>
    static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

    static IEnumerable<string> Members(Component c)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        var shown = new HashSet<string>();
        for (var t = c.GetType(); t != null && !engineBases.Contains(t); t = t.BaseType)
        {
            // Engine types list only public or [SerializeField] fields, plus public readable
            // non-indexed properties. Game types list every declared field and no properties.
            // Compiler-generated backing fields and any member that throws when read are skipped.
            // shown keeps a property name from a derived engine type from being listed again.
            bool engineType = t.Assembly == typeof(Object).Assembly;
            foreach (var f in t.GetFields(flags))
            {
                if (f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)) continue;
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) && engineType) continue;
                object v;
                try { v = f.GetValue(c); } catch { continue; }
                yield return f.Name + " = " + Format(v);
            }
            if (!engineType) continue;
            foreach (var p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                if (!p.CanRead || p.GetIndexParameters().Length > 0 || !shown.Add(p.Name)) continue;
                object v;
                try { v = p.GetValue(c); } catch { continue; }
                yield return p.Name + " = " + Format(v);
            }
        }
    }

    public static string Format(object v)
    {
        switch (v)
        {
            case null: return "null";
            case string s: return "\"" + s + "\"";
            case float f: return f.ToString("0.###", CultureInfo.InvariantCulture);
            case double d: return d.ToString("0.###", CultureInfo.InvariantCulture);
            // A null or destroyed Unity object prints "null". Otherwise it prints its name, or its
            // type name when the name is null.
            case Object o: return o ? o.name ?? o.GetType().Name : "null";
            case IDictionary dict: return "{" + dict.Count + " entries}";
            case IEnumerable e:
                // Strings and dictionaries match earlier cases, so they never print as item lists.
                // Other sequences show their first 12 items and add ", ..." when more follow. The
                // sequence is enumerated a second time to count it.
                var items = e.Cast<object>().Take(12).Select(Format).ToList();
                return "[" + string.Join(", ", items) + (e.Cast<object>().Count() > 12 ? ", ..." : "") + "]";
            // Anything else is converted with the invariant culture, so a Vector3 prints through
            // its own ToString.
            default: return System.Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }
}
