/*
 * Removes its GameObject once _time real seconds have passed since it was last enabled. It either
 * hands the object to ResourceManager or simply deactivates it.
 */
using UnityEngine;

public class AutoDisable : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
    public bool _autoDestroy = true;
    /// <summary>
    /// Zero or less turns the timer off, so only a call to Disable removes the object.
    /// </summary>
    public float _time = -1;
    private float start = 0;

    void OnEnable()
    {
        // Real time is not scaled by Time.timeScale, so the countdown keeps running when time is
        // slowed; it restarts on each enable.
        start = Time.realtimeSinceStartup;
    }

    public void Disable()
    {
        if (ResourceManager.Instance != null && _autoDestroy)
        {
            ResourceManager.Instance.DestroyGameObject(this.gameObject);
        }
        else
        {
            this.gameObject.SetActive(false);
        }

    }
	// Update is called once per frame
	void Update () {

        if (_time > 0 && Time.realtimeSinceStartup - start > _time)
        {
            if (ResourceManager.Instance != null && _autoDestroy)
            {
                ResourceManager.Instance.DestroyGameObject(this.gameObject);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
