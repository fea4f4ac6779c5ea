// The host's part of play, as Unity's player would do it: it loads the menu scene, runs frames and
// turns the player's typed commands into clicks, touches, drags, waits and calls, and prints what the
// screen shows. Execute runs one command line and returns what it printed; errors are printed too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Drives the running game from text commands. Start resets the engine and loads a scene, and
/// Execute parses one line and routes it through Run, which clears the output buffer, runs the
/// command, prints any error and then runs a frame unless the command runs its own. Find locates
/// objects by name, path or #N, and Show lists what is active using DisplayNames, whose #N
/// numbering follows the same order as Find's. Click and drag fire EventTrigger entries and button
/// events directly, while touch and a drag's world drop go through faked Input touches at
/// ScreenPoint. Call reaches component methods by reflection and converts arguments with Parse.
/// </summary>
public class Host
{
    public const string Help = "Commands: show, click NAME, touch NAME, drag NAME TARGET, wait SECONDS, call TYPE.METHOD [ARGS]";

    /// <summary>
    /// Holds everything one command prints; Run clears it first and returns its contents, and the
    /// hooks set in Start write into it too.
    /// </summary>
    readonly StringBuilder _out = new StringBuilder();

    /// <summary>The game has called Application.Quit.</summary>
    public bool Quit => Engine.quit;

    /// <summary>Starts as the program does: a fresh engine, the scenes registered, the menu loaded and its first frame run.</summary>
    public string Start(string scene = Scenes.Menu)
    {
        // The static BattleManager.inBattle is set to false along with the engine reset, so a new
        // start does not begin inside a battle.
        Engine.Reset();
        BattleManager.inBattle = false;
        Scenes.Register();
        // URLs are printed instead of opened, and exceptions the engine reports go to the same
        // buffer.
        Application.openURL = url => _out.AppendLine("Open URL: " + url);
        Engine.onException = e => _out.AppendLine("Error: " + Describe(e));
        // One frame runs after loading, so the scene's first frame has run when Start returns;
        // Frames adds two more if that frame loaded a scene.
        return Run(() =>
        {
            Engine.LoadScene(scene);
            _out.AppendLine(scene + " scene loaded. " + Help);
        }, true);
    }

