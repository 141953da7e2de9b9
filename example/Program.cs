// The start: builds the scene, then reads the player's input, one command a line, and after each
// prints the engine stand-in's text rendering of the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UI.Arrow;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Turns each text command into the calls the engine's input would make on an arrow, a button, a
/// field, a toggle or a scroll.
/// </summary>
public static class Player
{
    /// <summary>
    /// Each swipe is three pointer positions. Circle swipes bow 100 to the right at the middle
    /// point, so the drag spans 100 across and 200 vertically while ending straight above or below
    /// its start.
    /// </summary>
    static readonly Dictionary<string, Vector2[]> swipes = new Dictionary<string, Vector2[]>
    {
        ["up"] = new[] { new Vector2(0, 0), new Vector2(0, 100), new Vector2(0, 200) },
        ["down"] = new[] { new Vector2(0, 0), new Vector2(0, -100), new Vector2(0, -200) },
        ["left"] = new[] { new Vector2(0, 0), new Vector2(-100, 0), new Vector2(-200, 0) },
        ["right"] = new[] { new Vector2(0, 0), new Vector2(100, 0), new Vector2(200, 0) },
        ["circle-up"] = new[] { new Vector2(0, 0), new Vector2(100, 100), new Vector2(0, 200) },
        ["circle-down"] = new[] { new Vector2(0, 0), new Vector2(100, -100), new Vector2(0, -200) },
    };

    /// <summary>The active object of that name; NAME#K is the K-th of them, from 0.</summary>
    public static GameObject Find(string name)
    {
        var parts = name.Split('#');
        // Matches the text before '#' against active objects in Engine.Objects order. For example,
        // "Avatar#2" gives the third match, and an index past the last match gives null.
        return Engine.Objects.Where(g => g.activeInHierarchy && g.name == parts[0]).ElementAtOrDefault(parts.Length > 1 ? int.Parse(parts[1]) : 0);
    }

    /// <summary>The arrows on screen.</summary>
    public static Arrow[] Arrows() =>
        Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Arrow>()).Where(a => a != null).ToArray();

    /// <summary>The arrow nearest the centre line.</summary>
    public static Arrow NearestArrow() => Arrows().OrderBy(a => Math.Abs(a.transform.position.y)).FirstOrDefault();

    public static void Do(string line)
    {
        // The line is split in two at most: "click Settings Open Foo" gives the command "click"
        // and the rest "Settings Open Foo", which the command splits again.
        var words = line.Trim().Split(' ', 2);
        var rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait":
                Engine.Step(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "swipe":
                // Swipes and taps go to the arrow whose y is closest to 0. With no arrow on screen
                // this throws, and Main prints the message.
                Swipe(NearestArrow().gameObject, swipes[rest]);
                break;
            case "tap":
                NearestArrow().OnTouchDown();
                break;
            case "click":
                var args = rest.Split(' ', 3);
                Click(Find(args[0]), args[1], args.Length > 2 ? args[2] : null);
                break;
            case "set":
                var target = rest.Split(' ', 2);
                SetValue(Find(target[0]), target.Length > 1 ? target[1] : "");
                break;
            default:
                throw new ArgumentException("unknown command: " + words[0]);
        }
        Engine.Step(0);
    }

    static void Swipe(GameObject arrow, Vector2[] points)
    {
        // The last point reaches both OnDrag and OnEndDrag, and handlers on the arrow's children
        // get the events too.
        var data = new PointerEventData { position = points[0] };
        foreach (var h in arrow.GetComponentsInChildren<IBeginDragHandler>()) h.OnBeginDrag(data);
        foreach (var p in points.Skip(1))
            foreach (var h in arrow.GetComponentsInChildren<IDragHandler>()) h.OnDrag(new PointerEventData { position = p });
        foreach (var h in arrow.GetComponentsInChildren<IEndDragHandler>()) h.OnEndDrag(new PointerEventData { position = points[points.Length - 1] });
    }

    /// <summary>What a button wired to the method does: calls it on a component of the object.</summary>
    static void Click(GameObject target, string method, string arg)
    {
        // Only components on the object itself count. The first with a public method of that name
        // is called, and if none has one this throws.
        var (component, m) = target.GetComponentsInChildren<Component>().Where(c => c.gameObject == target)
            .Select(c => (c, c.GetType().GetMethod(method))).First(x => x.Item2 != null);
        var parameters = m.GetParameters();
        var argObject = arg == null ? null : Find(arg);
        // When ARG names an active object, a GameObject parameter gets the object and a Transform
        // parameter gets its transform. Otherwise the text is converted, for example "3" to an
        // int.
        object value = parameters.Length == 0 ? null
            : argObject != null && parameters[0].ParameterType == typeof(GameObject) ? argObject
            : argObject != null && typeof(Transform).IsAssignableFrom(parameters[0].ParameterType) ? argObject.transform
            : Convert.ChangeType(arg, parameters[0].ParameterType, CultureInfo.InvariantCulture);
        // Exceptions from inside the called method are only logged, as for a button, while lookup
        // and conversion errors reach Main.
        try { m.Invoke(component, parameters.Length == 0 ? null : new[] { value }); }
        catch (TargetInvocationException e) { UnityEngine.Debug.LogException(e.InnerException); }
    }

    /// <summary>The player edits an input field, turns a toggle on or off, or drags a scroll.</summary>
    static void SetValue(GameObject target, string value)
    {
        // A toggle goes on only for the text "on", and the scroll value is parsed with the
        // invariant culture.
        var input = target.GetComponent<InputField>();
        if (input != null) input.text = value;
        var toggle = target.GetComponent<Toggle>();
        if (toggle != null) toggle.isOn = value == "on";
        var scroll = target.GetComponent<ScrollRect>();
        if (scroll != null) scroll.horizontalNormalizedPosition = float.Parse(value, CultureInfo.InvariantCulture);
    }
}

static class Program
{
    static void Main(string[] args)
    {
        // The optional first argument is the level number, 1 by default, which GameController's
        // Start uses to seed LevelGenerator.
        Scene.Build(args.Length > 0 ? int.Parse(args[0]) : 1);
        Engine.Step(Engine.FrameTime);
        Console.WriteLine(Engine.Render());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim() == "") continue;
            Console.WriteLine("> " + line);
            // A failing command prints "?" and its message; the screen is still printed and
            // reading goes on.
            try { Player.Do(line); }
            catch (Exception e) { Console.WriteLine("? " + e.Message); }
            Console.WriteLine(Engine.Render());
        }
    }
}
