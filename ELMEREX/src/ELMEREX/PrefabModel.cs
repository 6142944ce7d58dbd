/*
 * Client-side handling of the formation (fight setting) messages, along with skin change, lottery
 * and consumable-prop messages exchanged with the game server. Each C2S_ method opens a packet
 * with GameNetManager.BeginSend under one of the message ids held in the Int16 fields, may
 * serialize a protobuf body into it, and closes it with EndSend. RegistNetMessage pairs the same
 * ids with the names of the S2C_ handlers. Those handlers either update local state (the working
 * fightSetting, its serverFightSetting copy, allConsumeProp) or forward the reply through
 * MessageCenter.SendMessage. S2C_PrefabChange merges into fightSetting, so it relies on
 * S2C_SeePrefab having set it first.
 */
using System;
using System.IO;
using System.Collections.Generic;
namespace ELMEREX
{

    /// <summary>
    /// 布阵功能前端协议mvc实现
    /// </summary>
    public class PrefabModel : IModel
    {
        /// <summary>
        /// 布阵值
        /// </summary>
        private protobuf.pbFightSetting fightSetting;
        /// <summary>
        /// 服务器布阵值
        /// </summary>
        private protobuf.pbFightSetting serverFightSetting;
        /// <summary>
        /// presenter
        /// </summary>
        private Presenter m_presenter;
        /// <summary>
        /// 变阵
        /// </summary>
        private Int16 PrefabChange = 3002;

        /// <summary>
        /// 查看布阵
        /// </summary>
        private Int16 SeePrefab = 3001;
        /// <summary>
        /// 购买布阵
        /// </summary>
        private Int16 BuyPrefab = 3003;
        /// <summary>
        /// 重置布阵
        /// </summary>
        private Int16 PrefabReset = 3005;
        /// <summary>
        /// 换皮
        /// </summary>
        private Int16 ChangeSkin = 3006;
        //请求抽奖信息
        private Int16 LotteryInfo = 3030;
        //请求抽奖
        private Int16 Lottery = 3031;
        /// <summary>
        /// 初始化消耗品列表信息
        /// </summary>
        private Int16 ConsumePropInit = 3021;
        /// <summary>
        ///更新消耗品列表信息
        /// </summary>
        private Int16 ConsumePropChange = 3022;
        /// <summary>
        /// Consumable props keyed by prop id, filled by S2C_ConsumePropInit and
        /// S2C_ConsumePropChange; Clear leaves it untouched, so entries persist until overwritten
        /// by a later message with the same id.
        /// </summary>
        public Dictionary<int, protobuf.pbBagConsumeProp> allConsumeProp = new Dictionary<int, protobuf.pbBagConsumeProp>();
        public PrefabModel() { }
        /// <summary>
        /// 得到当前布阵
        /// </summary>
        public protobuf.pbFightSetting GetFightSetting()
        {
            // Returns the live object rather than a copy, and it is null until S2C_SeePrefab runs;
            // edits made through it are exactly what C2S_PrefabChange will serialize and send.
            return fightSetting;
        }
        #region IModel 成员

        /// <summary>
        /// presenter
        /// </summary>
        public Presenter presenter
        {
            get
            {
                return m_presenter;
            }
            set
            {
                m_presenter = value;
            }
        }
        /// <summary>
        /// model name
        /// </summary>
        public String Name
        {
            // Fixed key "prefab" that identifies this model; PveModel and RoleModel use "pve" and
            // "role".
            get { return "prefab"; }
        }
        /// <summary>
        /// 清理
        /// </summary>
        public void Clear()
        {

        }
        /// <summary>
        /// 加载数据
        /// </summary>
        public void Init()
        {
        }
        /// <summary>
        /// 注册协议
        /// </summary>
        public void RegistNetMessage()
        {
            // Each string matches the name of an S2C_ method below; ConsumePropInit and
            // ConsumePropChange are receive-only, with no C2S_ sender in this class.
            NetMessageManager.registMessage(PrefabChange, "S2C_PrefabChange", this);
            NetMessageManager.registMessage(SeePrefab, "S2C_SeePrefab", this);
            NetMessageManager.registMessage(BuyPrefab, "S2C_BuyPrefab", this);
            NetMessageManager.registMessage(PrefabReset, "S2C_PrefabReset", this);
            NetMessageManager.registMessage(LotteryInfo, "S2C_LotteryInfo", this);
            NetMessageManager.registMessage(Lottery, "S2C_LotteryBuy", this);
            NetMessageManager.registMessage(ConsumePropInit, "S2C_ConsumePropInit", this);
            NetMessageManager.registMessage(ConsumePropChange, "S2C_ConsumePropChange", this);
            NetMessageManager.registMessage(ChangeSkin, "S2C_ChangeSkin", this);
        }


