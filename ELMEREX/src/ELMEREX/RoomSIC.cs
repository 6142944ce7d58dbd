/*
 * One cell of the room's selection list that shows a hero, tower or dice option and writes the
 * chosen one into the fight setting. RoomPresent.SelectType picks the category (0 hero, 1 tower, 2
 * dice) and Ids gives each row's option id. ScrollCellIndex draws the cell, OnClick stores the id
 * and sends the change, and Refresh redraws only the check mark.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
    public class RoomSIC : MonoBehaviour
    {
        RoomPresent _pres;
        public Image Icon;
        public Text Name;
        public GameObject Check;
        private RoomView _view;
        private int _id;
        private PrefabModel _m;

        /// <summary>
        /// Presenter and model are cached on first bind. The check mark shows when this option
        /// equals the current setting. Any other SelectType leaves the cell as it was.
        /// </summary>
        void ScrollCellIndex(int idx)
        {
            if (_pres == null)
            {
                _pres = PresenterMgr.Instance.GetPresenter<RoomPresent>("room");
            }

            if (_m == null)
            {
                var pres = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab");
                _m = pres.GetModel();
            }
            
            if (_pres.SelectType == 0)
            {
                _id = _pres.Ids[idx];
                Icon.name = _id + string.Empty;
                var p = Data.Players[_id];
                Name.SetText(p.name);
                Icon.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", p.small_photo);
                Check.SetActive(_m.GetFightSetting().hero == _id);
            }
            else if(_pres.SelectType == 1)
            {
                _id = _pres.Ids[idx];
                Icon.name = _id + string.Empty;
                var t = Data.Towers[_id];
                Name.SetText(t.name);
                Icon.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", t.small_photo);
                Check.SetActive(_m.GetFightSetting().tower == _id);
            }
            else if(_pres.SelectType == 2)
            {
                _id = _pres.Ids[idx];
                Icon.name = _id + string.Empty;
                var d = Data.Fight_dices[_id];
                Name.SetText(d.name);
                Icon.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", d.small_photo);
                Check.SetActive(_m.GetFightSetting().dice == _id);
            }
        }

        /// <summary>
        /// Relies on _pres from an earlier ScrollCellIndex. It changes the local fight setting and
        /// sends C2S_PrefabChange, but leaves every check mark alone; Refresh redraws them.
        /// </summary>
        public void OnClick()
        {
            if (_view == null)
            {
                var pre = PresenterMgr.Instance.GetPresenter<RoomPresent>("room");
                _view = pre.GetView("room") as RoomView;
            }
         
            SoundMgr.Instance.PlaySoundEffect(20001);
            var pres = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab");
            var m = pres.GetModel();
            if (_pres.SelectType == 0)
            {
                m.GetFightSetting().hero = _id;
            }
            else if (_pres.SelectType == 1)
            {
                m.GetFightSetting().tower = _id;
            }
            else if (_pres.SelectType == 2)
            {  
                   m.GetFightSetting().dice = _id;
            }

            m.C2S_PrefabChange();
        }

        /// <summary>
        /// Needs _pres and _m from a prior ScrollCellIndex. It compares the stored _id with the
        /// current setting, so after tower 5 is chosen only the cell holding 5 shows its check.
        /// </summary>
        public void Refresh()
        {
            if (_pres.SelectType == 0)
            {
                Check.SetActive(_m.GetFightSetting().hero == _id);
            }
            else if (_pres.SelectType == 1)
            {
                Check.SetActive(_m.GetFightSetting().tower == _id);
            }
            else if (_pres.SelectType == 2)
            {
                Check.SetActive(_m.GetFightSetting().dice == _id);
            }
        }
    }
}
