/*
 * Selects an item for the local player. Execute sends the choice to the fight server, and
 * ExecuteLocal feeds a synthetic update with user id 0 through HandleUpdateData; both then show a
 * selection effect via LocalHandleSelect. HandleUpdateData switches tower recasting off while the
 * rotation item is selected and shows the item in the acting player's bubble. _lastid records the
 * item whose effect is shown, so repeating a selection spawns no second effect; SetParam and Clear
 * destroy the effect and reset it.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using protobuf;
using TinyNet;
using ProtoBuf;
using ELMEREX;

namespace ELMEREX
{
    public class SelectItemCmd : FightCommand
    {
        private int _itemid;
        /// <summary>
        /// Item whose selection effect is currently shown, or 0; compared with _itemid before
        /// another effect is spawned.
        /// </summary>
        private int _lastid;
        private GameObject _SelectEff;

        public SelectItemCmd(int cid) : base(cid)
        {
        }

        public int ItemId
        {
            get
            {
                return _itemid;
            }
        }

        public override void SetParam(params object[] objs)
        {
            base.SetParam(objs);
            // Switching to a different item destroys the old effect and resets _lastid so the new
            // item's effect is shown; reselecting the same item keeps the effect.
            if (_itemid > 0 && _itemid != (int)objs[0])
            {
                // 移除
                if(_SelectEff != null)
                {
                    Object.DestroyImmediate(_SelectEff);
                    _SelectEff = null;
                }
                _lastid = 0;
            }
            _itemid = (int)objs[0];
        }

        public override void Execute()
        {
            BinaryWriter bw = GameNetManager.BeginSend(FightModel.RubikAction, ClientType.Fight, PackageType.RC4);
            pbFightCmd cmdContent = new pbFightCmd();
            cmdContent.act = cid;
            cmdContent.client_params.Add(_itemid);
            Serializer.Serialize(bw.BaseStream, cmdContent);
            GameNetManager.EndSend(ClientType.Fight, true);
            if (_lastid != _itemid)
            {
                LocalHandleSelect();
            }
        }

        public override void ExecuteLocal()
        {
            pbRubikCube oriData = new pbRubikCube();
            oriData.fight_cmd = new pbFightCmd();
            // User id 0 counts as the local user in HandleUpdateData when the battle is a Guide
            // battle.
            oriData.fight_cmd.user_id = 0;
            oriData.fight_cmd.client_params.Add(_itemid);
            HandleUpdateData(oriData);
            if (_lastid != _itemid)
            {
                LocalHandleSelect();
            }
        }

        /// <summary>
        /// True only while the rotation item is the current selection.
        /// </summary>
        public bool CheckSelectItemIsRotate()
        {
            if(_itemid == (int)PropType.Rotation)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows effects for attack, shield, heal and rotation items and sets _lastid. Other items
        /// show nothing and leave _lastid unchanged, so a later Execute or ExecuteLocal tries
        /// again.
        /// </summary>
        private void LocalHandleSelect()
        {
            if(_itemid == (int)PropType.Attack)
            {
                BattleBase battle = BattleManager.Instance.CurrentBattle;
                PlayerBase localPlayer = battle.LocalPlayer;
                if (localPlayer == null) 
                    return;
                Layer ls = RubikMgr.Instance.RubikInstance.GetLayer(localPlayer.TowerToward);
                _SelectEff = ls.ShowAttackEffect();
                _lastid = _itemid;

            }
            if (_itemid == (int)PropType.Sheild || _itemid == (int)PropType.Heal)
            {
                string effName = Data.Props[_itemid].select_effect;
                // An empty select_effect shows nothing and leaves _lastid unchanged; a name whose
                // load returns null still sets _lastid.
                if(effName.Length > 0)
                {
                    _SelectEff = ResourceManager.Instance.LoadGameObject("effect/" + effName, effName);
                    if (_SelectEff != null)
                    {
                        Vector3 pos= BattleManager.Instance.CurrentBattle.LocalPlayer.Tower.transform.position;
                        _SelectEff.transform.position = pos;
                    }
                    _lastid = _itemid;
                }

            }
            if (_itemid == (int)PropType.Rotation)
            {
                // 显示转盘特效
                _SelectEff = RubikMgr.Instance.RubikInstance.ShowRubikRotateEffect();
                _lastid = _itemid;
            }
            
        }

        public override void HandleUpdateData(pbRubikCube data)
        {
            pbFightCmd cmd = data.fight_cmd;
            int id = cmd.user_id.Value;
            if (cmd.client_params != null && cmd.client_params.Count > 0)
            {
                int itemid = cmd.client_params[0];

                // && binds tighter than ||, so this reads: the acting user is the local user, or
                // it is a Guide battle and the user id is 0.
                if (PresenterMgr.Instance.GetPresenter<UserPresent>(PresenterMgr.USER_PRESENTER).GetUserId() == id ||
                    BattleManager.battleType == BattleType.Guide && id == 0)
                {
                    if (itemid == (int)PropType.Rotation)
                    {
                        // 转动道具进行禁止放塔操作
                        BattleBase battle = BattleManager.Instance.CurrentBattle;
                        List<Player> players = battle.GetAllPlayers();
                        foreach (Player p in players)
                        {
                            p.EnableTowerRecast(false);
                        }
                    }
                    else
                    {
                        // Any other item turns recasting back on for every player.
                        BattleBase battle = BattleManager.Instance.CurrentBattle;
                        List<Player> players = battle.GetAllPlayers();
                        foreach (Player p in players)
                        {
                            p.EnableTowerRecast(true);
                        }
                    }
                }
                // The bubble is updated for whichever user acted, local or not. PvP, Dungeon and
                // PvE use FightView, while Observer and Guide use their own views.
                if (BattleManager.battleType == BattleType.Pvp || BattleManager.battleType == BattleType.Dungeon)
                {
                    FightPresent presenter = PresenterMgr.Instance.GetPresenter<FightPresent>(PresenterMgr.FIGHT_PRESENTER);
                    FightView view = presenter.GetView(PresenterMgr.FIGHT_PRESENTER) as FightView;
                    view.UpdateBubble(cmd.user_id, itemid);
                }
                else if (BattleManager.battleType == BattleType.Observer)
                {
                    ObserverFightPresent presenter = PresenterMgr.Instance.GetPresenter<ObserverFightPresent>(PresenterMgr.OBSERVERFIGHT_PRESENTER);
                    ObserverFightView view = presenter.GetView(PresenterMgr.OBSERVERFIGHT_PRESENTER) as ObserverFightView;
                    view.UpdateBubble(cmd.user_id, itemid);
                }
                else if (BattleManager.battleType == BattleType.Guide)
                {
                    GuideFightPresent presenter = PresenterMgr.Instance.GetPresenter<GuideFightPresent>(PresenterMgr.GUIDEFIGHT_PRESENTER);
                    GuideFightView view = presenter.GetView(PresenterMgr.GUIDEFIGHT_PRESENTER) as GuideFightView;
                    view.UpdateBubble(cmd.user_id, itemid);
                }
                else if (BattleManager.battleType == BattleType.Pve)
                {
                    FightPresent presenter = PresenterMgr.Instance.GetPresenter<FightPresent>(PresenterMgr.FIGHT_PRESENTER);
                    FightView view = presenter.GetView(PresenterMgr.FIGHT_PRESENTER) as FightView;
                    view.UpdateBubble(cmd.user_id, itemid);
                }
            }
        }

        /// <summary>
        /// Besides the base clear, destroys any shown effect and resets both ids, so the next
        /// selection is treated as new.
        /// </summary>
        public override void Clear()
        {
            base.Clear();

            // 移除
            if (_SelectEff != null)
            {
                Object.DestroyImmediate(_SelectEff);
                _SelectEff = null;
            }
            _lastid = 0;
            _itemid = 0;
        }
    }
}
