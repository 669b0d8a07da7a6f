using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Builds a scene as Unity's scene loading would: objects carrying the game's scripts, whose
    /// serialized reference fields are filled with new objects carrying that component, the same way
    /// down. A field of the game's own types reuses the one object of that type the scene already
    /// has (made under the root); engine components and array elements are new children of their
    /// owner, at the origin. Arrays get the lengths listed for "Type.field", else none; a reference
    /// listed with 0 is left empty, as a scene leaves a field it does not use; lists and
    /// serializable classes are new. A next button starts hidden, a
    /// loading screen too, and the main camera stands for every camera field.
    /// </summary>
    public class SceneBuilder
    {
        static readonly Assembly GameAssembly = typeof(CommonDef).Assembly;
        readonly Dictionary<Type, Component> _made = new Dictionary<Type, Component>();
        readonly HashSet<Component> _filled = new HashSet<Component>();
        readonly Dictionary<string, int> _lengths;

        public GameObject Root { get; private set; }

        public SceneBuilder(Dictionary<string, int> lengths = null)
        {
            _lengths = lengths ?? new Dictionary<string, int>();
        }

        /// <summary>The scene's root with its script, every field filled.</summary>
        public T Build<T>() where T : Component
        {
            var root = Add<T>(typeof(T).Name, null);
            Fill(root);
            return root;
        }

        /// <summary>A new object with a T under parent (the first T of the game's types becomes the
        /// scene's one); Fill fills it with the rest.</summary>
        public T Add<T>(string name, Transform parent) where T : Component => (T)Add(typeof(T), name, parent);

        public Component Add(Type type, string name, Transform parent)
        {
            var c = Create(type, name, parent);
            if (IsGame(type) && !_made.ContainsKey(type)) _made[type] = c;
            return c;
        }

        Component Create(Type type, string name, Transform parent)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            if (Root == null) Root = go;
            var c = type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
            if (c is loading) go.SetActive(false);
            return c;
        }

        /// <summary>Fills the null reference fields of c and of every game object reached from it,
        /// nearest first, so shared objects belong to the root.</summary>
        public void Fill(Component start)
        {
            var queue = new Queue<Component>();
            queue.Enqueue(start);
            while (queue.Count > 0)
            {
                var c = queue.Dequeue();
                if (!_filled.Add(c)) continue;
                foreach (var f in SerializedFields(c.GetType()))
                {
                    var value = f.GetValue(c);
                    if (value == null || (value is Array a && a.Length == 0 && _lengths.ContainsKey(Key(c, f))))
                    {
                        value = ValueFor(f.FieldType, f.Name, c, Key(c, f));
                        if (value != null) f.SetValue(c, value);
                    }
                    foreach (var reached in value is Array arr ? arr.Cast<object>() : new[] { value })
                        if (reached is Component rc && IsGame(rc.GetType()) && !_filled.Contains(rc)) queue.Enqueue(rc);
                }
            }
        }

        static string Key(Component c, FieldInfo f) => c.GetType().Name + "." + f.Name;

        static bool IsGame(Type t) => t.Assembly == GameAssembly;

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && IsGame(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && !f.IsInitOnly && f.GetCustomAttribute<NonSerializedAttribute>() == null)
                        yield return f;
        }

        object ValueFor(Type type, string name, Component owner, string key, bool shared = true)
        {
            if (!type.IsArray && key != null && _lengths.TryGetValue(key, out var count) && count == 0) return null;
            if (type.IsArray)
            {
                int length = _lengths.TryGetValue(key, out var n) ? n : 0;
                var array = Array.CreateInstance(type.GetElementType(), length);
                for (int i = 0; i < length; i++) array.SetValue(ValueFor(type.GetElementType(), name + i, owner, null, false), i);
                return array;
            }
            if (type == typeof(GameObject)) return Create(typeof(Transform), name, owner.transform).gameObject;
            if (type == typeof(Camera)) return Camera.main;
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (shared && _made.TryGetValue(type, out var made)) return made;
                bool sceneWide = shared && (IsGame(type) || type == typeof(Canvas));
                var c = Create(type, name, sceneWide ? Root.transform : owner.transform);
                if (sceneWide) _made[type] = c;
                if (c is Button && name == "btnNext")
                {
                    c.gameObject.SetActive(false);
                    c.transform.localScale = Vector3.zero;
                }
                return c;
            }
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(name, type);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type.IsClass && type.GetCustomAttribute<SerializableAttribute>() != null && type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type)) return Activator.CreateInstance(type);
            return null;
        }
    }
}
