// The host's console: each typed line is a wait, a call of a script's method, a field set, a key
// press, or a look at what the screen and the objects hold.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Turns one typed line into a reflective action on the game's scripts; each failure of the caught
/// kinds, whether a missing word, a bad number, an unknown name or no active instance, prints a
/// line starting with "?" and the host goes on to the next line.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Lets methods and fields be found whatever their access and whether they are static or not.
    /// </summary>
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    /// <summary>
    /// Numbers are read and written with a dot whatever the machine's locale, so "wait 0.5" means
    /// half a second everywhere.
    /// </summary>
    static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    public static void Run(string line)
    {
        // At most three pieces, so the third keeps its inner spaces: "set A.b x y" gives "set",
        // "A.b" and "x y", and the whole "x y" becomes the value.
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // A blank or all-space line does nothing.
        if (words.Length == 0) return;
        try
        {
            switch (words[0])
            {
                // Runs round(seconds × frame rate) frames, so "wait 0.5" at the default 60 runs 30
                // frames.
                case "wait": Engine.Run(float.Parse(words[1], Invariant)); break;
                // The press is recorded and then exactly one frame runs, so the scripts see the
                // key in that frame's Update before Engine.Frame clears it at the frame's end.
                case "key": Engine.PressKey(Enum.Parse<KeyCode>(words[1])); Engine.Frame(); break;
                case "show": Show(); break;
                // The remaining words are joined again with one space, so a name given after
                // "inspect" can contain a space.
                case "inspect": Inspect(string.Join(" ", words.Skip(1))); break;
                case "set": Set(words[1], words[2]); break;
                // Any other first word is read as Type.Method: with nothing after it, a method
                // with no parameters is called; otherwise the rest of the line is one argument.
                default: Call(words[0], words.Length > 1 ? string.Join(" ", words.Skip(1)) : null); break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is InvalidOperationException)
        {
            Console.WriteLine($"? {line}: {e.Message}");
        }
    }

    /// <summary>Calls Type.Method on the newest active instance, as a button or an animation event would.</summary>
    static void Call(string target, string arg)
    {
        (Type type, string name) = Member(target);
        // Only the number of parameters is matched, so among overloads with the same count the
        // first one found is called.
        MethodInfo method = type.GetMethods(All).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == (arg == null ? 0 : 1))
            ?? throw new ArgumentException($"no method {name} on {type.Name} taking {(arg == null ? "nothing" : "one value")}");
        // Static methods get no instance; instance methods run on the newest active object that
        // has the script.
        object instance = method.IsStatic ? null : Newest(type);
        // The single argument is converted to the parameter's own type, as "set" does for fields.
        object[] args = arg == null ? null : new[] { Convert(arg, method.GetParameters()[0].ParameterType) };
        object result;
        try { result = method.Invoke(instance, args); }
        catch (TargetInvocationException e) { Console.WriteLine($"[error] {target}: {e.InnerException?.Message}"); return; }
        // Only a method that returns something prints, through Format; a void call is silent
        // unless it prints itself.
        if (method.ReturnType != typeof(void)) Console.WriteLine(Format(result));
    }

    static void Set(string target, string value)
    {
        (Type type, string name) = Member(target);
        // Only fields are found, not properties.
        FieldInfo field = type.GetField(name, All) ?? throw new ArgumentException($"no field {name} on {type.Name}");
        field.SetValue(field.IsStatic ? null : Newest(type), Convert(value, field.FieldType));
    }

    static (Type, string) Member(string target)
    {
        // The last dot splits, so "A.B.Go" looks for the type "A.B" and the member "Go"; a word
        // with no dot is no command.
        int dot = target.LastIndexOf('.');
        if (dot < 0) throw new ArgumentException("unknown command");
        string typeName = target[..dot];
        // Only the assembly that holds GameplayManager is searched, by short or full type name.
        Type type = typeof(GameplayManager).Assembly.GetTypes().FirstOrDefault(t => t.Name == typeName || t.FullName == typeName)
            ?? throw new ArgumentException($"no script {typeName}");
        return (type, target[(dot + 1)..]);
    }

    static Component Newest(Type type)
    {
        // Walks Engine.objects from the end, so the object latest in the list wins and inactive
        // ones are skipped.
        for (int i = Engine.objects.Count - 1; i >= 0; i--)
            if (Engine.objects[i].activeInHierarchy && Engine.objects[i].GetComponent(type) is Component c) return c;
        throw new InvalidOperationException($"no active {type.Name}");
    }

    /// <summary>
    /// A bool is true only for "1" or "true" in any case; any other text gives false rather than an
    /// error.
    /// </summary>
    static object Convert(string value, Type type) =>
        type == typeof(bool) ? value == "1" || value.ToLowerInvariant() == "true" : System.Convert.ChangeType(value, type, Invariant);

    static void Show()
    {
        Console.WriteLine($"scene {SceneManager.GetActiveScene().name}");
        foreach (GameObject go in Engine.objects)
            if (go.activeInHierarchy && go.GetComponent<Text>() is Text t)
                Console.WriteLine($"  {go.name}: {t.text}" + (t.color.a < 1 ? $" [alpha {t.color.a.ToString("F2", Invariant)}]" : ""));
    }

    static void Inspect(string name)
    {
        // The skybox is reported only when no object has the same name; an object of that name
        // always wins.
        if (RenderSettings.skybox?.name == name && !Engine.objects.Any(o => o.name == name))
        {
            Console.WriteLine("skybox " + Format(RenderSettings.skybox));
            return;
        }
        // With several objects of one name, the last in the list is shown.
        GameObject go = Engine.objects.LastOrDefault(o => o.name == name) ?? throw new ArgumentException($"no object {name}");
        Transform t = go.transform;
        Console.WriteLine($"{go.name}: active {go.activeInHierarchy} (self {go.activeSelf}), position {t.position}, " +
            $"euler z {t.eulerAngles.z.ToString("F2", Invariant)}, scale {t.localScale}");
        foreach (Component c in go.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            // Lists what the inspector would show: public instance fields and non-public ones
            // marked SerializeField, but no static fields.
            var fields = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField)))
                .Select(f => $"{f.Name}={Format(f.GetValue(c))}");
            // isPlaying is a property, not a field, so it is added by hand.
            if (c is AudioSource a) fields = fields.Append($"isPlaying={a.isPlaying}");
            string state = c is Behaviour b && !b.enabled ? " (disabled)" : "";
            Console.WriteLine($"  {c.GetType().Name}{state}: {string.Join(", ", fields)}");
        }
    }

    /// <summary>
    /// The order of cases matters: a string is also IEnumerable and would print as a list of chars,
    /// and a Material would print only its name if the general Object case came first; a float like
    /// 0.333 prints as "0.33" and 2.0 as "2".
    /// </summary>
    static string Format(object value) => value switch
    {
        null => "null",
        string s => "\"" + s + "\"",
        float f => f.ToString("0.##", Invariant),
        Color c => "alpha " + c.a.ToString("0.##", Invariant),
        Material m => m.name + "{" + string.Join(", ", m.floats.Select(kv => kv.Key + "=" + kv.Value.ToString("0.##", Invariant))) + "}",
        UnityEngine.Object o => o.name,
        IDictionary d => "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => k + "=" + Format(d[k]))) + "}",
        IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]",
        _ => System.Convert.ToString(value, Invariant),
    };
}
