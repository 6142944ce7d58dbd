/*
 * Presenter for the gacha screen: it counts gacha entries the player owns, using the prefab
 * presenter's hero set and the fight setting's tower and dice lists. It refreshes the gacha view
 * when that view exists.
 */
using System.Collections.Generic;

namespace ELMEREX
{
    public class NiuDanPresent : Presenter
    {
        public string lastView;
        public override bool Open()
        {
            return true;
        }

        /// <summary>
        /// Counts Data.Gachas keys found among owned heroes, towers or dice. Each key counts once
        /// even if it appears in several lists, and 0 is returned when there is no fight setting.
        /// </summary>
        public int GetNotHaveNiuDanCount()
        {
            PrefabPresent pp = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab");
            protobuf.pbFightSetting fs = pp.GetModel().GetFightSetting();
            int num = 0;
            if(fs == null)
            {
                return num;
            }
            foreach (KeyValuePair<int,config_gacha> kv in Data.Gachas)
            {
                if(pp.HasHero.Contains(kv.Key) || fs.tower_list.Contains(kv.Key) || fs.dice_list.Contains(kv.Key))
                {
                    num++;
                }
            }
            return num;
        }

        public NiuDanModel GetModel()
        {
            return model as NiuDanModel;
        }

        public void RefreshNiuDanView()
        {
            NiuDanView nv = GetView("niudan") as NiuDanView;
            if(nv != null)
            {
                nv.RefreshView();
            }
        }
    }
}
