/*
 * Opens a float tip when this object is clicked. Start registers ShowFloatTip as the click
 * handler. Each click fetches the tips presenter and its view once and caches them, closes that
 * view, and then shows the tip for key if key is set.
 */
using UnityEngine;
using ELMEREX;

public class ClickShowFloatTip : MonoBehaviour
{
    private ELMEREX.TipsPresent tp;
    private ELMEREX.TipsView tv;

    public string key;

    // Use this for initialization
    void Start ()
    {
        EventTriggerListener listener = EventTriggerListener.Get(gameObject);
        listener.onClick = ShowFloatTip;
    }

    private void ShowFloatTip(GameObject go)
    {
        if (tp == null)
        {
            tp = (TipsPresent)PresenterMgr.Instance.GetPresenter("tips");
        }

        if (tv == null)
        {
            tv = (TipsView)tp.GetView("tips");
        }

        if (tv != null)
        {
            tv.Close();
        }

        if (!string.IsNullOrEmpty(key))
        {
            tp.ShowFloatTipWithKey(key);
        }
    }
}
