// Stand-in for Unity's serialization: components are made with their serialized arrays and lists
// empty, prefabs are read from JSON files under Resources, and Instantiate copies an object tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class Prefab
    {
        private const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Component Construct(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            FillEmpty(component, 0);
            return component;
        }

        /// <summary>
        /// Serialized fields of array, list or serializable class type start non-null, as in Unity.
        /// </summary>
        private static void FillEmpty(object target, int depth)
        {
            if (depth > 7)
                return;
            foreach (var field in SerializedFields(target.GetType()))
            {
                if (field.GetValue(target) != null)
                    continue;
                var type = field.FieldType;
                if (type.IsArray)
                    field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                else if (IsList(type))
                    field.SetValue(target, Activator.CreateInstance(type));
                else if (IsSerializableClass(type))
                {
                    var value = Activator.CreateInstance(type, true);
                    FillEmpty(value, depth + 1);
                    field.SetValue(target, value);
                }
            }
        }

        private static bool IsList(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);

        private static bool IsSerializableClass(Type type) =>
            type.IsClass && type.IsSerializable && !typeof(Object).IsAssignableFrom(type) && type != typeof(string)
            && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(InstanceFields))
                {
                    if (field.IsInitOnly || field.IsNotSerialized || typeof(Delegate).IsAssignableFrom(field.FieldType))
                        continue;
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField), true))
                        yield return field;
                }
            }
        }

        internal static Object Clone(Object original)
        {
            var sourceRoot = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(sourceRoot, map);
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component sourceComponent)
                    CopyFields(sourceComponent, pair.Value, map);
            }
            if (root.activeSelf)
                Player.Activate(root);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false);
            copy.SetActiveSilently(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components)
            {
                if (component is Transform)
                    continue;
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.gameObjectRef = copy;
                if (component is Behaviour behaviour)
                    ((Behaviour)clone).SetEnabledSilently(behaviour.enabled);
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform);
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (var field in SerializedFields(source.GetType()))
                field.SetValue(target, CloneValue(field.GetValue(source), map));
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out var mapped) ? mapped : obj;
                case string _:
                    return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        newArray.SetValue(CloneValue(array.GetValue(i), map), i);
                    return newArray;
            }
            var type = value.GetType();
            if (IsList(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                    list.Add(CloneValue(item, map));
                return list;
            }
            if (IsSerializableClass(type))
            {
                var copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }

        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>
        /// Reads a prefab: {"name", "active", "components": [{"type", field: value...}], "children"}.
        /// The asset never runs; Instantiate makes live copies of it.
        /// </summary>
        internal static GameObject Load(string file)
        {
            if (assets.TryGetValue(file, out var cached))
                return (GameObject)cached;
            var json = JObject.Parse(File.ReadAllText(file));
            var pending = new List<(Component, JObject)>();
            var root = Build(json, pending);
            foreach (var (component, data) in pending)
            {
                foreach (var property in data.Properties())
                {
                    if (property.Name == "type")
                        continue;
                    if (property.Name == "enabled")
                        ((Behaviour)component).SetEnabledSilently(property.Value.Value<bool>());
                    else
                        SetMember(component, property.Name, property.Value, root);
                }
            }
            assets[file] = root;
            return root;
        }

        private static GameObject Build(JObject json, List<(Component, JObject)> pending)
        {
            var go = new GameObject((string)json["name"] ?? "GameObject", true);
            go.SetActiveSilently((bool?)json["active"] ?? true);
            foreach (JObject data in json["components"] ?? new JArray())
            {
                var typeName = (string)data["type"];
                Component component = typeName == "Transform" ? go.transform : Construct(FindType(typeName));
                component.gameObjectRef = go;
                if (!(component is Transform))
                    go.components.Add(component);
                pending.Add((component, data));
            }
            foreach (JObject child in json["children"] ?? new JArray())
                Build(child, pending).transform.SetParent(go.transform);
            return go;
        }

        private static Type FindType(string name)
        {
            var candidates = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } })
                .Where(t => typeof(Component).IsAssignableFrom(t) && (t.FullName == name || t.Name == name)).ToList();
            var exact = candidates.FirstOrDefault(t => t.FullName == name);
            if (exact != null)
                return exact;
            if (candidates.Count != 1)
                throw new InvalidOperationException($"Prefab component type '{name}' matches {candidates.Count} types");
            return candidates[0];
        }

        private static void SetMember(Component component, string name, JToken value, GameObject root)
        {
            var field = SerializedFields(component.GetType()).FirstOrDefault(f => f.Name == name);
            if (field != null)
            {
                field.SetValue(component, Convert(value, field.FieldType, root));
                return;
            }
            var property = component.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            if (property == null || !property.CanWrite)
                throw new InvalidOperationException($"{component.GetType().Name} has no serialized field '{name}'");
            property.SetValue(component, Convert(value, property.PropertyType, root));
        }

        private static object Convert(JToken value, Type type, GameObject root)
        {
            if (value.Type == JTokenType.Null)
                return null;
            if (typeof(Object).IsAssignableFrom(type))
            {
                var path = (string)value;
                var target = path == "" ? root.transform : root.transform.Find(path);
                if (target == null)
                    throw new InvalidOperationException($"Prefab path '{path}' not found in {root.name}");
                return type == typeof(GameObject) ? target.gameObject : (object)target.GetComponent(type);
            }
            if (type.IsArray)
            {
                var items = value.Select(v => Convert(v, type.GetElementType(), root)).ToList();
                var array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                    array.SetValue(items[i], i);
                return array;
            }
            if (IsList(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in value)
                    list.Add(Convert(item, type.GetGenericArguments()[0], root));
                return list;
            }
            return value.ToObject(type);
        }
    }

    public static class Resources
    {
        /// <summary>
        /// The Resources folder beside the program: what src/Resources holds.
        /// </summary>
        public static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            var file = FindFile(path);
            if (file == null)
                return null;
            // Each call reads the file into a new TextAsset, unlike Unity, which gives back the
            // same loaded asset for repeated loads of one path.
            if (typeof(T) == typeof(TextAsset))
                return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
            // Any file, such as a text file loaded as a GameObject, goes to the JSON prefab reader
            // and throws if it does not parse, unlike Unity, which gives null when the asset is
            // not of the asked type.
            var root = Prefab.Load(file);
            if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object))
                return (T)(Object)root;
            return (T)(object)root.GetComponent(typeof(T));
        }

        private static string FindFile(string path)
        {
            var full = Path.Combine(Folder, path);
            var directory = Path.GetDirectoryName(full);
            if (!Directory.Exists(directory))
                return null;
            var stem = Path.GetFileName(full);
            return Directory.GetFiles(directory).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem);
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }
}
