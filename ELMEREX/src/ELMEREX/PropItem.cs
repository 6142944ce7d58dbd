/*
 * Drives one prop slot in the battle UI. Init reads the local player's held count for the prop id
 * from goods_list and the slot cap (bag_max) from the prop config, then shows them as "count/max".
 * The count, and whether it is the local player's turn, decide which of Icon, Shadow, Collider and
 * Selected are active. Init subscribes to the turn manager's stage changes and OnDestroy removes
 * that handler. AddNum, OnCorrectNum and UpdateData change the count afterwards, and clicks are
 * passed to the battle view as a selection. Init has to run first because it sets _table, which
 * the other count methods read.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using protobuf;

namespace ELMEREX
{
    /// <summary>
    /// 道具按钮
    /// </summary>
    public class PropItem : MonoBehaviour
    {
        /// <summary>
        /// Num shows the count in a smaller font followed by the cap. Selected, Shadow and Collider
        /// are switched on and off as a set by the mask and selection methods.
        /// </summary>
        public Text Num;
        public GameObject Selected;
        public GameObject Shadow;
        public GameObject Collider;
        void Start()
        {
        }

        private int _id;

        public int ID { get { return _id; } }

        private BaseView _view;

        public Image Icon;

        private Sequence _sequence;

        private bool _isBusy;

        private bool _isOverFlow;

        private Transform _target;

        private Action _onFinished;

        private BattleType _battleType;

        /// <summary>
        /// Resets the selection and count and then rebuilds the display from server data. If the
        /// prop id has no config entry it returns early, so no click handler or stage subscription
        /// is set up and _table stays unset.
        /// </summary>
        public void Init(int id, BaseView view)
        {
            _battleType = BattleManager.battleType;

            _view = view;
            _id = id;

            Selected.SetActive(false);
            _num = 0;

            if (!Data.Props.TryGetValue(id, out _table))
            {
                return;
            }

            pbRole data = BattleManager.Instance.CurrentBattle.LocalPlayer.RoleData;
            var value = data.goods_list.Find(s => s.key == id);

            if (value != null)
            {
                // With 3 held and a bag_max of 5, the text becomes "<size=24>3/</size>5". When the
                // player has no entry, 0 is shown and _num stays 0.
                Num.text = string.Format("<size=24>{0}/</size>{1}", value.value, _table.bag_max);
                _num = value.value.GetValueOrDefault();
            }
            else
            {
                Num.text = string.Format("<size=24>{0}/</size>{1}", 0, _table.bag_max);
            }

            EventTriggerListener.Get(Collider).onClick = OnClick;
            if (BattleManager.Instance.CurrentBattle.TM.IsMyTurn())
            {
                UnSetMask();
            }
            else
            {
                SetMask();
            }
            // This handler is removed in OnDestroy; without that, the turn manager would keep
            // calling into a destroyed slot.
            BattleManager.Instance.CurrentBattle.TM.OnStageChange += OnTurnStageChange;
        }

        void OnDestroy()
        {
            // The battle or its turn manager may already be gone at teardown, so the handler is
            // removed only when both still exist.
            if(BattleManager.Instance.CurrentBattle != null && BattleManager.Instance.CurrentBattle.TM != null)
                BattleManager.Instance.CurrentBattle.TM.OnStageChange -= OnTurnStageChange;
        }

        /// <summary>
        /// Applies the look for the local player's turn. When the count is above 0, the slot is
        /// clickable and the icon is hidden only while the Selected frame is up. When the count is
        /// 0, any selection is cleared, clicks are disabled and the shadow covers the slot.
        /// </summary>
        public void UnSetMask()
        {
            if (_num > 0)
            {
                if (Selected.activeInHierarchy)
                {
                    Icon.gameObject.SetActive(false);
                }
                else
                {
                    Icon.gameObject.SetActive(true);
                }
                Shadow.SetActive(false);
                Collider.SetActive(true);
            }
            else
            {
                Selected.SetActive(false);
                Collider.SetActive(false);
                Icon.gameObject.SetActive(false);
                Shadow.SetActive(true);
            }
        }

        /// <summary>
        /// Applies the look for another player's turn. A slot with items keeps its icon and
        /// collider, and an empty slot shows the shadow. The collider and Selected are left alone
        /// when the count is 0.
        /// </summary>
        void SetMask()
        {
            if (_num > 0)
            {
                Collider.SetActive(true);
                Icon.gameObject.SetActive(true);
                Shadow.SetActive(false);
            }
            else
            {
                Icon.gameObject.SetActive(false);
                Shadow.SetActive(true);
            }
            
        }

        /// <summary>
        /// Adds one item, or plays an overflow reaction when the slot is full. The mask is
        /// refreshed in both cases, so a slot going from 0 to 1 becomes clickable.
        /// </summary>
        public void AddNum()
        {
            // With bag_max 5 and _num 5, 6 > 5 takes this branch and the count stays 5.
            if (_num + 1 > _table.bag_max)
            {
                //播放溢出动效
                Sequence seq = DOTween.Sequence();

                var overEff = ResourceManager.Instance.LoadGameObject("effect/vfx_ui_propsbreak");
                // Layer 5 is Unity's built-in UI layer, so the break effect renders with the
                // interface it is parented into.
                GoUtils.SetLayer(overEff, 5);
                FightRoot fightRoot = _view.root as FightRoot;
                overEff.transform.SetParent(fightRoot.Dice, false);
                overEff.transform.position = transform.position;


                // _isBusy stops a second shake from starting on top of a running one, which would
                // take the wrong resting position as its baseline.
                if (!_isBusy)
                {
                    _isBusy = true;
                    var rt = transform as RectTransform;

                    // The anchored position is saved before the shake and restored when it
                    // completes, so the slot ends exactly where it began.
                    _orignalPos = rt.anchoredPosition;
                    var pos = transform.localPosition;
                    // The shake moves +5, -5, +3, -3 and back to the start over 0.31 seconds in
                    // total.
                    seq.Append(transform.DOLocalMoveX(pos.x + 5, 0.05f));
                    seq.Append(transform.DOLocalMoveX(pos.x - 5, 0.1f));
                    seq.Append(transform.DOLocalMoveX(pos.x + 3, 0.04f));
                    seq.Append(transform.DOLocalMoveX(pos.x - 3, 0.08f));
                    seq.Append(transform.DOLocalMoveX(pos.x, 0.04f));
                    seq.OnComplete(() =>
                    {
                        _isBusy = false;
                        rt.anchoredPosition = _orignalPos;
                    });
                }
                
            }
            else
            {
                _num++;
                //播放动效
                Sequence seq = DOTween.Sequence();
                // A short pulse to 1.1 scale and back, 0.16 seconds overall.
                seq.Append(transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.08f));
                seq.Append(transform.DOScale(Vector3.one, 0.08f));
                Num.text = string.Format("<size=24>{0}/</size>{1}", _num, _table.bag_max);
            }

            if (BattleManager.Instance.CurrentBattle.TM.IsMyTurn())
            {
                UnSetMask();
            }else
            {
                SetMask();
            }
        }

        /// <summary>
        /// Replaces the local count with the server value, falling back to 0 when there is no
        /// entry. It does not call either mask method. It only re-enables the icon and collider
        /// when items remain.
        /// </summary>
        public void OnCorrectNum()
        {
            _num = 0;
            pbRole data = BattleManager.Instance.CurrentBattle.LocalPlayer.RoleData;
            var value = data.goods_list.Find(s => s.key == _id);

            if (value != null)
            {
                _num = value.value.GetValueOrDefault();

            }

            Num.text = string.Format("<size=24>{0}/</size>{1}", _num, _table.bag_max);

            //有数量，设置可选中
            if (_num > 0)
            {
                // The icon and the Selected frame take turns showing, so a selected slot keeps its
                // icon hidden.
                Icon.gameObject.SetActive(!Selected.activeSelf);
                Collider.SetActive(true);
            }
        }

        /// <summary>
        /// Updates from server data only when the server count is lower. An equal or higher value
        /// returns at once without refreshing the mask. With no entry at all, the count stays as it
        /// is but the mask is still refreshed.
        /// </summary>
        public void UpdateData(bool isShowOverFlowEff = false)
        {
            pbRole data = BattleManager.Instance.CurrentBattle.LocalPlayer.RoleData;
            var value = data.goods_list.Find(s => s.key == _id);

            if (value != null)
            {
                if (value.value.GetValueOrDefault() >= _num)
                {
                    return;
                }
                _num = value.value.GetValueOrDefault();
                Num.text = string.Format("<size=24>{0}/</size>{1}", _num, _table.bag_max);
            }

            if (BattleManager.Instance.CurrentBattle.TM.IsMyTurn())
            {
                UnSetMask();
            }
            else
            {
                SetMask();
            }
        }

        private config_prop _table;

        private int _num;

        private RewardData _data;

        private Vector2 _orignalPos;

        public void OnSelected()
        {
            Selected.SetActive(true);
            Icon.gameObject.SetActive(false);
        }

        /// <summary>
        /// Picks the receiving view by battle type. Live, Pve and Dungeon go to FightView, Guide
        /// goes to GuideFightView, and Observer clicks do nothing.
        /// </summary>
        void OnClick(GameObject g)
        {
            if (_battleType == BattleType.Live || _battleType == BattleType.Pve || _battleType == BattleType.Dungeon)
            {
                var fv = _view as FightView;
                fv.OnItemSelected(this);
            }else if (_battleType == BattleType.Guide)
            {
                var fv = _view as GuideFightView;
                fv.OnItemSelected(this);
            }
            else if (_battleType == BattleType.Observer)
            {

            }
            
        }

        /// <summary>
        /// Clears the Selected frame and shows the icon only if items remain.
        /// </summary>
        public void OnUnSelected()
        {
            Selected.SetActive(false);

            if (_num > 0)
            {
                Icon.gameObject.SetActive(true);

            }
            else
            {
                Icon.gameObject.SetActive(false);

            }
        }

        /// <summary>
        /// Only StageStart does anything, re-applying the mask for whoever's turn is starting. All
        /// other stages leave the slot as it is.
        /// </summary>
        public void OnTurnStageChange(GameStage gameStage)
        {
            var tm = BattleManager.Instance.CurrentBattle.TM;
            switch (gameStage)
            {
                case GameStage.Prepare:
                    break;
                case GameStage.NewTurn:
                    break;
                case GameStage.EventJudge:
                    break;
                case GameStage.StageStart:
                    if (tm.IsMyTurn())
                    {
                        UnSetMask();
                    }
                    else
                    {
                        SetMask();
                    }
                    break;
                case GameStage.StagePrefinish:
                    break;
                case GameStage.StageEnd:
                    break;
                case GameStage.TurnEnd:
                    break;
                case GameStage.Over:
                    break;

            }
        }
    }
}
