/*
 * When the loading view opens it first hides every loading item on its root, then creates and
 * initialises the battle object that matches BattleManager.battleType. Init keeps the root as a
 * BattleLoadingRoot, which the item loop needs, because a root of another type would be null
 * there. InitOnce subscribes the open and close handlers a single time.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
    public class BattleLoadingView : BaseView
    {
        private Presenter _present;
        BattleLoadingRoot _root;

        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            bool b = base.Init(name, pre, root);
            _present = pre;
            _root = root as BattleLoadingRoot;
            InitOnce();
            return b;
        }

        void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;
        }

        /// <summary>
        /// Pvp and Dungeon both create a RubikBattle. A battle type outside these six creates no
        /// battle.
        /// </summary>
        void OnViewOpen(BaseView v)
        {
            Init();
            if (BattleManager.battleType == BattleType.Pvp)
            {
                var room = BattleManager.Instance.CreateBattle<RubikBattle>();
                room.Init();
            }
            else if (BattleManager.battleType == BattleType.Guide)
            {
                GuideBattle room = BattleManager.Instance.CreateBattle<GuideBattle>();
                room.Init();
            }
            else if (BattleManager.battleType == BattleType.Observer)
            {
                ObserverBattle room = BattleManager.Instance.CreateBattle<ObserverBattle>();
                room.Init();
            }
            else if (BattleManager.battleType == BattleType.Pve)
            {
                PveBattle room = BattleManager.Instance.CreateBattle<PveBattle>();
                room.Init();
            }
            else if (BattleManager.battleType == BattleType.Dungeon)
            {
                RubikBattle room = BattleManager.Instance.CreateBattle<RubikBattle>();
                room.Init();
            }
            else if (BattleManager.battleType == BattleType.Test)
            {
                TestBattle room = BattleManager.Instance.CreateBattle<TestBattle>();
                room.Init();
            }
        }

        public void OnProgressChange(protobuf.pbLoading loading)
        {
            if (_root != null)
            {
            }
        }

        void OnViewClose(BaseView v)
        {
        }

        /// <summary>
        /// Resets the loading items so that a reopened view starts with all of them hidden.
        /// </summary>
        void Init()
        {
            for (int i = 0; i < _root.Items.Length; i++)
            {
                _root.Items[i].gameObject.SetActive(false);
            }
        }
    }
}
