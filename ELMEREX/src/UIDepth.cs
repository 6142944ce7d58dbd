/*
 * Applies order once, in Start. With isUI set, it ensures a Canvas exists and overrides its
 * sorting. Otherwise it writes order to every Renderer below, inactive ones included.
 */
using UnityEngine;

public class UIDepth : MonoBehaviour
{
    public int order;
    public bool isUI = true;

    void Start()
    {
        if (isUI)
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null)
            {
                canvas = gameObject.AddComponent<Canvas>();
            }
            canvas.overrideSorting = true;
            canvas.sortingOrder = order;
        }
        else
        {
            Renderer[] renders = GetComponentsInChildren<Renderer>(true);
            foreach (Renderer render in renders)
            {
                render.sortingOrder = order;
            }
        }
    }
}