    /// <summary>Executes one command line, runs at least one frame, and returns what it printed.</summary>
    public string Execute(string line)
    {
        // Splits on whitespace into at most two parts, the verb and the rest, e.g. "drag A B"
        // gives "drag" and "A B".
        string[] parts = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # return nothing and run no frame.
        if (parts.Length == 0 || parts[0].StartsWith("#")) return "";
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0].ToLowerInvariant())
        {
            case "show": return Run(Show, true);
            case "click": return Run(() => Click(arg), true);
            // touch and wait run their own frames, so Run adds none after them unless they fail.
            case "touch": return Run(() => Touch(arg), false);
            case "drag": return Run(() => Drag(arg), true);
            case "wait": return Run(() => Wait(arg), false);
            case "call": return Run(() => Call(arg), true);
            // Thrown inside Run so the message prints like any other HostError and a frame still
            // follows.
            default: return Run(() => throw new HostError("Unknown command " + parts[0] + ". " + Help), true);
        }
    }

    string Run(Action command, bool frameAfter)
    {
        _out.Clear();
        // HostError messages print as they are; any other exception gets "Error:" with its type,
        // and either way one frame runs afterwards.
        try { command(); }
        catch (HostError e) { _out.AppendLine(e.Message); frameAfter = true; }
        catch (Exception e) { _out.AppendLine("Error: " + Describe(e)); frameAfter = true; }
        if (frameAfter) Frames(1);
        if (Quit) _out.AppendLine("The game has quit.");
        return _out.ToString();
    }

    /// <summary>
    /// Runs frames; an exception in a frame is printed and the frames go on. When the last frame loads
    /// a scene, two more run, so that the new scene and what its Start made have started when the
    /// command ends.
    /// </summary>
    void Frames(int count)
    {
        // Stops early once the game has quit.
        for (int i = 0; i < count && !Quit; i++)
        {
            // The first scene object serves as the scene's identity: if it differs after the last
            // frame, a scene was loaded.
            GameObject first = Engine.SceneObjects().FirstOrDefault();
            try { Engine.Step(); }
            catch (Exception e) { _out.AppendLine("Error in frame: " + Describe(e)); }
            // Adding 2 extends the loop; e.g. a command whose one frame loads a scene runs frames
            // 0, 1 and 2, and if frame 2 loads yet another scene, two more follow.
            if (i == count - 1 && Engine.SceneObjects().FirstOrDefault() != first) count += 2;
        }
    }

    static string Describe(Exception e)
    {
        while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
        // Exceptions thrown by a method run through reflection arrive wrapped, so the inner one is
        // reported; only the first stack line is kept as the place.
        string at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
        return e.GetType().Name + ": " + e.Message + (at == null ? "" : " (" + at + ")");
    }

    /// <summary>
    /// Marks messages meant for the player, which Run prints without the "Error:" prefix.
    /// </summary>
    sealed class HostError : Exception
    {
        public HostError(string message) : base(message) { }
    }

    // ---- names ----

    static bool NameIs(GameObject g, string name) =>
        string.Equals(g.name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(g.name, name + "(Clone)", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Drops the 7-character "(Clone)" suffix that instantiated copies carry.
    /// </summary>
    static string ShortName(GameObject g) => g.name.EndsWith("(Clone)") ? g.name.Substring(0, g.name.Length - 7) : g.name;

    /// <summary>The object that NAME, a path (Panel/Child) or NAME#N (the N-th active match) names.</summary>
    public static GameObject Find(string spec)
    {
        // A trailing #N picks the N-th active match, e.g. "BattleNum#3" gives n = 3; a # at the
        // start or a non-number after it leaves the spec whole.
        int n = 1, hash = spec.LastIndexOf('#');
        if (hash > 0 && int.TryParse(spec.Substring(hash + 1), out int k)) (spec, n) = (spec.Substring(0, hash), k);
        string[] path = spec.Split('/', StringSplitOptions.RemoveEmptyEntries);
        if (path.Length == 0) throw new HostError("Name an object.");
        // All matches are counted first so that the error can tell a missing object from one that
        // is only inactive; active ones are numbered in SceneObjects order.
        List<GameObject> matches = Engine.SceneObjects().Where(g => OnPath(g, path)).ToList();
        List<GameObject> active = matches.Where(g => g.activeInHierarchy).ToList();
        // #0 or a number past the active count falls through to the errors below.
        if (n >= 1 && n <= active.Count) return active[n - 1];
        if (matches.Count == 0) throw new HostError("There is no " + spec + ".");
        throw new HostError(active.Count == 0 ? spec + " is not on screen." : "There are only " + active.Count + " " + spec + " on screen.");
    }

    static bool OnPath(GameObject g, string[] path)
    {
        Transform t = g.transform;
        // Walks upward: the last path element must name the object, each earlier one its direct
        // parent, and so on; the path need not start at a root, so "Info/Lore" matches wherever
        // Lore's parent is Info.
        for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
            if (t == null || !NameIs(t.gameObject, path[i])) return false;
        return true;
    }

    /// <summary>Display names of the active objects: the name, with #N when several active ones share it.</summary>
    static Dictionary<GameObject, string> DisplayNames(List<GameObject> active)
    {
        var names = new Dictionary<GameObject, string>();
        // Names are grouped case-insensitively without "(Clone)"; in a group of several, members
        // get #1, #2 and so on in active order, the index Find expects, while a lone object gets
        // no suffix.
        foreach (var group in active.GroupBy(g => ShortName(g).ToLowerInvariant()))
        {
            int k = 0;
            foreach (GameObject g in group)
                names[g] = ShortName(g) + (group.Count() > 1 ? "#" + ++k : "");
        }
        return names;
    }

    // ---- show ----

    void Show()
    {
        // Objects with an enabled button, slots and characters print one line each and stop there;
        // any other object may print an image, a sprite and a text line.
        List<GameObject> active = Engine.SceneObjects().Where(g => g.activeInHierarchy).ToList();
        Dictionary<GameObject, string> names = DisplayNames(active);
        // Texts already printed as button labels, whose own text lines are then skipped.
        var shown = new HashSet<Text>();
        // Header such as "== Game == (x3)" at timeScale 3, "(paused)" at 0 and nothing at 1.
        _out.AppendLine("== " + Application.loadedLevelName + " ==" + (Time.timeScale == 0 ? " (paused)" : Time.timeScale != 1 ? " (x" + Time.timeScale + ")" : ""));
        foreach (GameObject g in active)
        {
            string name = names[g];
            Button button = g.GetComponent<Button>();
            if (button != null && button.enabled)
            {
                // Only the button's direct active children with visible text count as its labels.
                List<Text> labels = Children(g).Select(c => c.GetComponent<Text>()).Where(Visible).ToList();
                shown.UnionWith(labels);
                _out.AppendLine("button " + name + (Pressable(button) ? " [can press]" : " [disabled]")
                    + string.Concat(labels.Select(t => " \"" + Clean(t.text) + "\"")) + Details(g));
                continue;
            }
            if (g.GetComponent<Slot>() != null)
            {
                _out.AppendLine("slot " + name + Details(g));
                continue;
            }
            Character character = g.GetComponent<Character>();
            if (character != null)
            {
                _out.AppendLine("character " + name + Details(g));
                continue;
            }
            Image image = g.GetComponent<Image>();
            // Images inside buttons, slots or texts are skipped because those lines already show
            // them; a sprite named like its object is not repeated, and a fill below 1 prints as a
            // percentage, e.g. 0.42 as 42%.
            if (image != null && image.enabled && image.sprite != null && image.color.a > 0 && !PartOfElement(g))
                _out.AppendLine("image " + name + (image.sprite.name != g.name ? ": " + image.sprite.name : "")
                    + (image.fillAmount < 1 ? " " + (int)(image.fillAmount * 100) + "%" : ""));
            SpriteRenderer sprite = g.GetComponent<SpriteRenderer>();
            // Sprites anywhere under a Character are left to the character line's details.
            if (sprite != null && sprite.enabled && sprite.sprite != null && g.GetComponentInParent<Character>() == null)
                _out.AppendLine("sprite " + name + ": " + sprite.sprite.name);
            Text text = g.GetComponent<Text>();
            // Each line break in a multi-line text is followed by a four-space indent.
            if (Visible(text) && !shown.Contains(text))
                _out.AppendLine("text " + name + ": " + Clean(text.text).Replace("\n", "\n    ") + Marks(g));
        }
    }

    /// <summary>Inside a button, slot or text, whose line already tells what its images show.</summary>
    static bool PartOfElement(GameObject g)
    {
        // Starts at the parent, so an element is never counted as inside itself.
        for (Transform t = g.transform.parent; t != null; t = t.parent)
            if (t.GetComponent<Button>() != null || t.GetComponent<Slot>() != null || t.GetComponent<Text>() != null)
                return true;
        return false;
    }

    static IEnumerable<GameObject> Children(GameObject g) =>
        Enumerable.Range(0, g.transform.childCount).Select(i => g.transform.GetChild(i).gameObject).Where(c => c.activeInHierarchy);

    static bool Visible(Text t) => t != null && t.enabled && t.color.a > 0 && !string.IsNullOrWhiteSpace(t.text) && t.gameObject.activeInHierarchy;

    /// <summary>The marks shown on an element: its child images that are on (a text's up and down arrows).</summary>
    static string Marks(GameObject g)
    {
        // Lists enabled child images by name, such as the Up and Down arrows that InfoPanel adds
        // under each stat text.
        string[] on = Children(g).Where(c => c.GetComponent<Image>() is Image i && i.enabled).Select(c => c.name).ToArray();
        return on.Length == 0 ? "" : " (" + string.Join(", ", on) + ")";
    }

    /// <summary>
    /// Removes &lt;color&gt; and &lt;/color&gt; rich-text tags and keeps what they enclose.
    /// </summary>
    static string Clean(string text) => Regex.Replace(text, "</?color[^>]*>", "").Trim();

    static bool Pressable(Button b) => b.interactable && b.enabled && Tappable(b.gameObject);

    /// <summary>An object whose images and texts are all switched off shows nothing to tap, as Unity's raycaster sees it.</summary>
    static bool Tappable(GameObject g)
    {
        Graphic[] graphics = g.GetComponents<Graphic>();
        // An object with no Graphic at all counts as tappable; otherwise one enabled Graphic is
        // enough.
        return graphics.Length == 0 || graphics.Any(x => x.enabled);
    }

    /// <summary>What an element shows besides its texts: its picture, a slot's item, a portrait's state, a character's health.</summary>
    static string Details(GameObject g)
    {
        var d = new List<string>();
        Slot slot = g.GetComponent<Slot>();
        Portrait portrait = g.GetComponent<Portrait>();
        Character character = g.GetComponent<Character>();
        Image image = g.GetComponent<Image>();
        // Slot, portrait and character are exclusive branches; only an object that is none of them
        // reports its image's sprite.
        if (slot != null)
            d.Add(slot.hasItem ? slot.item.itemName : "empty");
        else if (portrait != null)
        {
            // A portrait whose character image is off or has no sprite prints empty, as the team
            // portraits do at first.
            d.Add(portrait.characterImg.enabled && portrait.characterImg.sprite != null ? portrait.characterImg.sprite.name : "empty");
            // Health is shown only when the portrait has both a health bar and a linked character.
            if (portrait.healthImgTransform != null && portrait.characterObj != null)
            {
                CharacterStats stats = portrait.characterObj.GetComponent<CharacterStats>();
                d.Add(stats.health + "/" + stats.GetMaxHealth() + " HP");
            }
            if (portrait.targetPortraitImg != null && portrait.targetPortraitImg.enabled) d.Add("target " + portrait.targetPortraitImg.sprite?.name);
            // The action bar's fill prints as a percentage, e.g. 0.5 as "action 50%".
            if (portrait.timeBarImg != null && portrait.timeBarImg.fillAmount > 0) d.Add("action " + (int)(portrait.timeBarImg.fillAmount * 100) + "%");
        }
        else if (character != null)
        {
            CharacterStats stats = g.GetComponent<CharacterStats>();
            d.Add(stats.health + "/" + stats.GetMaxHealth() + " HP");
            Color c = g.GetComponent<SpriteRenderer>().color;
            // Invariant culture keeps a dot as decimal separator, with at most two decimals, e.g.
            // "colour (1, 0.5, 0.5)".
            d.Add(string.Format(CultureInfo.InvariantCulture, "colour ({0:0.##}, {1:0.##}, {2:0.##})", c.r, c.g, c.b));
            CharacterInAction action = g.GetComponent<CharacterInAction>();
            if (action.characterTarget != null) d.Add((action.isSupportAction ? "supports " : "attacks ") + ShortName(action.characterTarget));
            // Enabled sprite children of the character are listed once each; any whose name ends
            // in Selected, like the selection markers, prints as "selected".
            d.AddRange(g.GetComponentsInChildren<SpriteRenderer>().Where(r => r.gameObject != g && r.enabled)
                .Select(r => r.name.EndsWith("Selected") ? "selected" : r.name).Distinct());
        }
        else if (image != null && image.enabled && image.sprite != null && image.sprite.name != g.name)
            d.Add(image.sprite.name);
        foreach (GameObject child in Children(g))
        {
            Image mark = child.GetComponent<Image>();
            // A child named Selected with its image on, like an InventoryOption's, marks the
            // element selected; a States child lists its active children by name.
            if (child.name == "Selected" && mark != null && mark.enabled) d.Add("selected");
            if (child.name == "States")
                d.AddRange(Children(child).Select(s => s.name));
        }
        AlteredStates altered = g.GetComponent<AlteredStates>();
        // isDamned prints as "cursed".
        if (altered != null)
            foreach (var (on, what) in new[] { (altered.isStunned, "stunned"), (altered.isPoisoned, "poisoned"), (altered.isDamned, "cursed"), (altered.isInvincible, "invincible") })
                if (on) d.Add(what);
        return d.Count == 0 ? "" : " (" + string.Join(", ", d) + ")";
    }

    // ---- click, touch, drag, wait ----

    void Click(string spec)
    {
        GameObject g = Find(spec);
        Button button = g.GetComponent<Button>();
        EventTrigger trigger = g.GetComponent<EventTrigger>();
        // Anything with an enabled Button or an EventTrigger can be clicked; the checks run in
        // this order, so an element that shows nothing is reported as such before its interactable
        // flag is checked.
        if ((button == null || !button.enabled) && trigger == null) throw new HostError(spec + " is not something to press.");
        if (!Tappable(g)) throw new HostError("Refused: " + spec + " shows nothing to press.");
        if (button != null && button.enabled && !button.interactable) throw new HostError("Refused: " + spec + " can't be pressed now.");
        var data = new PointerEventData { pointerEnter = g };
        // Trigger entries fire down, up and click, in that order, before the button's onClick, as
        // one press.
        if (trigger != null)
            foreach (EventTriggerType type in new[] { EventTriggerType.PointerDown, EventTriggerType.PointerUp, EventTriggerType.PointerClick })
                trigger.Fire(type, data);
        if (button != null && button.enabled) button.onClick.Invoke();
    }

    /// <summary>
    /// Where the player's finger lands on a world object, on the main camera's screen: the upper part
    /// of its collider (a character's chest, above the projectiles that fly at its middle).
    /// </summary>
    static Vector3 ScreenPoint(GameObject g)
    {
        Camera camera = Camera.main ?? throw new HostError("There is no main camera.");
        Vector3 world = g.transform.position;
        BoxCollider2D box = g.GetComponent<BoxCollider2D>();
        // For a character box with offset (0, 3) and size (9, 6), the point is 3 + 6 / 3 = 5 units
        // above its position, one unit under the box top at 6.
        if (box != null) world += (Vector3)(box.offset + Vector2.up * (box.size.y / 3));
        return camera.WorldToScreenPoint(world);
    }

    static void SetFinger(Vector3 screen, TouchPhase phase)
    {
        // Sets both the mouse position and a single touch for finger 0, so code reading either
        // sees the same point.
        Input.mousePosition = screen;
        Input.SetTouches(new UnityEngine.Touch { fingerId = 0, position = screen, phase = phase });
    }

    void Touch(string spec)
    {
        GameObject g = Find(spec);
        // Only objects with a 2D collider can be touched; UI elements go through click.
        if (g.GetComponent<Collider2D>() == null) throw new HostError(spec + " is not in the world to touch; click it instead.");
        SetFinger(ScreenPoint(g), TouchPhase.Began);
        // One frame runs with the touch in its Began phase; the touches are cleared even if that
        // frame throws.
        try { Frames(1); }
        finally { Input.SetTouches(); }
    }

    void Drag(string arg)
    {
        string[] names = arg.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (names.Length != 2) throw new HostError("Usage: drag NAME TARGET");
        GameObject from = Find(names[0]), to = Find(names[1]);
        EventTrigger source = from.GetComponent<EventTrigger>();
        // The source must have a BeginDrag entry, as the battle screen's consumable slots do.
        if (source == null || !source.triggers.Any(e => e.eventID == EventTriggerType.BeginDrag))
            throw new HostError(names[0] + " can't be dragged.");
        EventTrigger target = to.GetComponent<EventTrigger>();
        // A target with a collider but no EventTrigger, such as a character, is a world target,
        // reached through a touch that ends over it.
        bool world = target == null && to.GetComponent<Collider2D>() != null;
        var data = new PointerEventData { pointerDrag = from };
        source.Fire(EventTriggerType.BeginDrag, data);
        source.Fire(EventTriggerType.Drag, data);
        // One frame runs between starting the drag and dropping it.
        Frames(1);
        data.pointerEnter = to;
        target?.Fire(EventTriggerType.PointerEnter, data);
        // For a world target the finger ends at its ScreenPoint before EndDrag fires, so the game
        // can read where the drop landed.
        if (world) SetFinger(ScreenPoint(to), TouchPhase.Ended);
        try
        {
            // Drop fires on the target before EndDrag on the source; touches are cleared
            // afterwards even if a handler throws.
            target?.Fire(EventTriggerType.Drop, data);
            source.Fire(EventTriggerType.EndDrag, data);
            target?.Fire(EventTriggerType.PointerExit, data);
        }
        finally { Input.SetTouches(); }
    }

    void Wait(string arg)
    {
        // Accepts more than 0 and at most 3600 seconds, read with a dot as decimal separator.
        if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || seconds <= 0 || seconds > 3600)
            throw new HostError("Usage: wait SECONDS (more than 0, at most 3600)");
        // Seconds become frames by dividing by Engine.frameTime and rounding, with at least one
        // frame; e.g. at a frame time of 0.05 seconds, "wait 1.5" runs 30 frames.
        Frames(Math.Max(1, (int)Math.Round(seconds / Engine.frameTime)));
    }

    // ---- call ----

    /// <summary>
    /// TYPE.METHOD [ARGS] calls a method of the scene's first active TYPE: a public one, or one that a
    /// [ContextMenu] names (METHOD may be that menu's label). An argument "@NAME" picks the object instead.
    /// </summary>
    void Call(string arg)
    {
        // The type name is everything before the first dot, so it can't itself contain a dot.
        int dot = arg.IndexOf('.');
        if (dot <= 0) throw new HostError("Usage: call TYPE.METHOD [ARGS]");
        string typeName = arg.Substring(0, dot);
        List<string> words = arg.Substring(dot + 1).Split((char[])null, StringSplitOptions.RemoveEmptyEntries).ToList();
        // The first word starting with @ names the object to call on and is removed; the remaining
        // words are the method name followed by its arguments.
        string on = words.FirstOrDefault(w => w.StartsWith("@"));
        if (on != null) words.Remove(on);
        if (words.Count == 0) throw new HostError("Usage: call TYPE.METHOD [ARGS]");

        // Searches every loaded assembly for a Component type of that name, ignoring case; the
        // first match wins.
        Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
            .FirstOrDefault(t => typeof(Component).IsAssignableFrom(t) && string.Equals(t.Name, typeName, StringComparison.OrdinalIgnoreCase))
            ?? throw new HostError("There is no component type " + typeName + ".");
        // With @NAME the component must be on that object; otherwise it is the first active object
        // in scene order that has one.
        Component target = (on != null ? new[] { Find(on.Substring(1)) } : Engine.SceneObjects().Where(g => g.activeInHierarchy))
            .Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null)
            ?? throw new HostError("There is no active " + type.Name + (on != null ? " on " + on.Substring(1) : " in the scene") + ".");

        // Non-public methods count only when a ContextMenu attribute marks them; static methods
        // are included.
        MethodInfo[] methods = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(m => m.IsPublic || m.IsDefined(typeof(ContextMenu))).ToArray();
        string label = string.Join(" ", words);
        List<string> args = words.Skip(1).ToList();
        // First match by name and argument count, e.g. "call X.Move 3 4" looks for a Move with two
        // parameters; failing that, all the words together are read as a ContextMenu label taking
        // no arguments.
        MethodInfo method = methods.FirstOrDefault(m => string.Equals(m.Name, words[0], StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == args.Count);
        if (method == null)
        {
            method = methods.FirstOrDefault(m => m.GetCustomAttributes<ContextMenu>().Any(c => string.Equals(c.menuItem, label, StringComparison.OrdinalIgnoreCase)));
            args.Clear();
        }
        if (method == null || method.GetParameters().Length != args.Count)
            throw new HostError(type.Name + " has no method " + words[0] + " taking " + args.Count + " argument(s).");
        // Each argument is converted to its parameter's type by Parse.
        object[] values = method.GetParameters().Select((p, i) => Parse(args[i], p.ParameterType)).ToArray();
        // Static methods are invoked without an instance, though a component of the type must
        // still have been found above.
        object result = method.Invoke(method.IsStatic ? null : target, values);
        // Non-void results print as "Type.Method = value", with "null" for a null result.
        if (method.ReturnType != typeof(void)) _out.AppendLine(type.Name + "." + method.Name + " = " + (result ?? "null"));
    }

    static IEnumerable<Type> Types(Assembly a)
    {
        // An assembly that fails to load some of its types still contributes the types that did
        // load.
        try { return a.GetTypes(); }
        catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
    }

    static object Parse(string s, Type t)
    {
        // Enum names match ignoring case; GameObject and Component parameters take a Find spec, so
        // paths and #N work; anything else goes through Convert with invariant culture, so "1.5"
        // is read with a dot.
        if (t == typeof(string)) return s;
        if (t.IsEnum) return Enum.Parse(t, s, true);
        if (t == typeof(GameObject)) return Find(s);
        if (typeof(Component).IsAssignableFrom(t))
            return Find(s).GetComponent(t) ?? throw new HostError(s + " has no " + t.Name + ".");
        try { return Convert.ChangeType(s, t, CultureInfo.InvariantCulture); }
        catch (Exception) { throw new HostError("\"" + s + "\" is not a " + t.Name + "."); }
    }
}
