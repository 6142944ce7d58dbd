/*
 * Animates one collected reward icon in a fight. Init stores the reward data, the view, and this
 * item's place in its batch. SetFlyTarget calls Fly, which builds a DOTween sequence: the icon
 * moves to a spread-out offset from GetMiddlePos, waits a staggered interval, then flies to the
 * matching item slot on the fight root, or to the skill button when no slot matches. When the
 * flight lands, the item refreshes the matching slots, destroys itself, plays a sound and counts
 * down the view's TotalReward, calling the finish callback once that count reaches zero. OnDestroy
 * credits the reward to its target and removes the item from a static registry, raising
 * OnAllFinished when the registry empties.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using System.Timers;
using UnityEngine.UI;

namespace ELMEREX
{
    public class RewardItem : MonoBehaviour
    {
        /// <summary>
        /// Fly sets this from the reward data, or from ResultId for random props, so it is zero
        /// before Fly runs. OnDestroy casts it to PropType to decide how to credit the reward.
        /// </summary>
        public int ID => _id;
        private int _id;

        private BaseView _view;
        
        private Sequence _sequence;
        
        /// <summary>
        /// Assigned in Fly to a matching slot or the skill button. OnDestroy credits the reward
        /// only when this is non-null.
        /// </summary>
        private Transform _target;
        private bool _isOverFlow;
        private Action _onFinished;
        private Vector3 _giftPos;
        public GameObject Icon;
        private int _total;
        private int _index;
        /// <summary>
        /// True when no item slot matched, so the flight ends at the skill button and completion
        /// calls UdateSkill on the view.
        /// </summary>
        private bool _isEnergy;
        private int _uid;

        private List<Vector3> _pos = new List<Vector3>()
        {
            new Vector3(0, 0.7f, 0), new Vector3(0, 0.7f, 0), new Vector3(0, 0.7f, 0), new Vector3(0f, 0.7f, 0),
            new Vector3(0, 0.7f, 0),
        };

        private readonly List<Vector3> _gpos = new List<Vector3>()
        {
            new Vector3(0, 0.7f, 0), new Vector3(0, 0.7f, 0), new Vector3(0, 0.7f, 0),
            new Vector3(0f, 0.7f, 0), new Vector3(0, 0.7f, 0),
        };

        private readonly List<Vector3> _dpos = new List<Vector3>()
        {
            new Vector3(0, 0.7f, 0), new Vector3(0, 0.7f, 0), new Vector3(0, 0.7f, 0), new Vector3(0f, 0.7f, 0),
            new Vector3(0, 0.7f, 0),
        };
        private List<Vector3> _spos = new List<Vector3>()
        {
            new Vector3(-0.6f, 0.24f, 0), new Vector3(-0.3f, 0.24f, 0),
            new Vector3(0, 0.7f, 0)
        };

        /// <summary>
        /// Static, so one registry is shared by every RewardItem. Start adds each item and
        /// OnDestroy removes it.
        /// </summary>
        private static List<RewardItem> _list = new List<RewardItem>();

        /// <summary>
        /// True while any item has passed Start and has not yet been destroyed.
        /// </summary>
        public static bool IsHasItem()
        {
            return _list.Count > 0;
        }

        /// <summary>
        /// Raised from OnDestroy whenever the registry is empty after a removal. An item destroyed
        /// before its Start ran removes nothing but can still raise this if the list is empty.
        /// </summary>
        public static System.Action OnAllFinished;

        void Start()
        {
            // Registration happens in Start, not Init, so an item created this frame does not
            // count in IsHasItem until Unity calls its Start.
            _list.Add(this);
        }

        /// <summary>
        /// Call this before SetFlyTarget: Fly and GetMiddlePos read _type, _data, _view, _total and
        /// _index. total is the number of rewards in the batch and index is this item's place in
        /// it; together they choose the offset and the wait.
        /// </summary>
        public void Init(RewardData data, BaseView view, int total, int index)
        {
            _uid = data.Uid;
            _total = total;
            _index = index;
            _type = data.RT;
            _data = data;
            _isOverFlow = data.IsOverFlow;
            _view = view;
            var item = Data.Props[data.Id];
        }

        public void SetGiftPos(Vector3 pos)
        {
            _giftPos = pos;
        }

        private RewardData _data;
        private RewardType _type;
        private float _delay;

        /// <summary>
        /// Fly starts immediately. The same onFinished is normally handed to every item, but only
        /// the completion that drops TotalReward to zero or below invokes it.
        /// </summary>
        public void SetFlyTarget(float delay, Action onFinished = null)
        {
            _onFinished = onFinished;
            _delay = delay;
            Fly();
        }

        /// <summary>
        /// Swaps the parent Gift's icon sprite and bounces it up 10 units and back over 0.4 s in a
        /// separate sequence. It then starts Fly at once without waiting for the bounce.
        /// </summary>
        private void OpenGift()
        {
            var g = GetComponentInParent<Gift>();
            g.Icon.overrideSprite = ResourceManager.Instance.LoadSprite("ui/fight", "alt1_fight_zdbox01");
            var sequence = DOTween.Sequence();
            sequence.Append(g.Icon.transform.DOLocalMoveY(10f, 0.2f, false));
            sequence.Append(g.Icon.transform.DOLocalMoveY(0f, 0.2f, false));
            Fly();
        }
        
        private void Fly()
        {
            // Tweens appended below run in order. By DOTween's default autoplay, the sequence
            // starts on the next update.
            _sequence = DOTween.Sequence();
            // The FightRoot supplies the possible destinations: the Items slots and the SkillBt
            // button.
            var root = _view.root as FightRoot;
            if (_type == RewardType.Gift)
            {
                _id = _data.Id;
                // The loop does not stop at the first match, so if several slots share an ID the
                // last one becomes the target.
                for (int i = 0; i < root.Items.Length; i++)
                {
                    if (root.Items[i].ID ==ID)
                    {
                        _target = root.Items[i].transform;
                    }
                }

                // No slot holds this prop, so the icon flies to the skill button and is treated as
                // energy.
                if (_target == null)
                {
                    _isEnergy = true;
                    _target = root.SkillBt.transform;
                }
                
                // GetMiddlePos returns an offset that is added to the spawn position. For example,
                // local (1,0,0) plus offset (0,0.7,0) moves the icon to (1,0.7,0) in 0.1 s.
                var speed1 = GetMiddlePos();
                speed1 += transform.localPosition;
                var t1 = transform.DOLocalMove(speed1, 0.1f, false);
                _sequence.Append(t1);

                // The wait is 1 - index × 0.1 seconds, so index 0 waits 1 s, index 3 waits 0.7 s
                // and later items land sooner. At index 10 the wait reaches zero.
                _sequence.AppendInterval(1f - _index * 0.1f);
                // The destination is the target's world position captured now, while Fly runs. The
                // completion handles each battle type separately; in Observer mode it does
                // nothing, so the item is neither destroyed nor counted.
                var t2 = transform.DOMove(_target.position, 0.25f, false).OnComplete(() =>
                {
                    // Every slot whose ID matches refreshes, not just the one chosen as target.
                    for (int i = 0; i < root.Items.Length; i++)
                    {
                        if (root.Items[i].ID ==ID)
                        {
                            root.Items[i].UpdateData(true);
                        }
                    }
                    
                    if (BattleManager.battleType == BattleType.Default ||
                        BattleManager.battleType == BattleType.Dungeon)
                    {
                        Destroy(gameObject);
                        SoundMgr.Instance.PlaySoundEffect(30009);
                        var fview = _view as FightView;
                        if (_isEnergy)
                        {
                            fview.UdateSkill();    
                        }
                        
                        // TotalReward is shared by all items on the view. With 3 rewards, the
                        // third landing drops it from 1 to 0 and fires _onFinished.
                        fview.TotalReward--;
                        if (_onFinished != null && fview.TotalReward<=0)
                        {
                            _onFinished.Invoke();
                        }    
                    }
                    else if(BattleManager.battleType == BattleType.Guide)
                    {
                        Destroy(gameObject);
                        SoundMgr.Instance.PlaySoundEffect(30009);
                        // Guide battles report to GuideFightView and call UdateSkill(false).
                        var fview =_view as GuideFightView;
                        if (_isEnergy)
                        {
                            fview.UdateSkill(false);    
                        }
                        
                        if (fview != null)
                        {
                            fview.TotalReward--;
                            if (_onFinished != null && fview.TotalReward<=0)
                            {
                                _onFinished.Invoke();
                            }    
                        }
                    }
                    else if (BattleManager.battleType == BattleType.Observer)
                    {
                    }
                    else if (BattleManager.battleType == BattleType.Pve)
                    {
                        Destroy(gameObject);
                        SoundMgr.Instance.PlaySoundEffect(30009);
                        var fview = _view as FightView;
                        if (_isEnergy)
                        {
                            fview.UdateSkill();
                        }

                        fview.TotalReward--;
                        if (_onFinished != null && fview.TotalReward <= 0)
                        {
                            _onFinished.Invoke();
                        }
                    }
                });
                _sequence.Append(t2);
            }
            else if (_type == RewardType.SkillProp)
            {
                // SkillProp uses the same path as Gift, except that Pve shares the Default/Dungeon
                // handling here.
                _id = _data.Id;
                for (int i = 0; i < root.Items.Length; i++)
                {
                    if (root.Items[i].ID ==ID)
                    {
                        _target = root.Items[i].transform;
                    }
                }
                
                if (_target == null)
                {
                    _isEnergy = true;
                    _target = root.SkillBt.transform;
                }
                
                var speed1 = GetMiddlePos();
                speed1 += transform.localPosition;
                var t1 = transform.DOLocalMove(speed1, 0.1f, false);
                _sequence.Append(t1);

                _sequence.AppendInterval(1f - _index * 0.1f);
                var t2 = transform.DOMove(_target.position, 0.25f, false).OnComplete(() =>
                {
                    for (int i = 0; i < root.Items.Length; i++)
                    {
                        if (root.Items[i].ID ==ID)
                        {
                            root.Items[i].UpdateData(true);
                        }
                    }
                    
                    if (BattleManager.battleType == BattleType.Default ||
                        BattleManager.battleType == BattleType.Pve || BattleManager.battleType == BattleType.Dungeon)
                    {
                        Destroy(gameObject);
                        SoundMgr.Instance.PlaySoundEffect(30009);
                        var fview = _view as FightView;
                        if (_isEnergy)
                        {
                            fview.UdateSkill();    
                        }
                        
                        fview.TotalReward--;
                        if (_onFinished != null && fview.TotalReward<=0)
                        {
                            _onFinished.Invoke();
                        }    
                    }
                    else if(BattleManager.battleType == BattleType.Guide)
                    {
                        Destroy(gameObject);
                        SoundMgr.Instance.PlaySoundEffect(30009);
                        var fview =_view as GuideFightView;
                        if (_isEnergy)
                        {
                            fview.UdateSkill(false);    
                        }
                        if (fview != null)
                        {
                            fview.TotalReward--;
                            if (_onFinished != null && fview.TotalReward<=0)
                            {
                                _onFinished.Invoke();
                            }    
                        }
                    }
                    else if (BattleManager.battleType == BattleType.Observer)
                    {
                    }
                });
                _sequence.Append(t2);
            }
            else if (_type == RewardType.Default)
            {
                // A random prop resolves to ResultId, so the slot lookup and the credited id use
                // ResultId instead of Id.
                if (_data.Type == PropType.Random)
                {
                    for (int i = 0; i < root.Items.Length; i++)
                    {
                        if (root.Items[i].ID ==_data.ResultId)
                        {
                            _target = root.Items[i].transform;
                        }
                    }
                    
                    if (_target == null)
                    {
                        _isEnergy = true;
                        _target = root.SkillBt.transform;
                    }
                    
                    // Setting _id to ResultId makes OnDestroy credit the resolved prop.
                    _id = _data.ResultId;
                    var speed1 = GetMiddlePos();
                    speed1 += transform.localPosition;
                    var t1 = transform.DOLocalMove(speed1, 0.1f, false);
                    _sequence.Append(t1);

                    _sequence.AppendInterval(1f - _index * 0.1f);
                    // Reveal step: the icon tilts for 0.4 s, then a pooled object for ResultId
                    // replaces it with the same parent, layer, rotation, scale and position. The
                    // icon is hidden, and the new object turns upright over 0.4 s. At index 0 the
                    // whole flight takes 0.1 + 1 + 0.4 + 1 + 0.25 = 2.75 s.
                    var t1d = Icon.transform.DORotate(new Vector3(0f, -20f, -60f), 0.4f).OnComplete(() => {
                        // Data.Props must contain ResultId, or this indexer lookup fails inside
                        // the tween callback.
                        var config = Data.Props[_data.ResultId];
                        var go = ItemPoolMgr.Instance.GetRewardItem(config.id);
                        go.transform.SetParent(Icon.transform.parent, false);
                        GoUtils.SetLayer(go, gameObject.layer);
                        go.transform.rotation = Icon.transform.rotation;
                        go.transform.localScale = Icon.transform.localScale;
                        go.transform.position = Icon.transform.position;
                        Icon.SetActive(false);
                        go.transform.DORotate(new Vector3(0f, 0f, 0f), 0.4f);
                    });
                    _sequence.Append(t1d);

                    _sequence.AppendInterval(1f - _index * 0.1f);
                    var t2 = transform.DOMove(_target.position, 0.25f, false).OnComplete(() =>
                    {
                        for (int i = 0; i < root.Items.Length; i++)
                        {
                            if (root.Items[i].ID ==_data.ResultId)
                            {
                                root.Items[i].UpdateData(true);
                            }
                        }
                        
                        if (BattleManager.battleType == BattleType.Default ||
                            BattleManager.battleType == BattleType.Pve || BattleManager.battleType == BattleType.Dungeon)
                        {
                            Destroy(gameObject);
                            SoundMgr.Instance.PlaySoundEffect(30009);
                            var fview = _view as FightView;
                            if (_isEnergy)
                            {
                                fview.UdateSkill();    
                            }
                            
                            fview.TotalReward--;
                            if (_onFinished != null && fview.TotalReward<=0)
                            {
                                _onFinished.Invoke();
                            }    
                        }
                        else if(BattleManager.battleType == BattleType.Guide)
                        {
                            Destroy(gameObject);
                            SoundMgr.Instance.PlaySoundEffect(30009);
                            var fview =_view as GuideFightView;
                            // Unlike the other branches, this Guide path calls no UdateSkill.
                            fview.TotalReward--;
                            if (_onFinished != null && fview.TotalReward<=0)
                            {
                                _onFinished.Invoke();
                            }    
                        }
                        else if (BattleManager.battleType == BattleType.Observer)
                        {
                        }
                    });
                    _sequence.Append(t2);
                }
                else
                {
                    _id = _data.Id;
                    for (int i = 0; i < root.Items.Length; i++)
                    {
                        if (root.Items[i].ID ==ID)
                        {
                            _target = root.Items[i].transform;
                        }
                    }
                    
                    if (_target == null)
                    {
                        _isEnergy = true;
                        _target = root.SkillBt.transform;
                    }
                    
                    var speed1 = GetMiddlePos();
                    speed1 += transform.localPosition;
                    var t1 = transform.DOLocalMove(speed1, 0.8f, false);

                    // In this case the sequence begins directly with the staggered wait.
                    _sequence.AppendInterval(1f - _index * 0.1f);
                    var t2 = transform.DOMove(_target.position, 0.25f, false).OnComplete(() =>
                    {
                        for (int i = 0; i < root.Items.Length; i++)
                        {
                            if (root.Items[i].ID ==ID)
                            {
                                root.Items[i].UpdateData(true);
                            }
                        }
                        
                        if (BattleManager.battleType == BattleType.Default ||
                            BattleManager.battleType == BattleType.Pve || BattleManager.battleType == BattleType.Dungeon)
                        {
                            Destroy(gameObject);
                            SoundMgr.Instance.PlaySoundEffect(30009);
                            var fview = _view as FightView;
                            if (_isEnergy)
                            {
                                fview.UdateSkill();    
                            }
                            
                            fview.TotalReward--;
                            if (_onFinished != null && fview.TotalReward<=0)
                            {
                                _onFinished.Invoke();
                            }    
                        }
                        else if(BattleManager.battleType == BattleType.Guide)
                        {
                            Destroy(gameObject);
                            SoundMgr.Instance.PlaySoundEffect(30009);
                            var fview =_view as GuideFightView;
                            
                            if (fview != null)
                            {
                                fview.TotalReward--;
                                if (_onFinished != null && fview.TotalReward<=0)
                                {
                                    _onFinished.Invoke();
                                }    
                            }
                        }
                        else if (BattleManager.battleType == BattleType.Observer)
                        {
                        }
                    });
                    _sequence.Append(t2);
                }
            }
            else if (_type == RewardType.WinReward)
            {
                _id = _data.Id;
                for (int i = 0; i < root.Items.Length; i++)
                {
                    if (root.Items[i].ID == ID)
                    {
                        _target = root.Items[i].transform;
                    }
                }
                
                if (_target == null)
                {
                    _isEnergy = true;
                    _target = root.SkillBt.transform;
                }
                
                var speed1 = GetMiddlePos();
                speed1 += transform.localPosition;
                var t1 = transform.DOLocalMove(speed1, 0.1f, false);
                _sequence.Append(t1);
                // Join makes the 1.2 scale-up run during the same 0.1 s as the move.
                t1 = transform.DOScale(1.2f, 0.1f);
                _sequence.Join( t1);

                _sequence.AppendInterval(1f - _index * 0.1f);
                var t2 = transform.DOMove(_target.position, 0.25f, false).OnComplete(() =>
                {
                    for (int i = 0; i < root.Items.Length; i++)
                    {
                        if (root.Items[i].ID == ID)
                        {
                            root.Items[i].UpdateData(true);
                        }
                    }

                    if (BattleManager.battleType == BattleType.Default ||
                        BattleManager.battleType == BattleType.Pve || BattleManager.battleType == BattleType.Dungeon)
                    {
                        Destroy(gameObject);
                        SoundMgr.Instance.PlaySoundEffect(30009);
                        var fview = _view as FightView;
                        if (_isEnergy)
                        {
                            fview.UdateSkill();    
                        }
                        
                        fview.TotalReward--;
                        if (_onFinished != null && fview.TotalReward<=0)
                        {
                            _onFinished.Invoke();
                        }    
                    }
                    else if (BattleManager.battleType == BattleType.Guide)
                    {
                        Destroy(gameObject);
                        SoundMgr.Instance.PlaySoundEffect(30009);
                        var fview =_view as GuideFightView;
                        if (fview != null)
                        {
                            fview.TotalReward--;
                            if (_onFinished != null && fview.TotalReward<=0)
                            {
                                _onFinished.Invoke();
                            }    
                        }
                    }
                    else if (BattleManager.battleType == BattleType.Observer)
                    {
                    }
                });
                _sequence.Append(t2);
            }
        }

        /// <summary>
        /// Picks an offset from UIManager's tables, keyed by the batch size _total. For exact-size
        /// tables, _index must lie inside the table; the open-ended cases wrap with modulo. Any
        /// other reward type returns Vector3.zero, so the first leg stays in place.
        /// </summary>
        private Vector3 GetMiddlePos()
        {
            Vector3 pos = Vector3.zero;

            if (_type == RewardType.Default)
            {
                if (_total == 1)
                {
                    pos = UIManager.Instance._pos1[_index];
                }
                else if (_total == 2)
                {
                    pos = UIManager.Instance._pos2[_index];
                }
                else if (_total == 3)
                {
                    pos = UIManager.Instance._pos3[_index];
                }
                else if (_total == 4)
                {
                    pos = UIManager.Instance._pos4[_index];
                }
                else
                {
                    // Example: total 7, index 6, and _pos5 holding 5 entries gives 6 % 5 = entry
                    // 1.
                    int count = UIManager.Instance._pos5.Count;
                    pos = UIManager.Instance._pos5[_index % count];
                }
            }
            else if (_type == RewardType.Gift)
            {
                if (_total == 1)
                {
                    pos = UIManager.Instance._gpos1[_index];
                }
                else if (_total == 2)
                {
                    pos = UIManager.Instance._gpos2[_index];
                }
                else if (_total == 3)
                {
                    pos = UIManager.Instance._gpos3[_index];
                }
                else
                {
                    // Gifts have three sized tables; four or more gifts reuse _gpos3 and wrap.
                    int count = UIManager.Instance._gpos3.Count;
                    pos = UIManager.Instance._gpos3[_index % count];
                }
            }
            else if (_type == RewardType.WinReward)
            {
                // Win rewards choose their offset table by which side the owning player's square
                // is on, looked up by the _uid stored in Init.
                var role = BattleManager.Instance.CurrentBattle.GetPlayer(_uid);
                
                // This is the fallback when the player is not found.
                pos = UIManager.Instance._dpos1[_index];
                if (role != null)
                {
                    var r = role.RoleData;
                    // A null square_id becomes 0 through GetValueOrDefault.
                    if (RubikMgr.Instance.RubikInstance.IsLayerLeft(r.square_id.GetValueOrDefault()))
                    {
                        pos = UIManager.Instance._dpos1[_index];    
                    }
                    else
                    {
                        int count = UIManager.Instance._dpos2.Count;
                        pos = UIManager.Instance._dpos2[_index % count];                        
                    }
                }
            }
            else if (_type == RewardType.SkillProp)
            {
                if (_total == 1)
                {
                    pos = UIManager.Instance._pos1[_index];
                }
                else if (_total == 2)
                {
                    pos = UIManager.Instance._pos2[_index];
                }
                else if (_total == 3)
                {
                    pos = UIManager.Instance._pos3[_index];
                }
                else if (_total == 4)
                {
                    pos = UIManager.Instance._pos4[_index];
                }
                else
                {
                    int count = UIManager.Instance._pos5.Count;
                    pos = UIManager.Instance._pos5[_index % count];
                }
            }
            
            return pos;
        }

        /// <summary>
        /// Runs for the Destroy calls in Fly's completions and for any other destruction of the
        /// object. Crediting therefore depends only on _target being set, not on whether the flight
        /// finished.
        /// </summary>
        private void OnDestroy()
        {
            if (_target != null)
            {
                // Energy is credited to the fight view in Default battles and to the observer view
                // in Observer battles. Other battle types add no energy here.
                var t = (PropType) _id;
                if (t == PropType.Energy)
                {
                    switch (BattleManager.battleType)
                    {
                        case BattleType.Default:
                            var pre1 = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                            var view1 = pre1.GetView("fight") as FightView;
                            view1.AddEnergy();
                            break;
                        case BattleType.Observer:
                            var pre2 = PresenterMgr.Instance.GetPresenter<ObserverFightPresent>("observerfight");
                            var view2 = pre2.GetView("observerfight") as ObserverFightView;
                            view2.AddEnergy();
                            break;
                    }
                }
                else
                {
                    // Other props search the target's children, including inactive ones, for a
                    // PropItem and increment it. Nothing happens if none is found.
                    var pi = _target.GetComponentInChildren<PropItem>(true);
                    if (pi != null)
                    {
                        pi.AddNum();
                    }
                }
            }
            
            // Removal comes after crediting, so OnAllFinished fires only after the last item has
            // applied its reward.
            _list.Remove(this);
            if (_list.Count == 0)
            {
                if (OnAllFinished != null)
                {
                    OnAllFinished();
                }
            }
        }
    }
}
