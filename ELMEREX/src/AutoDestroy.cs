/*
 * Destroys destroyObj, or this component's own GameObject when none is assigned, _time seconds
 * after Start.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {
    public GameObject destroyObj;
    public float _time = 3.0f;

	void Start () {
        if (destroyObj == null)
        {
            destroyObj = this.gameObject;
        }

        GameObject.Destroy(destroyObj,_time);
	}
	
	void Update () {
	
	}

    void onDestroy()
    {
    }
}
