// Part of the stand-in for the Unity engine: a prefab read from a plain JSON file (name.prefab) in its bundle's folder.
// An object is {"name", "active", "layer", "components": {"TypeName": {field: value}}, "children": [objects]};
// a value for a field of an object type is the path of an object in the same prefab ("" its root, "A/B"), or for
// an asset type (a Material) the name of a blank one. An object's place is "Transform": {"m_LocalPosition": {"x", "y", "z"}}.
// A child of an object with a RectTransform gets one too, as under a canvas.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Prefab
    {
        static readonly JsonDocumentOptions s_Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        internal static GameObject Load(string file, string name)
        {
            using (var doc = JsonDocument.Parse(File.ReadAllText(file), s_Options))
            {
                var values = new List<KeyValuePair<Component, JsonElement>>();
                GameObject root = Build(doc.RootElement, name, null, values);
                foreach (var pair in values)
                    JsonUtility.ReadWithReferences(pair.Value, pair.Key, (path, type) => Resolve(root, path, type, file));
                return root;
            }
        }

        static GameObject Build(JsonElement e, string name, Transform parent, List<KeyValuePair<Component, JsonElement>> values)
        {
            var go = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : name, true);
            if (e.TryGetProperty("active", out var active)) go.m_ActiveSelf = active.GetBoolean();
            if (e.TryGetProperty("layer", out var layer)) go.layer = layer.GetInt32();
            if (parent != null)
            {
                if (parent is RectTransform) go.m_Transform.BecomeRect();
                go.m_Transform.SetParentRaw(parent);
            }
            if (e.TryGetProperty("components", out var components))
                foreach (var c in components.EnumerateObject())
                    values.Add(new KeyValuePair<Component, JsonElement>(go.AddComponent(FindType(c.Name)), c.Value));
            if (e.TryGetProperty("children", out var children))
                foreach (var child in children.EnumerateArray()) Build(child, null, go.m_Transform, values);
            return go;
        }

        static Object Resolve(GameObject root, string path, Type type, string file)
        {
            // A material or other asset (not an object of the prefab) is a blank one of that name.
            if (!typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type)) { var asset = (Object)Activator.CreateInstance(type); asset.name = path; return asset; }
            Transform t = path.Length == 0 ? root.m_Transform : root.m_Transform.Find(path);
            Object o = t == null ? null : type == typeof(GameObject) ? t.m_GameObject : type == typeof(Transform) ? t : (Object)t.m_GameObject.GetComponent(type);
            if (o == null) throw new InvalidDataException(file + ": no " + type.Name + " at \"" + path + "\"");
            return o;
        }

        // A component type by its full name, or by its plain name where only one component type has it.
        static Type FindType(string name)
        {
            if (s_Types.TryGetValue(name, out var found)) return found;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException ex) { types = ex.Types; }
                foreach (var t in types)
                {
                    if (t == null || !typeof(Component).IsAssignableFrom(t) || (t.FullName != name && t.Name != name)) continue;
                    if (found != null && t.FullName != name && found.FullName != name) throw new InvalidDataException("Prefab: the component type " + name + " is ambiguous; give its full name");
                    if (found == null || t.FullName == name) found = t;
                }
            }
            if (found == null) throw new InvalidDataException("Prefab: no component type " + name);
            return s_Types[name] = found;
        }
    }
}
