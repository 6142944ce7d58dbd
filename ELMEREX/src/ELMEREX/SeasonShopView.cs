/*
 * Builds the season shop list. It takes the goods the server sent, keeps those that have both a
 * shop config and a level config, and groups them by required level in ascending order. For each
 * good it clones a hidden template row into the scroll view content. A row shows the item, price,
 * remaining limits, a lock overlay, and either a buy button or a disabled label, with owned
 * heroes, dice, towers and skins marked as already had. The buy button's row is named after the
 * shop id, which BuyItem parses back, checks against tickets and level, and confirms in a dialog
 * before asking the model to send the purchase.
 */
using System.Collections.Generic;
using protobuf;
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
    /// <summary>
    /// InitOnce and every list build use the presenter, root and model cast or fetched in Init, so
    /// these casts must match the types the view is created with.
    /// </summary>
    public class SeasonShopView : BaseView
    {
        private SeasonShopPresent _present;
        SeasonShopRoot _sRoot;
        SeasonShopModel _model;

        public SeasonShopView() { }

        /// <summary>
        /// Base Init runs first with the same presenter and root; InitOnce then wires the open and
        /// close events and the close button objs[0] once for this instance.
        /// </summary>
        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            var ret = base.Init(name, pre, root);

            _present = pre as SeasonShopPresent;
            _sRoot = root as SeasonShopRoot;
            InitOnce();
            return ret;
        }

        void InitOnce()
        {
            // ShopData is read from this model on every rebuild, so the model is fetched once
            // here.
            _model = _present.GetModel<SeasonShopModel>();

            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;

            RigisterButtonObjectEvent(_sRoot.objs[0], OnClose);
        }

        /// <summary>
        /// Each open rebuilds the whole goods list from the model's current shop data.
        /// </summary>
        void OnViewOpen(BaseView v)
        {
            Init();
        }

        void OnClose(GameObject g)
        {
            
            Close();
        }

        void OnViewClose(BaseView v)
        {
        }

        #region View Logic

        /// <summary>
        /// Every row cloned by Init is kept here so the next build can destroy it; without this,
        /// each reopen or Refresh would stack another full copy of the rows under the content.
        /// </summary>
        private List<GameObject> _caches = new List<GameObject>();
        /// <summary>
        /// Rebuilds every row in four passes: destroy old clones, group valid goods by level, sort
        /// the levels, then clone and fill one row per good. Refresh and opening the view both call
        /// it.
        /// </summary>
        public void Init()
        {
            for (int i = 0; i < _caches.Count; i++)
            {
                GameObject.Destroy(_caches[i]);
            }
            _caches.Clear();
            // The template row stays hidden and is only used as a clone source; the clones are
            // activated one by one.
            _sRoot.allItemChildren[0].gameObject.SetActive(false);
            var sPresent = PresenterMgr.Instance.GetPresenter<SeasonPresent>("season");
            var sModel = sPresent.GetModel<SeasonModel>();
            // Ticket is nullable, and a null value concatenated with an empty string prints as
            // empty text rather than zero.
            _sRoot.allItemChildren[1].textList[0].text = sModel.FightSeasonInfo.ticket + string.Empty;
            _sRoot.allItemChildren[1].imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite(AssetBundleName.UI_COMMON, Data.Items[5].icon);
            config_fight_shop cfs = null;
            config_fight_level cfl = null;
            config_fight_level cflc = null;
            // The player's current level comes from the season's best score, with a missing score
            // taken as 0; each row compares against it to decide the lock overlay.
            cflc = Data.GetCurrentLv(sModel.FightSeasonInfo.max_score.GetValueOrDefault());
            GameObject cItem = null;
            // Example: goods A at level 3, B at level 1 and C at level 3 give {3:[A,C], 1:[B]};
            // after sorting the keys to [1,3], the rows appear as B, A, C, keeping the server
            // order within a level.
            var ListDic = new Dictionary<int, List<pbFightShopGoods>>();
            for (int i = 0; i < _model.ShopData.goods_list.Count; i++)
            {
                var tmp = _model.ShopData.goods_list[i];
                // Goods missing from either config table are dropped here and never get a row.
                if (!Data.Fight_shops.TryGetValue(tmp.id.GetValueOrDefault(), out cfs))
                    continue;
                if (!Data.Fight_levels.TryGetValue(cfs.level_id, out cfl))
                    continue;
                if (!ListDic.ContainsKey(cfs.level_id))
                {
                    ListDic.Add(cfs.level_id, new List<pbFightShopGoods>() { tmp });
                }
                else
                {
                    ListDic[cfs.level_id].Add(tmp);
                }
            }
            var prefab = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab");
            var prefabModel = prefab.GetModel();
            var fightsetting = prefabModel.GetFightSetting();

            // Dictionary key order is not sorted, so the keys are copied and sorted to list
            // lower-level goods first.
            var lv = new List<int>(ListDic.Keys);
            lv.Sort();

            for (int i = 0; i < lv.Count; i++)
            {
                var goods = ListDic[lv[i]];

                for (int j = 0; j < goods.Count; j++)
                {
                    var tmp = goods[j];
                    // These lookups find their entries because the grouping loop kept only goods
                    // present in both tables.
                    Data.Fight_shops.TryGetValue(tmp.id.GetValueOrDefault(), out cfs);
                    Data.Fight_levels.TryGetValue(cfs.level_id, out cfl);
                    cItem = Object.Instantiate(_sRoot.allItemChildren[0].gameObject);
                    _caches.Add(cItem);
                    cItem.SetActive(true);
                    // Passing false keeps the clone's local layout values instead of converting
                    // its world position under the new parent.
                    cItem.transform.SetParent(_sRoot.ScrollView.transform.Find("Viewport/Content"), false);
                    cItem.transform.localScale = Vector3.one;
                    var child = cItem.GetComponent<ItemChildren>();
                    child.imgList[2].overrideSprite = ResourceManager.Instance.LoadSprite(AssetBundleName.UI_COMMON, cfl.ico + "_b");
                    // The lock overlay objList[3] shows when the player's level id is below the
                    // good's level id; for example, current level 4 and good level 5 shows it, and
                    // level 5 against 5 hides it.
                    if (cflc.id >= cfl.id)
                    {
                        child.objList[3].SetActive(false);
                    }
                    else
                    {
                        child.objList[3].SetActive(true);
                    }
                    // This sets the row object's name to the shop id; BuyItem reads it from the
                    // button's parent, so the buy button must stay a direct child of the row.
                    child.name = tmp.id + string.Empty;
                    child.textList[0].Format("season_shoplimit", tmp.left_num);
                    // Both state objects start hidden (buy button objList[1], disabled label
                    // objList[2]); exactly one is then turned on by the limit checks below.
                    child.objList[1].SetActive(false);
                    child.objList[2].SetActive(false);
                    // Personal remaining count over the per-player allowance, e.g. 2/5.
                    child.textList[1].text = tmp.single_left_num + "/" + cfs.single_times;

                    // With max_num 0 the overall stock text is hidden, and only the personal count
                    // decides between buy and no times.
                    if (cfs.max_num == 0)
                    {
                        child.textList[0].transform.parent.gameObject.SetActive(false);
                        if (tmp.single_left_num.HasValue && tmp.single_left_num <= 0)
                        {
                            child.objList[2].SetActive(true);
                            child.objList[2].GetComponentInChildren<Text>().SetText("season_shop_notimes");                         
                        }
                        else
                        {
                            child.objList[1].SetActive(true);
                        }
                    }
                    else
                    {
                        child.textList[0].transform.parent.gameObject.SetActive(true);
                        // Overall stock is checked before the personal count, so when both are
                        // zero the row shows no left rather than no times.
                        if (tmp.left_num.HasValue && tmp.left_num <= 0)
                        {
                            child.objList[2].SetActive(true);
                            child.objList[2].GetComponentInChildren<Text>().SetText("season_shop_noleft");
                        }
                        else if (tmp.single_left_num.HasValue && tmp.single_left_num <= 0)
                        {
                            child.objList[2].SetActive(true);
                            child.objList[2].GetComponentInChildren<Text>().SetText("season_shop_notimes");
                        }
                        else
                        {
                            child.objList[1].SetActive(true);
                        }
                    }

                // item is [targetId, count]; the target id's type picks which table supplies the
                // icon. A count of 1 shows no number, so [id, 1] shows "" and [id, 10] shows "10".
                switch (GameUtil.GetType(cfs.item[0]))
                {
                    case ShopType.Item:

                        Data.Items.TryGetValue(cfs.item[0], out config_item item);
                        if (item != null)
                        {
                            child.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite(
                            AssetBundleName.UI_COMMON, item.icon);
                            child.textList[2].text = cfs.item[1] == 1 ? string.Empty : cfs.item[1] + string.Empty;
                        }
                        break;
                    case ShopType.Consume:
                        Data.Consume_props.TryGetValue(cfs.item[0], out config_consume_prop item2);
                        if (item2 != null)
                        {
                            child.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite(
                                AssetBundleName.UI_COMMON, item2.icon);
                            child.textList[2].text = cfs.item[1] == 1 ? string.Empty : cfs.item[1] + string.Empty;
                        }

                        break;
                    case ShopType.Hero:
                        Data.Players.TryGetValue(cfs.item[0], out config_player p);
                        if (p != null)
                        {
                            child.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite(
                                AssetBundleName.UI_COMMON, p.small_photo);
                            child.textList[2].text = cfs.item[1] == 1 ? string.Empty : cfs.item[1] + string.Empty;
                            // The already had label replaces the buy button only while the button
                            // is active, so a sold-out or no-times label set above keeps priority.
                            if (child.objList[1].activeInHierarchy &&
                                prefab.HasHero.Contains(p.id))
                            {
                                child.objList[1].SetActive(false);
                                child.objList[2].SetActive(true);
                                child.objList[2].GetComponentInChildren<Text>().SetText("season_shop_had");
                            }

                        }
                        break;
                    case ShopType.Dice:
                        Data.Fight_dices.TryGetValue(cfs.item[0], out config_fight_dice d);
                        if (d != null)
                        {
                            child.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite(
                                AssetBundleName.UI_COMMON, d.small_photo);
                            child.textList[2].text = cfs.item[1] == 1 ? string.Empty : cfs.item[1] + string.Empty;
                            if (child.objList[1].activeInHierarchy &&
                                fightsetting.dice_list.Contains(d.id))
                            {
                                child.objList[1].SetActive(false);
                                child.objList[2].SetActive(true);
                                child.objList[2].GetComponentInChildren<Text>().SetText("season_shop_had");
                            }
                        }
                        break;
                    case ShopType.Tower:
                        Data.Towers.TryGetValue(cfs.item[0], out config_tower t);
                        if (t != null)
                        {
                            child.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite(
                                AssetBundleName.UI_COMMON, t.small_photo);
                            child.textList[2].text = cfs.item[1] == 1 ? string.Empty : cfs.item[1] + string.Empty;


                            if (child.objList[1].activeInHierarchy &&
                                prefab.HasHero.Contains(t.id))
                            {
                                child.objList[1].SetActive(false);
                                child.objList[2].SetActive(true);
                                child.objList[2].GetComponentInChildren<Text>().SetText("season_shop_had");
                            }
                        }
                        break;
                    case ShopType.Skin:
                        Data.Player_skins.TryGetValue(cfs.item[0], out config_player_skin s);
                        if (s != null)
                        {
                            child.imgList[0].overrideSprite = ResourceManager.Instance.LoadSprite(
                                AssetBundleName.UI_COMMON, s.icon);
                            child.textList[2].text = cfs.item[1] == 1 ? string.Empty : cfs.item[1] + string.Empty;
                            if (child.objList[1].activeInHierarchy)
                            {
                                // Skins owned across all heroes are merged into one list so a
                                // single Contains decides ownership.
                                var sl = new List<int>();
                                foreach (var skins in prefab.HeroHasSkins.Values)
                                {
                                    sl.AddRange(skins);
                                }

                                if (sl.Contains(s.id))
                                {
                                    child.objList[1].SetActive(false);
                                    child.objList[2].SetActive(true);
                                    child.objList[2].GetComponentInChildren<Text>().SetText("season_shop_had");
                                }

                            }
                        }
                        break;
                }
                  
                    // price is [currencyItemId, amount]; the icon and amount are filled only when
                    // the currency item exists in the items table.
                    Data.Items.TryGetValue(cfs.price[0],out config_item item3);
                    if (item3 != null)
                    {
                        child.imgList[1].overrideSprite = ResourceManager.Instance.LoadSprite(
                            AssetBundleName.UI_COMMON, item3.icon);
                        child.textList[3].text = cfs.price[1] + string.Empty;
                    }

                    // BuyItem is registered on each new clone's button; old clones and their
                    // buttons are destroyed at the start of the next build.
                    RigisterButtonObjectEvent(child.objList[1], BuyItem);
                }
            }
        }

        /// <summary>
        /// Runs on a buy click: parse the id, refuse with a tip if tickets or level are too low,
        /// otherwise show a confirm dialog whose confirm action sends the purchase.
        /// </summary>
        void BuyItem(GameObject g)
        {
            // A row name that does not parse as an int makes the click do nothing.
            if (int.TryParse(g.transform.parent.name, out int id))
            {
                var tips = PresenterMgr.Instance.GetPresenter<TipsPresent>("tips");
                TipsParam param = new TipsParam();

                var sPresent = PresenterMgr.Instance.GetPresenter<SeasonPresent>("season");
                var sModel = sPresent.GetModel<SeasonModel>();
                // Indexers are used here, so the id from the row name is expected to exist in
                // Fight_shops, as Init only creates rows for such ids.
                var configItem = Data.Fight_shops[id];
                // A missing ticket count is taken as 0; for example, 30 tickets against a price of
                // 50 shows the not-enough tip and stops.
                if (sModel.FightSeasonInfo.ticket.GetValueOrDefault() < configItem.price[1])
                {
                    param.Key = "season_shop_not_enough";
                    tips.ShowTip(param);
                    return;
                }

                var currentLevel = Data.GetCurrentLv(sModel.FightSeasonInfo.max_score.GetValueOrDefault());
                // Same level rule as the lock overlay: the level id from the best score must reach
                // the good's level id, and the tip names the required level.
                if (currentLevel.id < configItem.level_id)
                {
                    param.Key = "season_shop_level_low";
                    var limit = Data.Fight_levels[configItem.level_id];
                    param.Formats = new object[] { Data.GetLanguageValue(limit.ico_des) };
                    tips.ShowTip(param);
                    return;
                }

                // The dialog format arguments are price amount, currency name, count and target
                // name; only items pass their count, and every other type passes an empty string
                // there.
                var match1 = GameUtil.GetType(configItem.item[0]);
                var s3 = Data.Items[configItem.price[0]];
                string price = Data.GetLanguageValue(s3.name);
                param.Key = "season_shop_tip";
                switch (match1)
                {
                    case ShopType.Dice:
                        var n3 = Data.Fight_dices[configItem.item[0]];
                        param.Formats = new object[]
                        {configItem.price[1], price, string.Empty, Data.GetLanguageValue(n3.name)};
                        break;
                    case ShopType.Hero:
                        var n1 = Data.Players[configItem.item[0]];
                        param.Formats = new object[]
                            {configItem.price[1], price, string.Empty, Data.GetLanguageValue(n1.name)};
                        break;
                    case ShopType.Item:
                        var n2 = Data.Items[configItem.item[0]];
                        param.Formats = new object[]
                            {configItem.price[1], price, configItem.item[1], Data.GetLanguageValue(n2.name)};
                        break;
                    case ShopType.Skin:
                        var n4 = Data.Player_skins[configItem.item[0]];
                        param.Formats = new object[]
                            {configItem.price[1], price, string.Empty, Data.GetLanguageValue(n4.name)};
                        break;
                    case ShopType.Tower:
                        var n5 = Data.Towers[configItem.item[0]];
                        param.Formats = new object[]
                        {configItem.price[1], price, string.Empty, Data.GetLanguageValue(n5.name)};
                        break;
                    case ShopType.Consume:
                        var config = Data.Consume_props[configItem.item[0]];
                        param.Formats = new object[]
                        {configItem.price[1], price, string.Empty, Data.GetLanguageValue(config.name)};
                        break;
                }

                // The shop id is captured by the closure; only state 0 from the dialog sends the
                // purchase request, and any other state closes without action.
                param.Type = TipsType.DialogWithConfirmCancel;
                param.OnClickAction = state =>
                {
                    if (state == 0)
                    {
                        pbFightShopBuy action = new pbFightShopBuy();
                        action.id = id;
                        _model.C2S_FightShopBuy(action);
                    }
                };
                tips.ShowTip(param);
            }
        }
        #endregion

        /// <summary>
        /// Only the ticket text is updated from the season model; the rows are not rebuilt.
        /// </summary>
        public void UpdateTickets()
        {
            var sPresent = PresenterMgr.Instance.GetPresenter<SeasonPresent>("season");
            var sModel = sPresent.GetModel<SeasonModel>();
            _sRoot.allItemChildren[1].textList[0].text = sModel.FightSeasonInfo.ticket + string.Empty;
        }

        /// <summary>
        /// A full rebuild through Init, which also clears the old clones first.
        /// </summary>
        public void Refresh()
        {
            Init();
        }
    }
}
