/*
 * View root that holds LoadingItem entries. Its empty Start and Update overrides skip the
 * UIViewRoot versions.
 */
using UnityEngine;


namespace ELMEREX
{
    /// <summary>
    /// 战斗加载界面
    /// </summary>
    public class BattleLoadingRoot : UIViewRoot
    {
        public LoadingItem[] Items;

        protected override void Start()
        {
        }

        protected override void Update()
        {
        }
    }
}
