/*
 * Hides its GameObject on Awake and reactivates it after delayTime seconds, optionally playing the
 * animateName Animator state. Other code can cancel or restart the delay through the flag and the
 * two public methods.
 */
using UnityEngine;

public class DelayEx : MonoBehaviour
{
	public float delayTime = 1f;
	public string animateName;

    [HideInInspector]
	public bool _cancelDelay;
	
	void Awake ()
	{
        if (!_cancelDelay)
        {
            gameObject.SetActive(false);
            Invoke("DelayFunc", delayTime);
        }
	}

	
	void Start () 
	{
	}

	public void CallInvoke(string name=null)
	{
		gameObject.SetActive(false);
		if (!string.IsNullOrEmpty(name))
		{
			Invoke(name, delayTime);
		}
		else
		{
			gameObject.SetActive(true);
		}
		_cancelDelay = false;
	}

	public void CallCancelInvoke(string name=null)
	{
		if (string.IsNullOrEmpty(name))
		{
			CancelInvoke();

		}
		else
		{
			CancelInvoke(name);
		}
		// Setting the flag makes a DelayFunc that still fires do nothing, so the object stays
		// hidden.
		_cancelDelay = true;
	}

	void OnEnable()
	{
	}

	void DelayFunc()
	{
		if (!_cancelDelay)
		{
			gameObject.SetActive(true);
			if (!string.IsNullOrEmpty(animateName))
			{
				Animator ani = gameObject.GetComponent<Animator>();
				if (ani != null)
				{
					ani.Play(animateName);
				}
			}
		}
	}
}
