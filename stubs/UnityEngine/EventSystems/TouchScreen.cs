// Part of the stand-in for the Unity engine: the touch screen and the display, which are devices and not rebuilt.
// A typed line stands in for them: "click NAME" taps an object, "type NAME TEXT" types into an InputField, "screen"
// tells what the UI shows. NAME is an object's name at any depth under the open UI (the active root objects with
// a Canvas), or a path "A/B/C" below such an object, where "#N" is the N-th child; the first active match wins.
// A tap on a name that the UI lacks goes to the scene's other objects: the pointer goes down over the object's
// collider (its own, else the first in its children) and up the next frame, and the code's rays find it (Physics).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class TouchScreen
    {
        /// <summary>Runs one typed line; returns what it prints (the screen, or an error), or null.</summary>
        public static string Run(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                if (words.Length == 1 && words[0] == "screen") return Screen();
                if (words.Length == 2 && words[0] == "click") { Click(words[1]); return null; }
                if (words.Length >= 2 && words[0] == "type") { Type(words[1], words.Length > 2 ? words[2] : ""); return null; }
                return words.Length == 0 ? null : "Use: click NAME | type NAME TEXT | screen";
            }
            catch (ArgumentException e) { return e.Message; }
        }

        /// <summary>A tap: the pointer down, up and click, each to the first object up from the one tapped that takes it.</summary>
        public static void Click(string name)
        {
            GameObject go = Find(name);
            if (go == null)
            {
                TapInScene(name);
                return;
            }
            var data = new PointerEventData { button = PointerEventData.InputButton.Left, eligibleForClick = true };
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
            Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
        }

        /// <summary>Typing into an InputField: its text changes, with its change event.</summary>
        public static void Type(string name, string text)
        {
            InputField field = Shown(name).GetComponent<InputField>();
            if (field == null || !field.IsInteractable()) throw new ArgumentException(name + " takes no typing");
            field.text = text;
        }

        static void Send<T>(GameObject go, Action<T> handle) where T : IEventSystemHandler
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                bool handled = false;
                foreach (var c in t.gameObject.GetComponents<T>())
                    if (c is Behaviour b && b.isActiveAndEnabled) { handle(c); handled = true; }
                if (handled) return;
            }
        }

        static void TapInScene(string name)
        {
            GameObject go = FindInScene(name);
            if (go == null) throw new ArgumentException("No active object " + name + " on the screen or in the scene");
            Collider collider = go.GetComponentInChildren<Collider>();
            if (collider == null) throw new ArgumentException(name + " has no collider to tap");
            Input.Tap(collider);
        }

        static IEnumerable<GameObject> Roots(bool ui)
        {
            foreach (var go in EngineLoop.s_Objects.ToArray())
                if (go && go.transform.parent == null && go.activeInHierarchy && (go.GetComponent<Canvas>() != null) == ui) yield return go;
        }

        static IEnumerable<GameObject> UIRoots() { return Roots(true); }

        /// <summary>The first active object of that name or path under the open UI, or null.</summary>
        public static GameObject Find(string name) { return Find(name, UIRoots()); }

        /// <summary>The first active object of that name or path among the scene's objects outside the UI, or null.</summary>
        public static GameObject FindInScene(string name) { return Find(name, Roots(false)); }

        static GameObject Find(string name, IEnumerable<GameObject> roots)
        {
            string[] path = name.Split('/');
            foreach (var root in roots)
            {
                GameObject found = Find(root.transform, path);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject Shown(string name)
        {
            GameObject go = Find(name);
            if (go == null) throw new ArgumentException("No active object " + name + " on the screen");
            return go;
        }

        static GameObject Find(Transform t, string[] path)
        {
            if (!t.gameObject.activeSelf) return null;
            if (t.name == path[0])
            {
                Transform at = t;
                for (int i = 1; at != null && i < path.Length; i++)
                    at = path[i].StartsWith("#") ? Child(at, int.Parse(path[i].Substring(1))) : at.Find(path[i]);
                if (at != null && at.gameObject.activeInHierarchy) return at.gameObject;
            }
            foreach (Transform child in t)
            {
                GameObject found = Find(child, path);
                if (found != null) return found;
            }
            return null;
        }

        static Transform Child(Transform t, int index) { return index < t.childCount ? t.GetChild(index) : null; }

        /// <summary>Each active object under the open UI, indented, with the text it shows (and an Image's sprite).</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (var root in UIRoots()) Print(sb, root.transform, 0);
            return sb.ToString();
        }

        static void Print(StringBuilder sb, Transform t, int depth)
        {
            if (!t.gameObject.activeSelf) return;
            sb.Append(' ', depth * 2).Append(t.name);
            var text = t.GetComponent<Text>();
            var tmp = t.GetComponent<TMPro.TMP_Text>();
            var input = t.GetComponent<InputField>();
            var toggle = t.GetComponent<Toggle>();
            var image = t.GetComponent<Image>();
            if (text != null) sb.Append(": ").Append(text.text.Replace("\n", "\\n"));
            if (tmp != null) sb.Append(": ").Append(tmp.text.Replace("\n", "\\n"));
            if (input != null) sb.Append(" [").Append(input.text).Append(']');
            if (toggle != null) sb.Append(toggle.isOn ? " (on)" : " (off)");
            if (image != null && image.sprite != null) sb.Append(" <").Append(image.sprite.name).Append('>');
            sb.Append('\n');
            foreach (Transform child in t) Print(sb, child, depth + 1);
        }
    }
}
