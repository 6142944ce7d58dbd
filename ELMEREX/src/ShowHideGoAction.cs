/*
 * Activates or deactivates a scene object found by path when the step begins, with a fallback
 * search that also reaches inactive objects. The action counts as finished once OnGuideFinished
 * sets _b.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShowHideGoAction : GuideActionBase
{
    private string _path;
    private int _state;
    private bool _b;

    public override void Init(params object[] ars)
    {
        if (ars.Length != 2)
        {
            return;
        }
        _path = ars[0].ToString();
        _state = Convert.ToInt32(ars[1]);
    }

    public override bool IsFinished()
    {
        return _b;
    }

    public override bool OnGuideBegin()
    {
        if (!string.IsNullOrEmpty(_path))
        {
            // GameObject.Find returns only active objects, so an inactive target needs the
            // fallback. A state above 0 activates the object, and anything else deactivates it.
            GameObject go = GameObject.Find(_path) ?? FindIncludingInactive(_path);
            if(go != null)
            {
                go.SetActive(_state > 0);
            }
        }
        return true;
    }

    private static GameObject FindIncludingInactive(string path)
    {
        // For each loaded scene root, the search tries the exact root name, then the rest of the
        // path under a matching root, then the whole path below any descendant. Example:
        // '/Canvas/Panel' trims to 'Canvas/Panel', and under a root named Canvas this finds the
        // child Panel.
        string p = path.TrimStart('/');
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            Scene scene = SceneManager.GetSceneAt(i);
            if (!scene.isLoaded) continue;
            foreach (GameObject root in scene.GetRootGameObjects())
            {
                if (root.name == p) return root;
                if (p.StartsWith(root.name + "/"))
                {
                    Transform fromRoot = root.transform.Find(p.Substring(root.name.Length + 1));
                    if (fromRoot != null) return fromRoot.gameObject;
                }
                foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
                {
                    Transform found = t.Find(p);
                    if (found != null) return found.gameObject;
                }
            }
        }
        return null;
    }

    public override bool OnGuideFinished()
    {
        _b = true;
        return true;
    }
}