        #endregion
        ///<summary> 
        /// 发送协议
        /// </summary>
        public void SendNetMsg(Int16 msgid)
        {

        }

        public void PreViewData(string[] param)
        {

        }
        #region 游戏应用
        /// <summary>
        /// 发送布阵
        /// </summary>
        public void C2S_PrefabChange()
        {
            // Sends the whole working fightSetting, including local edits the server has not yet
            // confirmed; serverFightSetting only changes when the reply arrives in
            // S2C_PrefabChange.
            BinaryWriter writer = GameNetManager.BeginSend(PrefabChange, TinyNet.ClientType.Game, TinyNet.PackageType.RC4);
            ProtoBuf.Serializer.Serialize<protobuf.pbFightSetting>(writer.BaseStream, fightSetting);
            GameNetManager.EndSend(TinyNet.ClientType.Game, true);
        }
        /// <summary>
        /// 保存布阵
        /// </summary>
        /// <param name="fs"></param>
        public void S2C_PrefabChange(protobuf.pbFightSetting fs)
        {
            // Captures the hero, tower and dice ids from before the merge so they can be compared
            // with the reply afterwards; absent nullable fields read as 0.
            int heroId = 0, towerId = 0, diceId = 0;
            //记录修改的值
            if (serverFightSetting != null)
            {
                // The server copy is preferred as the baseline because fightSetting may already
                // hold unsent local edits.
                heroId = serverFightSetting.hero.GetValueOrDefault();
                towerId = serverFightSetting.tower.GetValueOrDefault();
                diceId = serverFightSetting.dice.GetValueOrDefault();
            }
            else
            {
                heroId = fightSetting.hero.GetValueOrDefault();
                towerId = fightSetting.tower.GetValueOrDefault();
                diceId = fightSetting.dice.GetValueOrDefault();
            }
            // Merges the reply into the working setting in place; the same merge is applied to the
            // server copy below so the two stay aligned.
            Util.IncUpdateData<protobuf.pbFightSetting>(fightSetting, fs, true);
            if (serverFightSetting == null)
            {
                // The first reply without a prior S2C_SeePrefab snapshot makes the server copy a
                // deep clone of the merged working setting, keeping later local edits from
                // touching it.
                serverFightSetting = ProtoBuf.Serializer.DeepClone<protobuf.pbFightSetting>(fightSetting);
            }
            else
            {
                Util.IncUpdateData<protobuf.pbFightSetting>(serverFightSetting, fs, true);
            } 
            // Hero data is refreshed only when the reply actually carries heroes; an empty or
            // absent list leaves ownership and skin data as they were.
            if (fs.hero_list!=null&&fs.hero_list.Count>0)
            {
                Data.InitAllRaceHasRole(fs.hero_list);
                ((m_presenter as PrefabPresent)).UpdateHeroSkin(fs.hero_list);
                ((m_presenter as PrefabPresent)).UpdateHasHero(fs.hero_list);
                ((m_presenter as PrefabPresent)).UpdateHeroHasSkins(fs.hero_list);
            }
            //判断布阵是否修改，这里进行分发
            if (heroId != fs.hero.GetValueOrDefault())
                MessageCenter.SendMessage("RoleChange", new KeyValuesUpdate(string.Empty, fs));
            // Each comparison uses the raw reply field, so if fs omits a field its value reads as
            // 0; for example a previous tower of 5 with tower absent in fs gives 5 != 0 and
            // TowerChange still fires.
            if (towerId != fs.tower.GetValueOrDefault())
                MessageCenter.SendMessage("TowerChange", new KeyValuesUpdate(string.Empty, fs));
            if (diceId != fs.dice.GetValueOrDefault())
                MessageCenter.SendMessage("DiceChange", new KeyValuesUpdate(string.Empty, fs));
            // FightSetting is broadcast on every reply, whether or not any of the three ids
            // changed.
            MessageCenter.SendMessage("FightSetting", new KeyValuesUpdate(string.Empty, fs));
        }
        /// <summary>
        /// 查看布阵
        /// </summary>
        public void C2S_SeePrefab()
        {
            // The request has an empty body; the writer is obtained but nothing is written to it.
            BinaryWriter writer = GameNetManager.BeginSend(SeePrefab, TinyNet.ClientType.Game, TinyNet.PackageType.RC4);
            GameNetManager.EndSend(TinyNet.ClientType.Game, true);
        }
        /// <summary>
        /// 保存干员发送
        /// </summary>
        /// <param name="fs"></param>
        public void S2C_SeePrefab(protobuf.pbFightSetting fs)
        {
            // Keeps the received object itself, so fs and fightSetting are the same instance; the
            // deep clone below gives serverFightSetting its own independent copy.
            fightSetting = fs;
            //存储一份服务器数据
            serverFightSetting = ProtoBuf.Serializer.DeepClone<protobuf.pbFightSetting>(fightSetting);
            //处理干员皮肤数据
            ((m_presenter as PrefabPresent)).UpdateHeroSkin(fs.hero_list);
            ((m_presenter as PrefabPresent)).UpdateHasHero(fs.hero_list);
            //初始化种族拥有的干员数据并且判断是否拥有段位,这里必须放最后
            Data.InitAllRaceHasRole(fs.hero_list);
        }
        /// <summary>
        /// 购买布阵
        /// </summary>
        public void C2S_BuyPrefab(int type, int id)
        {
            // The body is a pbFightSettingBuy carrying only the item type and id to buy.
            BinaryWriter writer = GameNetManager.BeginSend(BuyPrefab, TinyNet.ClientType.Game, TinyNet.PackageType.RC4);
            protobuf.pbFightSettingBuy buyP = new protobuf.pbFightSettingBuy();
            buyP.type = type;
            buyP.id = id;
            ProtoBuf.Serializer.Serialize<protobuf.pbFightSettingBuy>(writer.BaseStream, buyP);
            GameNetManager.EndSend(TinyNet.ClientType.Game, true);
            // The coin channel is set to Laba after the request has been handed to EndSend, not
            // when the reply arrives.
            ThinkingGameInterface.CoinChannel = Coin_Channel.Laba;
        }
        /// <summary>
        /// 回包购买布阵
        /// </summary>
        /// <param name="fs"></param>
        public void S2C_BuyPrefab(protobuf.pbFightSettingBuy fs)
        {
            // The type is turned into a string key and the id is passed as the value; both fields
            // must be present, because Nullable.Value throws when it has no value.
            MessageCenter.SendMessage("BuyPrefab", new KeyValuesUpdate(fs.type.Value + string.Empty, fs.id.Value));
        }
        /// <summary>
        /// 预设布阵重置
        /// </summary>
        public void C2S_PrefabReset()
        {
            // Reset request with an empty body; the reply is handled in S2C_PrefabReset.
            BinaryWriter writer = GameNetManager.BeginSend(PrefabReset, TinyNet.ClientType.Game, TinyNet.PackageType.RC4);
            GameNetManager.EndSend(TinyNet.ClientType.Game, true);
        }
        /// <summary>
        /// 回包预设布阵重置
        /// </summary>
        /// <param name="o"></param>
        public void S2C_PrefabReset(object o)
        {
            // The reply content is ignored and only a PrefabReset notification with no payload is
            // sent.
            MessageCenter.SendMessage("PrefabReset", null);
        }
        /// <summary>
        /// 换皮协议
        /// </summary>
        public void C2S_ChangeSkin(int playerId, int skinId)
        {
            // Reuses the pbHero message as the body, filling only hero_id and skin from the
            // arguments.
            BinaryWriter writer = GameNetManager.BeginSend(ChangeSkin, TinyNet.ClientType.Game, TinyNet.PackageType.RC4);
            protobuf.pbHero hero = new protobuf.pbHero();
            hero.hero_id = playerId;
            hero.skin = skinId;
            ProtoBuf.Serializer.Serialize<protobuf.pbHero>(writer.BaseStream, hero);
            GameNetManager.EndSend(TinyNet.ClientType.Game, true);
        }
        /// <summary>
        /// 换皮返回协议
        /// </summary>
        public void S2C_ChangeSkin(object o)
        {
            // Local fightSetting is not modified here; listeners of WearSkin get no payload and
            // must refresh hero skin data through other messages.
            MessageCenter.SendMessage("WearSkin", null);
        }

