// Stands in for the Unity player: the build settings' scenes, frames on a clock of its own,
// and typed commands for the screen's input fields and buttons.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;

public class Player
{
    public static string[] sceneNames = { "Loading", "LogIn", "adminPanel", "poslodavacPanel", "radnikPanel" };
    static Type[][] sceneScripts =
    {
        new Type[] { typeof(globalScript), typeof(LoadingScript) },
        new Type[] { typeof(LogInScript) },
        new Type[] { typeof(AdminPanelScript), typeof(LogOut) },
        new Type[] { typeof(LogOut) },
        new Type[] { typeof(LogOut) }
    };
    const BindingFlags declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    public static float time;
    public static int activeScene;
    public static int sceneToLoad;
    public static List<MonoBehaviour> scripts;
    public static List<MonoBehaviour> starting;
    public static List<Coroutine> coroutines;
    public static List<Task> requests;

    public static void Main(string[] args)
    {
        time = 0;
        sceneToLoad = 0;
        scripts = new List<MonoBehaviour>();
        starting = new List<MonoBehaviour>();
        coroutines = new List<Coroutine>();
        requests = new List<Task>();
        RunFrames();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Command(line))
            {
                RunFrames();
            }
            else
            {
                Console.WriteLine("Mistyped command: " + line);
            }
        }
    }

    static void RunFrames()
    {
        // Unlike Unity, time advances a fixed 0.1 per frame instead of following the real clock,
        // frames stop once 3 of those seconds pass with no request pending, and pending web
        // requests are waited on before the next frame.
        float busy = time;
        while (time - busy < 3)
        {
            if (requests.Count > 0)
            {
                Task.WaitAll(requests.ToArray());
                requests.Clear();
                busy = time;
            }
            time += 0.1f;
            List<MonoBehaviour> waking = starting;
            starting = new List<MonoBehaviour>();
            for (int i = 0; i < waking.Count; i++)
            {
                if (!waking[i].destroyed)
                {
                    Call(waking[i], "Start");
                }
            }
            Coroutine[] running = coroutines.ToArray();
            for (int i = 0; i < running.Length; i++)
            {
                running[i].Step();
            }
            List<Coroutine> left = new List<Coroutine>();
            for (int i = 0; i < coroutines.Count; i++)
            {
                if (!coroutines[i].done && !coroutines[i].owner.destroyed)
                {
                    left.Add(coroutines[i]);
                }
            }
            coroutines = left;
            if (sceneToLoad >= 0)
            {
                LoadScene();
            }
        }
        Print();
    }

    static void LoadScene()
    {
        activeScene = sceneToLoad;
        sceneToLoad = -1;
        List<MonoBehaviour> kept = new List<MonoBehaviour>();
        for (int i = 0; i < scripts.Count; i++)
        {
            if (scripts[i].gameObject.kept)
            {
                kept.Add(scripts[i]);
            }
            else
            {
                scripts[i].destroyed = true;
            }
        }
        scripts = kept;
        List<MonoBehaviour> made = new List<MonoBehaviour>();
        for (int i = 0; i < sceneScripts[activeScene].Length; i++)
        {
            made.Add(Make(new GameObject(), sceneScripts[activeScene][i]));
        }
        if (sceneNames[activeScene] == "adminPanel")
        {
            Make(((AdminPanelScript)made[0]).radnikItemPrefab, typeof(ZaposleniScipt));
        }
        Wake(made);
    }

    public static MonoBehaviour Make(GameObject gameObject, Type type)
    {
        MonoBehaviour script = (MonoBehaviour)Activator.CreateInstance(type);
        script.gameObject = gameObject;
        gameObject.components.Add(script);
        List<FieldInfo> inspector = InspectorFields(type);
        for (int i = 0; i < inspector.Count; i++)
        {
            // Unlike Unity, where inspector fields hold references set in the scene, each shown UI
            // field gets a new empty object here, and GameObject fields start inactive.
            object value = Activator.CreateInstance(inspector[i].FieldType);
            if (inspector[i].FieldType == typeof(GameObject))
            {
                ((GameObject)value).SetActive(false);
            }
            inspector[i].SetValue(script, value);
        }
        return script;
    }

    public static void Wake(List<MonoBehaviour> made)
    {
        scripts.AddRange(made);
        starting.AddRange(made);
        for (int i = 0; i < made.Count; i++)
        {
            Call(made[i], "Awake");
        }
    }

    static void Call(MonoBehaviour script, string name)
    {
        // Only methods declared on the script's own class are found, so an Awake or Start
        // inherited from a base class is never called, unlike Unity.
        MethodInfo method = script.GetType().GetMethod(name, declared);
        if (method == null)
        {
            return;
        }
        try
        {
            IEnumerator routine = method.Invoke(script, null) as IEnumerator;
            if (routine != null)
            {
                script.StartCoroutine(routine);
            }
        }
        catch (TargetInvocationException e)
        {
            Console.WriteLine(e.InnerException);
        }
    }

    static List<FieldInfo> InspectorFields(Type type)
    {
        List<FieldInfo> inspector = new List<FieldInfo>();
        FieldInfo[] all = type.GetFields(declared);
        for (int i = 0; i < all.Length; i++)
        {
            Type fieldType = all[i].FieldType;
            bool shown = all[i].IsPublic || all[i].IsDefined(typeof(SerializeField));
            bool ui = fieldType == typeof(GameObject) || fieldType == typeof(TMP_InputField) || fieldType == typeof(TextMeshProUGUI);
            if (shown && ui && !all[i].IsDefined(typeof(HideInInspector)))
            {
                inspector.Add(all[i]);
            }
        }
        return inspector;
    }

    static string Label(int index)
    {
        string label = scripts[index].GetType().Name;
        if (!scripts[index].gameObject.instantiated)
        {
            return label;
        }
        int number = 1;
        for (int i = 0; i < index; i++)
        {
            if (scripts[i].GetType() == scripts[index].GetType())
            {
                number++;
            }
        }
        return label + "#" + number;
    }

    static void Print()
    {
        Console.WriteLine("scene: " + sceneNames[activeScene]);
        for (int i = 0; i < scripts.Count; i++)
        {
            Console.WriteLine(Label(i));
            List<FieldInfo> inspector = InspectorFields(scripts[i].GetType());
            for (int j = 0; j < inspector.Count; j++)
            {
                object value = inspector[j].GetValue(scripts[i]);
                string shown;
                if (inspector[j].FieldType == typeof(GameObject))
                {
                    shown = ((GameObject)value).activeSelf ? "on" : "off";
                }
                else if (inspector[j].FieldType == typeof(TMP_InputField))
                {
                    shown = ((TMP_InputField)value).text;
                }
                else
                {
                    shown = ((TextMeshProUGUI)value).text;
                }
                Console.WriteLine("  " + inspector[j].Name + ": " + shown);
            }
        }
    }

    static bool Command(string line)
    {
        string[] words = line.Split(' ', 3);
        if (words.Length < 2)
        {
            return false;
        }
        string[] path = words[1].Split('.');
        MonoBehaviour script = null;
        for (int i = 0; i < scripts.Count; i++)
        {
            if (Label(i) == path[0])
            {
                script = scripts[i];
            }
        }
        if (script == null || path.Length < 2)
        {
            return false;
        }
        if (words[0] == "type" && path.Length == 2)
        {
            FieldInfo field = script.GetType().GetField(path[1], declared);
            TMP_InputField input = field == null ? null : field.GetValue(script) as TMP_InputField;
            if (input == null)
            {
                return false;
            }
            input.text = words.Length > 2 ? words[2] : "";
            return true;
        }
        if (words[0] != "click")
        {
            return false;
        }
        object[] arguments = new object[words.Length - 2];
        object target = script;
        MethodInfo method;
        try
        {
            for (int i = 1; i < path.Length - 1; i++)
            {
                target = target.GetType().GetField(path[i], declared).GetValue(target);
            }
            method = target.GetType().GetMethod(path[path.Length - 1]);
            if (method == null || method.GetParameters().Length != arguments.Length)
            {
                return false;
            }
            if (arguments.Length == 1)
            {
                arguments[0] = Convert.ChangeType(words[2], method.GetParameters()[0].ParameterType);
            }
        }
        catch (Exception)
        {
            return false;
        }
        try
        {
            method.Invoke(target, arguments);
        }
        catch (TargetInvocationException e)
        {
            Console.WriteLine(e.InnerException);
        }
        return true;
    }
}
