/*
 * Fills one cell of a selection list with a hero or tower and turns a click on it into a selection
 * command for the current battle. ScrollCellIndex uses the room presenter's SelectType and Ids to
 * choose the entry, and caches the room presenter and prefab model on first use. OnClick reuses
 * that cached presenter, so a cell must be filled before it is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
    //得到一个选择人物的道具物品
    public class FightSIC : MonoBehaviour
    {
        public Image Icon;
        public Text Name;
        public GameObject Check;
        RoomPresent _pres;
        PrefabModel _m;
        int _id;
        FightView _view;
        /// <summary>
        /// Takes the cell's position in the room presenter's Ids list. SelectType 0 reads
        /// Data.Players and 1 reads Data.Towers; any other value leaves the cell unchanged.
        /// </summary>
        void ScrollCellIndex(int idx)
        {
            if (_pres == null)
            {
                _pres = PresenterMgr.Instance.GetPresenter<RoomPresent>("room");
            }
            if (_m == null)
            {
                PrefabPresent pp = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab");
                _m = pp.GetModel();
            }
            if (_pres.SelectType == 0)
            {
                _id = _pres.Ids[idx];
                // The icon object is renamed to the id as text, so id 12 gives the name "12".
                Icon.name = _id + "";
                config_player cp = Data.Players[_id];
                Extension.SetText(Name, cp.name);
                Icon.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", cp.small_photo);
                // The tick shows only on the cell whose id equals the hero saved in the fight
                // setting.
                Check.SetActive(_m.GetFightSetting().hero == _id);
            }
            else if (_pres.SelectType == 1)
            {
                _id = _pres.Ids[idx];
                Icon.name = _id + "";
                config_tower cp = Data.Towers[_id];
                Extension.SetText(Name, cp.name);
                Icon.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", cp.small_photo);
                Check.SetActive(_m.GetFightSetting().tower == _id);
            }
        }

        public void OnClick()
        {
            if (_view == null)
            {
                FightPresent fp = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                _view = fp.GetView("fight") as FightView;
            }
            _view.CloseContentShow();
            if (_pres.SelectType == 0)
            {
                // A hero change is refused while the local player is moving, or when the chosen
                // hero is already in play.
                if (BattleManager.Instance.CurrentBattle.LocalPlayer.IsMoving)
                {
                    return;
                }
                if (BattleManager.Instance.CurrentBattle.LocalPlayer.RoleData.player_id == _id)
                {
                    return;
                }
                FightCmdMgr.Instance.ExecuteCommand(FightCommand.SelectConsumeProp, ConsumePropDefine.Player, _id);
            }
            if (_pres.SelectType == 1)
            {
                if (BattleManager.Instance.CurrentBattle.LocalPlayer.RoleData.tower_id == _id)
                {
                    return;
                }
                FightCmdMgr.Instance.ExecuteCommand(FightCommand.SelectConsumeProp, ConsumePropDefine.Tower, _id);
            }
        }
    }
}
