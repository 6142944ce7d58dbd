/*
 * Keeps three lazily built views of the player's heroes. HeroSkin maps each configured hero id to
 * its shown skin, starting from the Data.Players defaults. HeroHasSkins maps hero ids to owned
 * skin ids taken from the model's fight setting. HasHero lists heroes whose owned skins include
 * their default skin. Each collection is built on first read and afterwards changes only through
 * its matching Update method, which merges a list of pbHero updates into it.
 */
using System;
using System.Collections.Generic;
using protobuf;
using UnityEngine;

namespace ELMEREX
{
    public class PrefabPresent : Presenter
    {
        /// <summary>
        /// 只用来获取本地英雄数据对比用
        /// </summary>
        Dictionary<int,int> heroSkin;
        public Dictionary<int, int> HeroSkin
        {
            get
            {
                if (heroSkin == null)
                {
                    heroSkin = new Dictionary<int, int>();
                    // Every configured player hero gets an entry here, and UpdateHeroSkin tests
                    // membership against these entries.
                    foreach (var item in Data.Players)
                    {
                        heroSkin.Add(item.Value.id, item.Value.skin);
                    }
                }
                return heroSkin;
            }
        }
        Dictionary<int,List<int>> heroHasSkins;
        public Dictionary<int,List<int>> HeroHasSkins
        {
            get
            {
                if(heroHasSkins == null)
                {
                    heroHasSkins = new Dictionary<int, List<int>>();
                    var fs = GetModel().GetFightSetting();
                    var hl = fs.hero_list;
                    for (int i = 0; i < hl.Count; i++)
                    {
                        // A hero with a null skin_list still gets an empty list, so a lookup by
                        // its id always finds an entry.
                        heroHasSkins[hl[i].hero_id.Value] = new List<int>();
                        if (hl[i].skin_list != null)
                        {
                            heroHasSkins[hl[i].hero_id.Value].AddRange(hl[i].skin_list);
                        }
                    }
                }
                return heroHasSkins;
            }
        }
        List<int> hasHero;
        public List<int> HasHero
        {
            get
            {
                if(hasHero == null)
                {
                    hasHero = new List<int>();
                    var fs = GetModel().GetFightSetting();
                    var hl = fs.hero_list;
                    for (int i = 0; i < hl.Count; i++)
                    {
                        // A hero counts as owned only if its owned skins include its config
                        // default skin. A hero whose skin_list lacks that id is left out.
                        if (hl[i].skin_list.Contains(Data.Players[hl[i].hero_id.Value].skin))
                        {
                            hasHero.Add(hl[i].hero_id.Value);
                        }
                    }
                }
                return hasHero;
            }
        }
        public void UpdateHeroSkin(List<pbHero> allHero)
        {
            for (int i = 0; i < allHero.Count; i++)
            {
                // Updates for heroes missing from the config map are ignored. A skin of 0 or no
                // skin falls back to the config default, so hero 3 with skin 0 goes back to
                // Data.Players[3].skin.
                if (HeroSkin.ContainsKey(allHero[i].hero_id.Value))
                {
                    if (allHero[i].skin.GetValueOrDefault() == 0)
                    {
                        HeroSkin[allHero[i].hero_id.Value] = Data.Players[allHero[i].hero_id.Value].skin;
                    }
                    else
                    {
                        HeroSkin[allHero[i].hero_id.Value] = allHero[i].skin.Value;
                    }
                }
            }
        }

        public void UpdateHasHero(List<pbHero> allHero)
        {
            for (int i = 0; i < allHero.Count; i++)
            {
                // Only adds heroes and never removes them. Heroes already listed are skipped, so
                // each id appears once.
                if (!HasHero.Contains(allHero[i].hero_id.Value))
                {
                    if (allHero[i].skin_list.Contains(Data.Players[allHero[i].hero_id.Value].skin))
                    {
                        HasHero.Add(allHero[i].hero_id.Value);
                    }
                }
            }
        }

        public void UpdateHeroHasSkins(List<pbHero> allHero)
        {
            for (int i = 0; i < allHero.Count; i++)
            {
                // A null or empty skin_list leaves the map unchanged. Known heroes gain only skin
                // ids not yet listed, so [1,2] merged with [2,5] gives [1,2,5]. New heroes get a
                // fresh list holding the update's ids.
                if (allHero[i].skin_list != null && allHero[i].skin_list.Count > 0)
                {
                    if (HeroHasSkins.ContainsKey(allHero[i].hero_id.Value))
                    {
                        for (int j = 0; j < allHero[i].skin_list.Count; j++)
                        {
                            if (!HeroHasSkins[allHero[i].hero_id.Value].Contains(allHero[i].skin_list[j]))
                            {
                                HeroHasSkins[allHero[i].hero_id.Value].Add(allHero[i].skin_list[j]);
                            }
                        }
                    }
                    else
                    {
                        HeroHasSkins[allHero[i].hero_id.Value] = new List<int>();
                        HeroHasSkins[allHero[i].hero_id.Value].AddRange(allHero[i].skin_list);
                    }
                }
            }
        }
        public override bool Open()
        {
            return true;
        }

        public PrefabModel GetModel()
        {
            return model as PrefabModel;
        }

        public void GetLotteryInfo()
        {
            GetModel().C2S_LotteryInfo();
        }
    }
}
