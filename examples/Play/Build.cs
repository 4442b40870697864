// Helpers the scene and prefab builders share: objects, solid walls, children along a path, UI pieces, and
// Fill, which gives every inspector field a builder left empty a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    public static class Build
    {
        public static GameObject Obj(string name, Transform parent = null, Vector3 position = default(Vector3))
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            return go;
        }

        public static T Obj<T>(string name, Transform parent = null, Vector3 position = default(Vector3)) where T : Component
        {
            return Obj(name, parent, position).AddComponent<T>();
        }

        /// <summary>The descendant at path, creating the missing links ("a/b/c").</summary>
        public static GameObject Path(GameObject root, string path)
        {
            Transform t = root.transform;
            foreach (string part in path.Split('/'))
                t = t.Find(part) ?? Obj(part, t).transform;
            return t.gameObject;
        }

        /// <summary>Solid box colliders on the object, each at its centre with its size (walls, fences, a track's sides).</summary>
        public static void Walls(GameObject go, params (Vector3 centre, Vector3 size)[] walls)
        {
            foreach (var (centre, size) in walls)
            {
                BoxCollider box = go.AddComponent<BoxCollider>();
                box.center = centre;
                box.size = size;
            }
        }

        public static AudioSource Sound(string name, Transform parent) { return Obj<AudioSource>(name, parent); }

        public static Text Label(string name, string text, Transform parent, bool enabled = true)
        {
            Text t = Obj<Text>(name, parent);
            t.text = text;
            t.enabled = enabled;
            return t;
        }

        public static Canvas Canvas(string name, Transform parent)
        {
            Canvas c = Obj<Canvas>(name, parent);
            languageController language = c.gameObject.AddComponent<languageController>();
            language.english = new List<Text>();
            language.spanish = new List<Text>();
            return c;
        }

        public static Material Material(string name) { return new Material(Shader.Find("Standard")) { name = name }; }

        /// <summary>
        /// Gives each empty inspector field of the script (public or [SerializeField]) a blank
        /// placeholder under parent, named after the field; texts start with the given values.
        /// Fields the script fills itself at run time are named in keepEmpty.
        /// </summary>
        public static void Fill(MonoBehaviour script, Transform parent, IDictionary<string, string> texts = null, params string[] keepEmpty)
        {
            foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || keepEmpty.Contains(f.Name)) continue;
                object value = f.GetValue(script);
                if (value is UnityEngine.Object o ? o != null : value != null) continue;
                object made = Placeholder(f.FieldType, f.Name, parent, texts);
                if (made != null) f.SetValue(script, made);
            }
        }

        /// <summary>
        /// Puts the listed fields' objects under each canvas field, gives the canvas's language
        /// controller the English and Spanish text pairs it holds, and hides the Spanish texts.
        /// </summary>
        public static void Group(MonoBehaviour script, IDictionary<string, string> layout)
        {
            Type type = script.GetType();
            foreach (var entry in layout)
            {
                var canvas = (Canvas)type.GetField(entry.Key).GetValue(script);
                string[] fields = entry.Value.Split(' ');
                foreach (string field in fields)
                {
                    object value = type.GetField(field).GetValue(script);
                    (value is GameObject g ? g.transform : ((Component)value).transform).SetParent(canvas.transform, false);
                }
                languageController language = canvas.GetComponent<languageController>();
                foreach (string field in fields.Where(f => fields.Contains(SpanishOf(type, f))))
                {
                    language.english.Add((Text)type.GetField(field).GetValue(script));
                    language.spanish.Add((Text)type.GetField(SpanishOf(type, field)).GetValue(script));
                }
            }
            foreach (FieldInfo f in type.GetFields().Where(f => f.FieldType == typeof(Text) && SpanishOf(type, f.Name) != null))
                ((Text)type.GetField(SpanishOf(type, f.Name)).GetValue(script)).enabled = false;
        }

        /// <summary>The Spanish twin of an English text field: "S" + name or name + "S".</summary>
        static string SpanishOf(Type type, string field)
        {
            foreach (string name in new[] { "S" + field, field + "S" })
                if (type.GetField(name)?.FieldType == typeof(Text) && type.GetField(field)?.FieldType == typeof(Text)) return name;
            return null;
        }

        static object Placeholder(Type type, string name, Transform parent, IDictionary<string, string> texts)
        {
            if (type == typeof(Text)) return Label(name, texts != null && texts.TryGetValue(name, out string s) ? s : "", parent);
            if (type == typeof(Canvas)) return Canvas(name, parent);
            if (type == typeof(Material)) return Material(name);
            if (type == typeof(Sprite)) return new Sprite { name = name };
            if (type == typeof(Texture)) return new Texture { name = name };
            if (type == typeof(GameObject)) return Obj(name, parent);
            if (type == typeof(Transform)) return Obj(name, parent).transform;
            if (type == typeof(Button)) { Button b = Obj<Button>(name, parent); b.gameObject.AddComponent<Image>(); return b; }
            if (type.IsSubclassOf(typeof(Component)) && type.Assembly == typeof(Component).Assembly && type != typeof(Camera)) return Obj(name, parent).AddComponent(type);
            if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType) return Activator.CreateInstance(type);
            return null;
        }
    }
}