        /// <summary>
        /// 请求抽奖信息
        /// </summary>
        public void C2S_LotteryInfo()
        {
            // Empty-body request; the lottery data returns in S2C_LotteryInfo and is forwarded
            // unchanged.
            BinaryWriter writer = GameNetManager.BeginSend(LotteryInfo, TinyNet.ClientType.Game, TinyNet.PackageType.RC4);     
            GameNetManager.EndSend(TinyNet.ClientType.Game, true);
        }
        /// <summary>
        /// 抽奖返回
        /// </summary>
        public void S2C_LotteryInfo(protobuf.pbLotteryInfo o)
        {
            // Forwards the protobuf object as-is under the LotteryInfo message, with an empty key.
            MessageCenter.SendMessage("LotteryInfo", new KeyValuesUpdate(string.Empty, o));
        }


        /// <summary>
        /// 发起抽奖
        /// </summary>
        public void C2S_LotteryBuy()
        {
            // Sent under the Lottery id, which RegistNetMessage maps to S2C_LotteryBuy.
            BinaryWriter writer = GameNetManager.BeginSend(Lottery, TinyNet.ClientType.Game, TinyNet.PackageType.RC4);
            GameNetManager.EndSend(TinyNet.ClientType.Game, true);
        }
        /// <summary>
        /// 抽奖返回
        /// </summary>
        public void S2C_LotteryBuy(protobuf.pbLottery o)
        {
            // Passes the result straight on under the Lottery message; nothing is cached in this
            // model.
            MessageCenter.SendMessage("Lottery", new KeyValuesUpdate(string.Empty, o));
        }
        /// <summary>
        /// 初始化消耗品列表信息
        /// </summary>
        /// <param name="o"></param>
        public void S2C_ConsumePropInit(protobuf.pbBagConsumePropdata o)
        {
            // Upserts each entry without clearing the dictionary first, so props missing from this
            // list but received earlier remain; within one list a repeated id ends with its last
            // entry.
            for (int i = 0; i < o.list.Count; i++)
            {
                if (!allConsumeProp.ContainsKey(o.list[i].id.Value))
                {
                    allConsumeProp.Add(o.list[i].id.Value, o.list[i]);
                }
                else
                {
                    // Replaces the whole stored entry with the received one instead of merging
                    // fields.
                    allConsumeProp[o.list[i].id.Value] = o.list[i];
                }
            }
        }
        /// <summary>
        ///更新消耗品列表信息
        /// </summary>
        /// <param name="o"></param>
        public void S2C_ConsumePropChange(protobuf.pbBagConsumePropdata o)
        {
            // Same upsert as S2C_ConsumePropInit with the branches swapped; an id that is not
            // known yet is added instead of being rejected.
            for (int i = 0; i < o.list.Count; i++)
            {
                if (allConsumeProp.ContainsKey(o.list[i].id.Value))
                {
                    allConsumeProp[o.list[i].id.Value] = o.list[i];
                }
                else
                {
                    allConsumeProp.Add(o.list[i].id.Value, o.list[i]);
                }
            }

        }


        #endregion
    }
}
