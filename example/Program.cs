/*
 * Builds the scene, runs one frame, then reads standard input line by line until input ends or a
 * scene load is requested. Each non-empty line is echoed and becomes either "wait" (frames for
 * that many seconds) or a reflective call or field write on a script or object. Any exception is
 * printed and the loop goes on. After every step, Run prints only the objects whose State text
 * differs from what Screen last recorded for them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's part: loads the scene, runs the frames and turns each line of standard input into
// a player's click, "<target> <method> [argument]", or "wait <seconds>".
public static class Program
{
    /// <summary>
    /// The last printed State of each object. An object is printed when it is first seen or when
    /// its text changes.
    /// </summary>
    static Dictionary<GameObject, string> Screen = new Dictionary<GameObject, string>();

    public static void Main()
    {
        Scene.Build();
        // The loop in Run starts at t = 0, which is below 0.02, so this runs exactly one frame.
        // Start then runs on every script, and the first state of all objects is printed.
        Run(Engine.Step);
        string Line;
        // LoadedScene is set only by SceneManager.LoadScene, so a command that loads a scene ends
        // the session.
        while (SceneManager.LoadedScene == null && (Line = Console.ReadLine()) != null)
        {
            // The split takes at most three words, so the argument keeps any inner spaces:
            // "GameManagers OnSelectHouse 1" gives the target, the method and "1".
            string[] Words = Line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (Words.Length == 0) continue;
            Console.WriteLine("> " + Line);
            try
            {
                // A lone word, or "wait" without a number, fails on Words[1]; the catch below
                // reports it.
                if (Words[0] == "wait") Run(float.Parse(Words[1], CultureInfo.InvariantCulture));
                else Click(Words[0], Words[1], Words.Length > 2 ? Words[2] : null);
            }
            catch (Exception e)
            {
                // A method called through MethodInfo.Invoke throws a TargetInvocationException, so
                // the inner exception's message is the useful one.
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
            // A click takes a moment: a few frames run before the next one.
            Run(0.1f);
        }
    }

    // Runs frames for that many seconds, then prints each object that changed on screen.
    static void Run(float seconds)
    {
        // At 0.02 s per frame, 0.1 s gives about five frames; float sums can add one more.
        for (float t = 0; t < seconds; t += Engine.Step) Engine.Frame();
        foreach (GameObject g in Engine.Objects.ToList())
        {
            string Now = State(g);
            // Objects that are destroyed keep their old entry in Screen but are no longer listed,
            // so nothing is printed for them.
            if (!Screen.TryGetValue(g, out string Was) || Was != Now) Console.WriteLine("  " + g.name + ": " + Now);
            Screen[g] = Now;
        }
    }

    static string State(GameObject g)
    {
        string s = (g.activeSelf ? "on" : "off") + " at " + g.transform.position;
        if (g.transform.eulerAngles.y != 0) s += " turned " + g.transform.eulerAngles.y;
        foreach (Component c in g.GetComponents())
        {
            if (c is Text Text) s += " text \"" + Text.text + "\"";
            // Only the first material is shown; a null sprite prints as an empty name.
            if (c is Image Image) s += " image " + (Image.enabled ? "on " : "off ") + Image.sprite?.name + " " + Image.color + " ui " + Image.rectTransform.anchoredPosition;
            if (c is Renderer Renderer) s += " mesh " + (Renderer.enabled ? "on " : "off ") + Renderer.materials[0].shader?.name + " " + Renderer.materials[0].color;
        }
        return s;
    }

    // The target is a script's class name or an object's name; the method or field is found on it.
    static void Click(string target, string member, string argument)
    {
        // A script class name wins over an object name. The first component of that type, in
        // object order, is used.
        object Script = Engine.Objects.SelectMany(g => g.GetComponents()).FirstOrDefault(c => c.GetType().Name == target);
        GameObject Target = Engine.Objects.FirstOrDefault(g => g.name == target);
        // For an object name, the GameObject itself is tried first, then its components in the
        // order they were added. The first one that has the member is used.
        IEnumerable<object> Candidates = Script != null ? new[] { Script } : Target?.GetComponents().Prepend<object>(Target)
            ?? throw new Exception("no target " + target);
        foreach (object o in Candidates)
        {
            MethodInfo Method = o.GetType().GetMethod(member);
            FieldInfo Field = o.GetType().GetField(member);
            if (Method != null)
            {
                // Every parameter gets the same argument, converted to its type; a method with no
                // parameters ignores it.
                Method.Invoke(o, Method.GetParameters().Select(p => Convert(argument, p.ParameterType)).ToArray());
                return;
            }
            if (Field != null)
            {
                Field.SetValue(o, Convert(argument, Field.FieldType));
                return;
            }
        }
        throw new Exception("no method " + member + " on " + target);
    }

    /// <summary>
    /// "1" becomes an int and "true" a bool, using invariant culture. A missing argument for a
    /// value-type parameter makes ChangeType throw, and the main loop prints that error.
    /// </summary>
    static object Convert(string argument, Type type) =>
        type == typeof(GameObject) ? Engine.Objects.FirstOrDefault(g => g.name == argument) ?? throw new Exception("no object " + argument)
        : type == typeof(string) ? argument
        : System.Convert.ChangeType(argument, type, CultureInfo.InvariantCulture);
}
