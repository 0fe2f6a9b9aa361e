// Stands in for Unity's UnityEngine: only the members that the scripts call, run by Player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Unlike Unity, the copy's components are new instances with new empty inspector fields,
        /// not clones of the original's values, and parent is ignored.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject();
            copy.instantiated = true;
            List<MonoBehaviour> made = new List<MonoBehaviour>();
            for (int i = 0; i < original.components.Count; i++)
            {
                made.Add(Player.Make(copy, original.components[i].GetType()));
            }
            Player.Wake(made);
            return copy;
        }

        /// <summary>
        /// Takes only a GameObject; Unity also accepts a component and keeps its GameObject, where
        /// this cast throws.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }
    }

    public class GameObject : Object
    {
        public Transform transform = new Transform();
        public bool activeSelf = true;
        internal bool kept;
        internal bool instantiated;
        internal List<MonoBehaviour> components = new List<MonoBehaviour>();

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>() where T : class
        {
            for (int i = 0; i < components.Count; i++)
            {
                T component = components[i] as T;
                if (component != null)
                {
                    return component;
                }
            }
            return null;
        }
    }

    public class Transform
    {
        /// <summary>
        /// Empty here; Unity's SetParent moves the transform under parent.
        /// </summary>
        public void SetParent(Transform parent)
        {
        }
    }

    public class MonoBehaviour : Object
    {
        public GameObject gameObject;
        internal bool destroyed;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine();
            coroutine.routine = routine;
            coroutine.owner = this;
            Player.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            for (int i = 0; i < Player.coroutines.Count; i++)
            {
                if (Player.coroutines[i].routine == routine)
                {
                    Player.coroutines[i].done = true;
                }
            }
        }
    }

    public abstract class YieldInstruction
    {
        internal abstract bool Done();
    }

    public class WaitForSeconds : YieldInstruction
    {
        float end;

        public WaitForSeconds(float seconds)
        {
            end = Player.time + seconds;
        }

        internal override bool Done()
        {
            return Player.time >= end;
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        YieldInstruction wait;

        internal override bool Done()
        {
            return done;
        }

        internal void Step()
        {
            if (done || owner.destroyed || wait != null && !wait.Done())
            {
                return;
            }
            try
            {
                if (routine.MoveNext())
                {
                    // A yielded value that is not a YieldInstruction makes this cast throw and
                    // ends the coroutine, where Unity waits one frame.
                    wait = (YieldInstruction)routine.Current;
                    return;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            done = true;
        }
    }

    public static class PlayerPrefs
    {
        const string file = "playerprefs.json";

        static Dictionary<string, string> Read()
        {
            if (!File.Exists(file))
            {
                return new Dictionary<string, string>();
            }
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
        }

        public static void SetString(string key, string value)
        {
            Dictionary<string, string> prefs = Read();
            prefs[key] = value;
            // Writes the file on every set, where Unity keeps changes in memory until Save or
            // quit.
            File.WriteAllText(file, JsonSerializer.Serialize(prefs));
        }

        public static string GetString(string key)
        {
            string value;
            return Read().TryGetValue(key, out value) ? value : "";
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static int GetInt(string key)
        {
            int value;
            int.TryParse(GetString(key), out value);
            return value;
        }

        public static bool HasKey(string key)
        {
            return Read().ContainsKey(key);
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            JsonSerializerOptions options = new JsonSerializerOptions();
            options.IncludeFields = true;
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }
}
