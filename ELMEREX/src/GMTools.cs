/*
 * A debug command panel that sends typed text to the game server as packet 9009, wrapped in a
 * pbIdString. Enter or Return submits, a dropdown can fill the input, and closing sends an empty
 * command. Start destroys the object, so the panel removes itself as soon as it starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class GMTools : MonoBehaviour
{
    public InputField Input0;
    public Dropdown DropDown;
    private int _childCount;
	
	public static GMTools Instances = null;

	void Start () 
    {
		Destroy(gameObject);
	}

    /// <summary>
    /// The panel is hidden either way; empty input sends nothing.
    /// </summary>
    public void SendBt()
    {
        if (Input0 != null && !string.IsNullOrEmpty(Input0.text))
        {
            SendCMD(Input0.text);
            gameObject.SetActive(false);
            return;
        }
        else
        {
            gameObject.SetActive(false);
            return;
        }
    }
    public void OnDropValueChange(int ind)
    {
        // Reads DropDown.value rather than ind.
        Input0.text = DropDown.options[DropDown.value].text;
    }

    void OnEnable () 
    {
    }

    void OnDisable () 
    {
    }
    public void SendCMD(string data)
    {
        Debug.LogError("GM");
        var writer = GameNetManager.BeginSend(9009, TinyNet.ClientType.Game, TinyNet.PackageType.RC4);
        var body = new global::protobuf.pbIdString();
        body.id = data;
        ProtoBuf.Serializer.Serialize(writer.BaseStream, body);
        GameNetManager.EndSend(TinyNet.ClientType.Game);
    }

    void OnDestroy()
    {
    }

    public void OnCloseClick()
    {
        SendCMD(string.Empty);
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return))
        {
            SendBt();
        }

        // _childCount starts at 0. Whenever the parent gains children, every Canvas under it is
        // moved to the FloatAlert sorting layer.
        if (transform.parent.childCount != _childCount)
        {
            if (transform.parent.childCount > _childCount)
            {
                Canvas[] canvass = transform.parent.GetComponentsInChildren<Canvas>();
                for (int i = 0; i < canvass.Length; i++)
                {
                    canvass[i].sortingLayerName = "FloatAlert";
                }
            }
            _childCount = transform.parent.childCount;
        }
    }
}
