/*
 * Fetches and caches the season shop and handles purchases. A shop info response either stores the
 * first snapshot or merges goods into it by id. It then refreshes the open shop view or opens the
 * view. A purchase response shows the bought item from the fight shop config and requests the shop
 * info again, so every purchase ends with a merged refresh and the shop on screen.
 */
using protobuf;
using System.Collections.Generic;
using System.IO;
using TinyNet;

namespace ELMEREX
{
    public class SeasonShopModel : IModel
    {
        #region Message_ID
        // 战令商店信息
        private const int FightShopInfo = 5001;
        // 战令商店购买
        private const int FightShopBuy = 5002;
        #endregion

        private Presenter m_presenter;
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
        /// Held shop state. After the first response, goods are merged into it by id and are never
        /// removed.
        /// </summary>
        public pbFightShopInfo ShopData;

        public string Name
        {
            get
            {
                return "seasonshop";
            }
        }

        public void Clear()
        {

        }

        public void Init()
        {

        }

        public void RegistNetMessage()
        {
            NetMessageManager.registMessage(FightShopInfo, "S2C_FightShopInfo", this);
            NetMessageManager.registMessage(FightShopBuy, "S2C_FightShopBuy", this);
        }

        public void SendNetMsg(short msgid)
        {
        }

        public void PreViewData(string[] param)
        {
        }

        #region 赛季商店
        /// <summary>
        /// 获取赛季商店
        /// </summary>
        public void C2S_FightShopInfo()
        {
            BinaryWriter writer = GameNetManager.BeginSend(FightShopInfo, ClientType.Game, PackageType.RC4);
            GameNetManager.EndSend(ClientType.Game, true);
        }

        public void S2C_FightShopInfo(pbFightShopInfo fsi)
        {
            // Goods are matched by id: a known item is updated in place by Util.IncUpdateData and
            // an unknown one is appended. Goods missing from the response stay as they were.
            if (ShopData == null)
            {
                ShopData = fsi;
            }
            else
            {
                for (int i=0;i<fsi.goods_list.Count;i++)
                {
                    pbFightShopGoods pfs = fsi.goods_list[i];
                    pbFightShopGoods goods = ShopData.goods_list.Find(s => s.id == pfs.id);
                    if (goods != null)
                    {
                        Util.IncUpdateData(goods, pfs);
                    }
                    else
                    {
                        ShopData.goods_list.Add(pfs);
                    }
                }
            }

            // Every shop info response ends with the shop shown: refreshed if the presenter has an
            // open view, otherwise opened.
            if (presenter.HasOpenView())
            {
                SeasonShopView sv = presenter.GetView("seasonshop") as SeasonShopView;           
                if (sv != null)
                {
                    sv.Refresh();
                }
            }
            else
            {
                presenter.OpenView("seasonshop");
            }
        }

        public void C2S_FightShopBuy(pbFightShopBuy fsb)
        {
            BinaryWriter writer = GameNetManager.BeginSend(FightShopBuy, ClientType.Game, PackageType.RC4);
            ProtoBuf.Serializer.Serialize(writer.BaseStream, fsb);
            GameNetManager.EndSend(ClientType.Game, true);

            // The coin channel is set to the season shop after the buy request has been written.
            ThinkingGameInterface.CoinChannel = Coin_Channel.SessonShop;
        }

        /// <summary>
        /// The bought item comes from the config entry for the goods id, with item[0] as the item
        /// id and item[1] as the count. With no config entry no popup appears, but shop info is
        /// requested again either way.
        /// </summary>
        public void S2C_FightShopBuy(pbFightShopBuy fsb)
        {
            config_fight_shop cfs;
            if (Data.Fight_shops.TryGetValue(fsb.id.Value,out cfs))
            {
                NoticePresent np = PresenterMgr.Instance.GetPresenter<NoticePresent>("notice");
                List<pbRewardItem> items = new List<pbRewardItem>();
                pbRewardItem item = new pbRewardItem();
                item.base_id = cfs.item[0];
                item.num = cfs.item[1];
                items.Add(item);
                np.ShowGetRewardView(items);
            }

            C2S_FightShopInfo();
        }
        #endregion
    }
}
