/*
 * Completes a layer rotation. Execute sends the confirm to the fight server. ExecuteLocal builds
 * the result on the client from a deep copy of the current cube: it turns the role on that layer,
 * moves faces, charges one rotation use and fires traps under the roles. HandleUpdateData stores
 * the update in _data, opens a delayed-package phase and starts the rotation animation.
 * UpdateRotateInfo, the completion callback handed to RotateLayer, refreshes face items, applies
 * effects and closes the phase with DealDelayPackage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using protobuf;
using TinyNet;
using ProtoBuf;
using ELMEREX;

namespace ELMEREX
{
    public class RotateConfirmCmd : FightCommand
    {
        private int layer;
        private bool clockwise;
        /// <summary>
        /// Built once in the constructor, so every RotateLayer call receives the same delegate to
        /// UpdateRotateInfo.
        /// </summary>
        private Action _doneAction;
        /// <summary>
        /// Update stored by HandleUpdateData and read later by UpdateRotateInfo; a newer update
        /// overwrites it.
        /// </summary>
        private pbRubikCube _data;

        public RotateConfirmCmd(int cid) : base(cid)
        {
            _doneAction = UpdateRotateInfo;
        }

        public override void SetParam(params object[] objs)
        {
            base.SetParam(objs);
            layer = (int)objs[0];
            clockwise = (bool)objs[1];
        }

        public override void Execute()
        {
            BinaryWriter bw = GameNetManager.BeginSend(FightModel.RubikAction, ClientType.Fight, PackageType.RC4);
            pbFightCmd cmdContent = new pbFightCmd();
            cmdContent.act = cid;
            cmdContent.square_id = layer;
            cmdContent.clock_wise = clockwise;
			cmdContent.client_params.Add(InputMgr.Instance.RotateIndex);
            Serializer.Serialize(bw.BaseStream, cmdContent);
            GameNetManager.EndSend(ClientType.Fight, true);
        }

        #region 操控面板没有信息，需要自己计算下
        public override void ExecuteLocal()
        {
            PvePresent p = PresenterMgr.Instance.GetPresenter<PvePresent>(PresenterMgr.PVE_PRESENTER);
            // The PvE result list is emptied before this confirm's result is added.
            p._pve_Data.Clear();
            FightPresent presenter = PresenterMgr.Instance.GetPresenter(PresenterMgr.FIGHT_PRESENTER) as FightPresent;
            protobuf.pbRubikCube oriData = presenter.GetModel().FinalRubkCube;
            // protobuf-net DeepClone gives a full copy, so the edits below are made on newData
            // rather than on the model's FinalRubkCube.
            protobuf.pbRubikCube newData = ProtoBuf.Serializer.DeepClone(oriData);
            int index = 0;
            pbRole role = null;
            #region 更新角色转向
            // Only layers with a row in RotateFaceFace turn a role. The first role whose square_id
            // equals the layer has its tower_toward moved one entry along that row, forward when
            // clockwise and back otherwise, wrapping at both ends. With 4 columns, entry 3 turned
            // clockwise becomes entry 0.
            if (layer < RubikDefine.RotateFaceFace.GetLength(0))
            {
                for (int j = 0; j < newData.role_list.Count; j++)
                {
                    int? towerId = newData.role_list[j].square_id;
                    if (towerId == layer && towerId != null)
                    {
                        role = newData.role_list[j];
                        break;
                    }
                }
                if (role != null)
                {
                    int size = RubikDefine.RotateFaceFace.GetLength(1);
                    for (int k = 0; k < size; k++)
                    {
                        if (RubikDefine.RotateFaceFace[layer, k] == role.tower_toward.Value)
                        {
                            index = k;
                            if (clockwise)
                            {
                                index++;
                            }
                            else
                            {
                                index--;
                            }
                            if (index >= size)
                            {
                                index = 0;
                            }
                            else if (index < 0)
                            {
                                index = size - 1;
                            }
                            role.tower_toward = RubikDefine.RotateFaceFace[layer, index];
                            break;
                        }
                    }
                }
            }
            #endregion

            #region 更新方格数据
            newData.fight_cmd = new pbFightCmd();
            newData.fight_cmd.act = 1;
            newData.fight_cmd.square_id = layer;
            newData.fight_cmd.clock_wise = clockwise;
            // The simulated command carries act 1, the layer, the direction, and RotateIndex in
            // client_params[0], the slot HandleUpdateData checks.
            newData.fight_cmd.client_params.Add(InputMgr.Instance.RotateIndex);
            UserModel model = PresenterMgr.Instance.GetPresenter<UserPresent>(PresenterMgr.USER_PRESENTER).GetModel();
            newData.fight_cmd.user_id = model.GetUserId();
            newData.fight_cmd.effect_list = new pbFightEffectList();
            // 添加技能使用次数
            pbFightEffect bef = new pbFightEffect();
            // Charges one use of the rotation item, with the first role in the list as target.
            bef.type = (int)FightEffectType.UseItem;
            bef.target_id = newData.role_list[0].user_id;
            bef.args.Add((int)PropType.Rotation);
            bef.args.Add(1);
            newData.fight_cmd.effect_list.list.Add(bef);
            // Rotating a layer shifts its faces by two positions, wrapping by the face count.
            // Clockwise, face i takes what was at i + 2; counter-clockwise, what was at i - 2.
            // With 8 faces turned clockwise, face 7 takes old face 1. Reading from the deep-copied
            // tempFaces keeps already shifted entries from being read twice, and each moved face
            // takes its new position as id.
            if (layer < newData.square_list.Count)
            {
                List<pbFace> oriFaces = newData.square_list[layer].face_list;
                List<pbFace> tempFaces = ProtoBuf.Serializer.DeepClone(oriFaces);
                index = 0;
                for (int i = 0; i < oriFaces.Count; i++)
                {
                    if (clockwise)
                    {
                        index = i + 2;
                    }
                    else
                    {
                        index = i - 2;
                    }
                    if (index >= oriFaces.Count)
                    {
                        index = index - oriFaces.Count;
                    }
                    else if (index < 0)
                    {
                        index = index + oriFaces.Count;
                    }
                    oriFaces[i] = tempFaces[index];
                    oriFaces[i].id = i;

                }
            }
            #endregion
            int oriLayer = 0;
            int desLayer = 0;
            // The AllRotateLayerFaceRefresh entry for (layer, direction) gives source and
            // destination layers plus paired face index arrays. Each listed face of oriLayer moves
            // to its paired slot on desLayer and takes that slot as id. Its old slot gets an empty
            // face with no item and no trap.
            oriLayer = RubikDefine.AllRotateLayerFaceRefresh[new RotateLayerParam(layer, clockwise)].oriLayer;
            desLayer = RubikDefine.AllRotateLayerFaceRefresh[new RotateLayerParam(layer, clockwise)].desLayer;
            RotateLayerRefreshFaceParam allFaces = RubikDefine.AllRotateLayerFaceRefresh[new RotateLayerParam(layer, clockwise)];
            for (int i = 0; i < allFaces.desFaces.Length; i++)
            {
                newData.square_list[desLayer].face_list[allFaces.desFaces[i]] = newData.square_list[oriLayer].face_list[allFaces.oriFaces[i]];
                newData.square_list[desLayer].face_list[allFaces.desFaces[i]].id = allFaces.desFaces[i];
                newData.square_list[oriLayer].face_list[allFaces.oriFaces[i]] = new pbFace();
                newData.square_list[oriLayer].face_list[allFaces.oriFaces[i]].id = allFaces.oriFaces[i];
                newData.square_list[oriLayer].face_list[allFaces.oriFaces[i]].prop = 0;
                newData.square_list[oriLayer].face_list[allFaces.oriFaces[i]].event_prop = 0;
            }

            p._pve_Data.Add(newData);

            // 地形触发
            role = null;
            int ep = 0;
            // After the move, each role's face is checked for a trap by list position. A trap adds
            // an EmbedTrigger effect from the first role to that role, with the trap value as
            // argument, and is cleared so it fires once.
            for (int i = 0; i < newData.role_list.Count; i++)
            {
                role = newData.role_list[i];
                ep = newData.square_list[role.square_id.Value].face_list[newData.role_list[i].face_id.Value].event_prop.GetValueOrDefault();
                if (ep > 0)
                {
                    bef = new pbFightEffect();
                    bef.type = (int)FightEffectType.EmbedTrigger;
                    bef.user_id = newData.role_list[0].user_id;
                    bef.target_id = newData.role_list[i].user_id;
                    bef.args.Add(ep);
                    newData.fight_cmd.effect_list.list.Add(bef);
                    newData.square_list[role.square_id.Value].face_list[newData.role_list[i].face_id.Value].event_prop = 0;
                }
            }
            p._pve_Data.Add(newData);
            presenter.GetModel().S2C_FightUpdate(newData);
        }
        #endregion

        /// <summary>
        /// Outside Guide battles, a missing rotate index, or one that fails the input check for
        /// that user, forces CheckRotateException before the confirmed rotation is animated.
        /// </summary>
        public override void HandleUpdateData(pbRubikCube data)
        {
            pbFightCmd cmd = data.fight_cmd;
            if (BattleManager.battleType != BattleType.Guide)
            {
                if (cmd.client_params == null || cmd.client_params.Count <= 0)
                {
                    // 容错，强行转动
                    RubikMgr.Instance.RubikInstance.CheckRotateException();
                }
                else
                if (!InputMgr.Instance.CheckRotateInput(cmd.user_id.Value, cmd.client_params[0]))
                {
                    // 是主动转动，做下容错防止有主动转动没执行
                    RubikMgr.Instance.RubikInstance.CheckRotateException();
                }
            }
            
            _data = data;
            // Opens the delayed-package phase; UpdateRotateInfo, run as RotateLayer's callback,
            // closes it with DealDelayPackage.
            FightCmdMgr.Instance.BeginDelayPackage();
            RubikMgr.Instance.RubikInstance.RotateLayer(
                data.fight_cmd.square_id.Value, 
                data.fight_cmd.clock_wise.Value, 
                _doneAction);
            SoundMgr.Instance.PlaySoundEffect(40003);

        }

        /// <summary>
        /// Works on the stored _data. Outside PvE, effects are applied before face items are
        /// refreshed and delayed packages released. In PvE they are applied after DealDelayPackage
        /// and followed by the RotateConfirm trigger. Every face with both an id and a prop is sent
        /// to UpdateLayerFaceItem with its square id.
        /// </summary>
        private void UpdateRotateInfo()
        {
            // 处理技能及地形信息
            if (BattleManager.Instance.CurrentBattle.Type != BattleType.Pve &&
                _data.fight_cmd != null &&
                _data.fight_cmd.effect_list != null)
            {
                CommandEffectMgr.Instance.ExecCommandEffect(
                this._data.fight_cmd.effect_list.list,
                copy: true, stageSwitch: false,
                source: EffectSource.Normal);
            }

            foreach (pbSquare square in _data.square_list)
            {
                int squareId = square.id.Value;
                foreach (pbFace face in square.face_list)
                {
                    if (!face.id.HasValue)
                    {
                        continue;
                    }
                    int faceId = face.id.Value;
                    if (face.prop.HasValue)
                    {
                        int itemId = face.prop.Value;
                        RubikMgr.Instance.RubikInstance.UpdateLayerFaceItem(squareId, faceId, itemId, 0);
                    }
                }
            }
            FightCmdMgr.Instance.DealDelayPackage();
            if (BattleManager.Instance.CurrentBattle.Type == BattleType.Pve)
            {
                CommandEffectMgr.Instance.ExecCommandEffect(
                this._data.fight_cmd.effect_list.list,
                copy: true, stageSwitch: false,
                source: EffectSource.Normal);
                TriggerMgr.Instance.TryTriggerByEvent(TriggerEventType.RotateConfirm);
            }
        }
    }
}
