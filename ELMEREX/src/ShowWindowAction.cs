/*
 * Loads a guide popup prefab named by the first Init argument and parents it under the Guide child
 * of the new player guide view. The finish hook marks the action done.
 */
using UnityEngine;
using ELMEREX;

public class ShowWindowAction : GuideActionBase
{
    private string _res;
    private GuidePopWin _win;

    public override void Init(params object[] ars)
    {
        if (ars.Length <= 0)
        {
            return;
        }
        _res = ars[0].ToString();
    }

    public override bool IsFinished()
    {
        return _isFinished;
    }

    public override bool OnGuideBegin()
    {
        // _win guards against loading twice, but if the loaded object has no GuidePopWin it stays
        // null and the next begin loads another copy. Example: res 'tip' loads 'ui/guide:tip'.
        if (_win == null)
        {
            string path = "ui/guide:" + _res;
            GameObject res = ResourceManager.Instance.LoadGameObject(path);
            if (res != null)
            {
                _win = res.GetComponent<GuidePopWin>();
                NewPlayerGuidePresenter p = PresenterMgr.Instance.GetPresenter<NewPlayerGuidePresenter>("newplayerguide");
                BaseView view = p.GetView("newplayerguide");
                Transform guide = view.root.transform.Find("Guide");
                res.transform.SetParent(guide, false);
                res.transform.localScale = Vector3.one;
            }
        }
        return true;
    }

    public override bool OnGuideFinished()
    {
        _isFinished = true;
        return true;
    }
}
