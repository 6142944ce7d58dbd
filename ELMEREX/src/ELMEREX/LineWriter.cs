/*
 * Builds a polyline on the attached LineRenderer, one world-space point per AddWorldPos call, on
 * an object kept across scene loads.
 */
using UnityEngine;

namespace ELMEREX
{
public class LineWriter : MonoBehaviour
{
    private LineRenderer _render;

    /// <summary>
    /// Number of points so far; ClearLine resets it so the next point goes to index 0.
    /// </summary>
    private int i;
    private void Start()
    {
        DontDestroyOnLoad(this.gameObject);
        _render = GetComponent<LineRenderer>();
        _render.SetColors(Color.blue, Color.blue);
        _render.SetWidth(0.1f, 0.1f);
        i = 0;
    }

    private void Update()
    {
        
    }

    public void ClearLine(){
        i = 0;
        _render.positionCount = 0;
    }

    public void AddWorldPos(Vector3 pos){
        i++;
        _render.SetVertexCount(i);
        _render.SetPosition(i - 1, pos);
    }
}
}
