/*
 * Turns lists of server fight-effect records (pbFightEffect) into effect objects that update the
 * fight model, scene objects and skills. The lazily created CommandEffectMgr singleton scans a
 * record list and splits it into bundles. It treats PlayEffect…EndPlayEffect spans as one group,
 * pairs RefreshProp with a following CreateEventProp, gathers runs of AddProp, and lets Walk,
 * ActiveSkill and DirectMove take over the rest of the list. For each bundle, a factory creates a
 * CommandEffectBase subclass, registers it in allEffects, and calls StartEffect, which routes one
 * record to Exec and several to ParseData. Effects set isFinish when done. UpdateLogic ticks them,
 * drops finished ones, and asks FightCmdMgr to try the next command, while the Has… queries report
 * whether anything is still running.
 */
using System.Collections.Generic;
using protobuf;
using ProtoBuf;
using UnityEngine;

namespace ELMEREX
{
    /// <summary>
    /// Applies item-gain records to the model of the "fight" presenter; it creates no scene objects
    /// of its own.
    /// </summary>
    public class AddPropCommandEffect : CommandEffectBase
    {
        public AddPropCommandEffect(CommandEffType type) : base(type)
        {
        }


        /// <summary>
        /// Consumes only the leading run of AddProp records and applies them in order. For example,
        /// with types [AddProp, AddProp, Hurt, AddProp], the first two reach model.OnChange and
        /// eData is left as [Hurt, AddProp].
        /// </summary>
        public override void ParseData()
        {
            List<pbFightEffect> addEntity = new List<pbFightEffect>();
            int index = 0;
            // index never moves off 0. Each match is removed, so the next record slides into the
            // head slot, and the loop stops at the first other type or when eData is empty.
            while (index < eData.Count)
            {
                if (eData[index].type.Value == (int)CommandEffType.AddProp)
                {
                    addEntity.Add(eData[index]);
                    eData.RemoveAt(index);
                }
                else
                    break;
            }

            FightPresent presenter = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            FightModel model = presenter.GetModel();
            for (int i = 0; i < addEntity.Count; i++)
            {
                model.OnChange(addEntity[i]);
            }

            isFinish = true;
        }

        /// <summary>
        /// Single-record path from StartEffect: the record goes straight to the model and the
        /// effect ends at once.
        /// </summary>
        public override void Exec(pbFightEffect data)
        {
            FightPresent presenter = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            FightModel model = presenter.GetModel();
            model.OnChange(data);
            isFinish = true;
        }
    }

    /// <summary>
    /// Applies a shield record to the model, then shows shield visuals at the target player's
    /// tower, rotated to match the cube layer that player stands on.
    /// </summary>
    public class AddShieldCommandEffect : CommandEffectBase
    {
        /// <summary>
        /// Parsed from the shield prop's use_effect JSON on the first Exec and kept for this
        /// instance. Index 0 names the object stored as the player's Shield, and index 1 names the
        /// effect spawned when a Shield object already exists.
        /// </summary>
        private List<object> shieldEffName;
        private bool _normalBreak = false;
        private Quaternion allObjRotation;
        /// <summary>
        /// Target of the current record; CreateShieldCallBack reads it, so Exec must set it first.
        /// </summary>
        private Player OppPlayer;
        public AddShieldCommandEffect(CommandEffType type) : base(type)
        {

        }

        public bool NormalBreak
        {
            get { return _normalBreak;}
            set { _normalBreak = value; }
        }

        /// <summary>
        /// Resolves user and target from the record's ids, with GetValueOrDefault giving 0 when an
        /// id is absent. Rotation is taken only when a target is found.
        /// </summary>
        public override void Exec(pbFightEffect data)
        {
            player = BattleManager.Instance.CurrentBattle.GetPlayer(data.user_id.GetValueOrDefault());
            OppPlayer = BattleManager.Instance.CurrentBattle.GetPlayer(data.target_id.GetValueOrDefault());
            if (OppPlayer != null)
                allObjRotation = GetObjectRotation(OppPlayer);
            FightPresent presenter = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            FightModel model = presenter.GetModel();
            // The model is updated before any visual is created.
            model.OnChange(data);
            if (shieldEffName == null)
            {
                shieldEffName = fastJSON.JSON.Parse(Data.Props[(int)PropType.Sheild].use_effect) as List<object>;
            }
            if (data.target_id.HasValue)
            {
                // Visuals appear only while the target's shield value is above 0. If a Shield
                // object exists and the record is AddSheild, the index-1 effect is spawned at the
                // tower. If no Shield object exists, the persistent one is created instead.
                if (OppPlayer.RoleData.shield.Value > 0)
                {
                    GameObject go = null;
                    if (data.type.Value == (int)CommandEffType.AddSheild && OppPlayer.Shield != null)
                    {
                        go = ResourceManager.Instance.LoadGameObject("effect/" + shieldEffName[1].ToString(),
                            shieldEffName[1].ToString());
                        go.transform.rotation = allObjRotation;
                    }

                    if (go != null)
                        go.transform.position = OppPlayer.Tower.transform.position;

                    if (OppPlayer.Shield == null)
                        CreateShieldCallBack();
                }
            }

            isFinish = true;
        }

        /// <summary>
        /// The object parameter is ignored; its default lets this be called directly. Storing the
        /// new object in OppPlayer.Shield makes later shield records take the existing-shield
        /// branch in Exec.
        /// </summary>
        void CreateShieldCallBack(object o = null)
        {
            if (OppPlayer == null) return;
            // 0 基础， 1 成功
            string effectName = shieldEffName[0].ToString();
            GameObject shieldObj = ResourceManager.Instance.LoadGameObject("effect/" + effectName, effectName);
            shieldObj.transform.rotation = GetObjectRotation(OppPlayer);


            shieldObj.transform.position = OppPlayer.Tower.transform.position;

            OppPlayer.Shield = shieldObj;
        }

        /// <summary>
        /// Picks an orientation from the axis of the layer at the player's SquareId. Vector3.left
        /// gives Euler(90, 0, 90), Vector3.back gives Euler(-180, -90, 90), and any other axis
        /// keeps Quaternion.identity.
        /// </summary>
        public Quaternion GetObjectRotation(Player p)
        {
            Quaternion quaternion = Quaternion.identity;

            Vector3 axis = RubikMgr.Instance.RubikInstance.GetLayer(p.SquareId).Axis;

            if (axis == Vector3.left)
            {
                quaternion = Quaternion.Euler(new Vector3(90, 0f, 90));
            }
            else if (axis == Vector3.back)
            {
                quaternion = Quaternion.Euler(new Vector3(-180, -90, 90));
            }

            return quaternion;
        }
    }

    /// <summary>
    /// Plays an active skill whose first record is the ActiveSkill entry, followed by the records
    /// of its results.
    /// </summary>
    public class ASkillCommandEffect : CommandEffectBase
    {
        public ASkillCommandEffect(CommandEffType type) : base(type) {}

        /// <summary>
        /// The data argument is not read; StartEffect has already placed the record in eData.
        /// </summary>
        public override void Exec(pbFightEffect data)
        {
            ParseData();
        }

        public override void ParseData()
        {
            // A head record of another type ends the effect at once and leaves eData untouched.
            if (eData[0].type.Value != (int) CommandEffType.ActiveSkill)
            {
                isFinish = true;
                return;
            }

            pbFightEffect moveEffect = eData[0];
            eData.RemoveAt(0);
            int userId = moveEffect.user_id.Value;
            Player p = BattleManager.Instance.CurrentBattle.GetPlayer(userId);
            // args[0] carries the skill id used to index Data.ActiveSkills.
            int skillId = moveEffect.args[0];
            // Targets are built from the result records still in eData after the head is removed.
            // With no targets, the caster's own tower is used under the "effect" label.
            List<SkillTarget> tList = CommandUtils.CreateAllTargetEffect(eData);
            if (tList.Count == 0)
                tList.Add(new SkillTarget(p.Tower, "effect"));

            int skill_routineId = Data.ActiveSkills[skillId].routine_id;
            if (skill_routineId > 0)
            {
                // With sync == 1, result playback is handed to the skill as a callback, so the
                // results play when the skill routine reaches it. Otherwise, the skill starts and
                // the results play immediately.
                if (Data.ActiveSkills[skillId].sync == 1)
                {
                    ProcesserCallBack pcb = new ProcesserCallBack(1, PlaySyncEffect);
                    Skill s = SkillManager.Instance.AddSkill(skill_routineId, p.Tower, tList.ToArray(), new[] {pcb}, p);
                    // Name joins the user id, "Skill" and the instance hash, e.g. user 7 gives
                    // "7Skill" followed by the hash.
                    s.Name = userId + "Skill" + s.GetHashCode();
                }
                else
                {
                    Skill s = SkillManager.Instance.AddSkill(skill_routineId, p.Tower, tList.ToArray(), null, p);
                    s.Name = userId + "Skill" + s.GetHashCode();
                    PlaySyncEffect();
                }
            }
            else
            {
                // A skill with no routine (routine_id 0 or less) shows only its results.
                PlaySyncEffect();
            }
        }

        /// <summary>
        /// Routes a single record, passed as an object by a callback, through the manager with
        /// ActiveSkill as its source.
        /// </summary>
        public void DelayEffect(object effect)
        {
            CommandEffectMgr.Instance.DirectExecEffect(new List<pbFightEffect>{effect as pbFightEffect}, EffectSource.ActiveSkill);
        }

        /// <summary>
        /// ParseSkillRange first moves every bracketed group out of eData. Loose records left in
        /// eData run as one batch, and then each group runs in order, so loose results start before
        /// grouped ones.
        /// </summary>
        public void PlaySyncEffect(object param = null)
        {
            List<List<pbFightEffect>> result = ParseSkillRange(eData);
            bool isImmediateFinish = true;
            if (eData.Count > 0)
            {
                CommandEffectMgr.Instance.DirectExecEffect(eData, EffectSource.ActiveSkill);
            }

            ExecGroupSkill(result, EffectSource.ActiveSkill);

            if (isImmediateFinish)
            {
                isFinish = true;
            }
        }

        /// <summary>
        /// Callback-shaped completion hook that only marks the effect finished.
        /// </summary>
        public void SkillDone(object o)
        {
            isFinish = true;
        }
    }

    /// <summary>
    /// Plays an attack. In PvE, each attack also fires the Attack trigger event.
    /// </summary>
    public class AttackCommandEffect : CommandEffectBase
    {
        public AttackCommandEffect(CommandEffType type) : base(type) { }

        /// <summary>
        /// Drops AttackCube, DeSheild and Heal records. All others, including the Attack record
        /// itself, go to DirectExecEffect as one list tagged with the Attack source.
        /// </summary>
        public override void ParseData()
        {
            List<pbFightEffect> attackEffect = new List<pbFightEffect>();
            for (int i = 0; i < eData.Count; i++)
            {
                if (eData[i].type.Value == (int) CommandEffType.AttackCube ||
                    eData[i].type.Value == (int) CommandEffType.DeSheild ||
                    eData[i].type.Value == (int) CommandEffType.Heal)
                    continue;
                attackEffect.Add(eData[i]);
            }
            CommandEffectMgr.Instance.DirectExecEffect(attackEffect, EffectSource.Attack);

            isFinish = true;
            // 玩家攻击成功，触发行动
            if (BattleManager.Instance.CurrentBattle.Type == BattleType.Pve)
                TriggerMgr.Instance.TryTriggerByEvent(TriggerEventType.Attack);
        }

        /// <summary>
        /// A lone attack record has nothing to show: it finishes and, in PvE, fires the trigger.
        /// </summary>
        public override void Exec(pbFightEffect data)
        {
            isFinish = true;

            if (BattleManager.Instance.CurrentBattle.Type == BattleType.Pve)
                TriggerMgr.Instance.TryTriggerByEvent(TriggerEventType.Attack);
        }
    }
    
    public class BombCubeCommandEffect : CommandEffectBase
    {
        public BombCubeCommandEffect(CommandEffType type) : base(type)
        {
        }

        public override void Exec(pbFightEffect data)
        {
            // args[0] is the id of the cube to blow up.
            Cube c = RubikMgr.Instance.RubikInstance.GetCubeByCubeId(data.args[0]);
            c.BombUp();
            isFinish = true;
            // 玩家攻击成功，触发行动
            if (BattleManager.Instance.CurrentBattle.Type == BattleType.Pve)
                TriggerMgr.Instance.TryTriggerByEvent(TriggerEventType.Attack);
        }
    }

    /// <summary>
    /// Finishes at once without changing anything.
    /// </summary>
    public class ChangeBanStatusEffect : CommandEffectBase
    {
        public ChangeBanStatusEffect(CommandEffType type) : base(type)
        {
        }

        public override void Exec(pbFightEffect data)
        {
            isFinish = true;
        }

        private void DestroyEffect(object go)
        {
            ResourceManager.Instance.DestroyGameObject((GameObject) go);
        }
    }
    
    /// <summary>
    /// Switches a player's role and tells the fight view about it.
    /// </summary>
    public class ChangeRoleEffect : CommandEffectBase
    {
        public ChangeRoleEffect(CommandEffType type) : base(type) { }

        public override void Exec(pbFightEffect data)
        {
            int uid = data.user_id.Value;
            // Any player still moving is snapped to the end of the move before the role changes.
            CommandEffectMgr.Instance.EndMoving();
            // The new role id comes from args[1], not args[0].
            int roleId = data.args[1];
            Player p = BattleManager.Instance.CurrentBattle.GetPlayer(uid);
            if(p != null)
                p.ChangeRole(roleId);

            FightPresent pf = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
            // The view call is skipped when the "fight" view is not a FightView.
            FightView fv = pf.GetView("fight") as FightView;
            if (fv != null)
            {
                fv.OnChangePlayer(uid, roleId);
            }
            isFinish = true;
        }
    }

    /// <summary>
    /// Finishes at once, so it never holds HasEffectRunning true past the next update.
    /// </summary>
    public class ChangeTimeEffect : CommandEffectBase
    {
        public ChangeTimeEffect(CommandEffType type) : base(type)
        {
        }
        public override void Exec(pbFightEffect data)
        {
            isFinish = true;
        }
    }

    public class ChangeTowerEffect : CommandEffectBase
    {
        public ChangeTowerEffect(CommandEffType type) : base(type)
        {
        }

        public override void Exec(pbFightEffect data)
        {
            int uid = data.user_id.Value;
            // The new tower id comes from args[1]. An unknown user id leaves every player
            // unchanged.
            int towerId = data.args[1];
            Player p = BattleManager.Instance.CurrentBattle.GetPlayer(uid);
            if(p != null)
                p.ChangeTower(towerId);

            isFinish = true;
        }
    }

    /// <summary>
    /// Base of all effects. GetCommandEffect creates it and registers it, then SetSource and
    /// StartEffect run it. Exec or ParseData eventually sets isFinish, and the manager's
    /// UpdateLogic then drops it.
    /// </summary>
    public class CommandEffectBase 
    {
        /// <summary>
        /// StartEffect assigns the caller's list here without copying. Records a subclass removes
        /// from eData also disappear from the caller's list, and HandleAndClear empties it.
        /// </summary>
        protected List<pbFightEffect> eData;

        public CommandEffType eType;

        public EffectSource eSource;

        public string name = string.Empty;

        /// <summary>
        /// Once true, the manager removes this effect on its next UpdateLogic and stops counting it
        /// as running.
        /// </summary>
        public bool isFinish;

        public bool waitingCB;

        public Player player;

        /// <summary>
        /// Kept for DelayStartEffect, which reads it when the coroutine starts.
        /// </summary>
        private float _delay;

        public CommandEffectBase(CommandEffType type)
        {
            eType = type;
            eData = new List<pbFightEffect>();
            isFinish = false;
            waitingCB = false;
        }

        public void SetSource(EffectSource source)
        {
            this.eSource = source;
        }

        public void AddData(pbFightEffect data)
        {
            eData.Add(data);
        }

        public virtual void ParseData()
        {
        }

        public virtual void StartEffect(List<pbFightEffect> data, Player p = null, float delay = 0)
        {
            eData = data;
            _delay = delay;
            if (_delay > 0)
            {
                GameManager gm = GameObject.Find("Manager").GetComponent<GameManager>();
                // With a positive delay, the GameManager component of the object named Manager
                // runs StartEffect after _delay seconds.
                gm.StartCoroutine(DelayStartEffect());
            }
            else
            {
                StartEffect();
            }
        }

        private System.Collections.IEnumerator DelayStartEffect()
        {
            yield return new WaitForSeconds(_delay);
            StartEffect();
        }

        /// <summary>
        /// Exactly one record goes to Exec, and more than one goes to ParseData. The count is read
        /// again after Exec, so an Exec that consumes records does not also trigger ParseData. An
        /// empty list runs neither, and isFinish stays false.
        /// </summary>
        public virtual void StartEffect()
        {
            if (eData.Count == 1)
            {
                Exec(eData[0]);
            }

            if (eData.Count > 1)
            {
                ParseData();
            }
        }

        /// <summary>
        /// Moves bracketed groups out of data. ActiveSkillRangeGroup and PlayEffect open a bracket
        /// and their End types close it, sharing one depth counter r. Everything from the outermost
        /// opener to its matching closer forms one group. For example, [Hurt, PlayEffect, Heal,
        /// EndPlayEffect, AddProp] returns [[PlayEffect, Heal, EndPlayEffect]] and leaves data as
        /// [Hurt, AddProp].
        /// </summary>
        protected List<List<pbFightEffect>> ParseSkillRange(List<pbFightEffect> data)
        {
            int r = 0;
            // 保留分组的列表
            List<List<pbFightEffect>> result = new List<List<pbFightEffect>>();
            // 分组缓存
            List<pbFightEffect> group = new List<pbFightEffect>();

            // i advances only past records left in place; each removal shifts the next record into
            // slot i.
            for (int i = 0; i < data.Count;)
            {
                if (data[i].type.Value == (int) CommandEffType.ActiveSkillRangeGroup)
                {
                    r++;
                    group.Add(data[i]);
                    data.RemoveAt(i);
                    continue;
                }

                if (data[i].type.Value == (int) CommandEffType.EndActiveSkillRangeGroup)
                {
                    r--;
                    group.Add(data[i]);
                    data.RemoveAt(i);
                    // A group is emitted only when depth returns to 0. Records of a bracket still
                    // open at the end of the list are removed from data but not returned.
                    if (r == 0)
                    {
                        result.Add(group);
                        group = new List<pbFightEffect>();
                    }

                    continue;
                }

                if (data[i].type.Value == (int) CommandEffType.PlayEffect)
                {
                    r++;
                    group.Add(data[i]);
                    data.RemoveAt(i);
                    continue;
                }

                if (data[i].type.Value == (int) CommandEffType.EndPlayEffect)
                {
                    r--;
                    group.Add(data[i]);
                    data.RemoveAt(i);
                    if (r == 0)
                    {
                        result.Add(group);
                        group = new List<pbFightEffect>();
                    }

                    continue;
                }


                // 在技能中,分组之内是技能嵌套之内
                if (r > 0)
                {
                    group.Add(data[i]);
                    data.RemoveAt(i);
                    continue;
                }

                i++;
            }


            return result;
        }

        /// <summary>
        /// Each group is dispatched separately, in order, so each gets its own effect objects.
        /// </summary>
        public void ExecGroupSkill(List<List<pbFightEffect>> data, EffectSource source = EffectSource.Normal)
        {
            for (int i = 0; i < data.Count; i++)
            {
                CommandEffectMgr.Instance.DirectExecEffect(data[i], source);
            }
        }

        /// <summary>
        /// Hooks for subclasses; the base versions do nothing.
        /// </summary>
        public virtual void Exec(pbFightEffect data)
        {
        }

        public virtual void UpdateLogic(float delta)
        {
        }

        // 技能阶段完成效果
        public virtual void Finish()
        {
            isFinish = true;
        }

        /// <summary>
        /// 处理结束
        /// </summary>
        public virtual void HandleAndClear()
        {
            isFinish = true;
            // Called for every tracked effect by RunoverAndClear and Reset. Because eData is the
            // list last passed to StartEffect, the caller's list is emptied as well.
            eData.Clear();
        }
    }

    /// <summary>
    /// Central dispatcher and registry of fight-effect playback, created on first access to
    /// Instance.
    /// </summary>
    public class CommandEffectMgr
    {
        private static CommandEffectMgr _instance = null;
        /// <summary>
        /// Record lists stored by RegistData until ExecRegist runs them. Registering the same name
        /// again replaces the earlier list, and any entry makes HasRoutineEffect true.
        /// </summary>
        private Dictionary<string, List<pbFightEffect>> pbDatas = new Dictionary<string, List<pbFightEffect>>();

        /// <summary>
        /// Every effect made by the factory, whether or not it was started, until UpdateLogic finds
        /// it finished or a clear empties the list.
        /// </summary>
        private List<CommandEffectBase> allEffects = new List<CommandEffectBase>();

        public static CommandEffectMgr Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CommandEffectMgr();
                }

                return _instance;
            }
        }

        public void RegistData(string name, List<pbFightEffect> data)
        {
            // The deep clone means later changes to the caller's list do not reach the stored
            // copy.
            pbDatas[name] = Serializer.DeepClone(data);
        }


        /// <summary>
        /// 通用表现执行
        /// </summary>
        /// <param name="name"></param>
        public void ExecRegist(string name, EffectSource es = EffectSource.Normal)
        {
            List<pbFightEffect> entity;
            // Runs with copy false, because the stored list is already a private clone. The entry
            // is then removed, so a second call with the same name does nothing.
            if (pbDatas.TryGetValue(name, out entity))
            {
                ExecCommandEffect(entity, false, false, es);
                pbDatas.Remove(name);
            }
        }

        public bool HasEffectRunning()
        {
            // Unfinished TriggerEvent effects are ignored, so they alone never make the fight
            // count as busy.
            if (allEffects.Count <= 0)
                return false;

            for (int i = 0; i < allEffects.Count; i++)
            {
                if (allEffects[i].isFinish != true && allEffects[i].eType != CommandEffType.TriggerEvent)
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasAttackOrSkill()
        {
            // True while SkillManager reports a running skill or any ActiveSkill effect is
            // unfinished.
            if (SkillManager.Instance.CheckRuningSkill())
                return true;

            for (int i = 0; i < allEffects.Count; i++)
            {
                if (allEffects[i].eType == CommandEffType.ActiveSkill && !allEffects[i].isFinish)
                    return true;
            }

            return false;
        }

        public bool HasRoutineEffect()
        {
            // Also true when registered data is still waiting for ExecRegist.
            if (HasEffectRunning() || SkillManager.Instance.CheckRuningSkill() || pbDatas.Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Lookup only: returns the first tracked effect of the type in creation order, or null. It
        /// never creates one, unlike the private int overload.
        /// </summary>
        public CommandEffectBase GetCommandEffect(CommandEffType type)
        {
            for (int i = 0; i < allEffects.Count; i++)
            {
                if (allEffects[i].eType == type)
                {
                    return allEffects[i];
                }
            }

            return null;
        }

        // 直接执行表现数据
        public void DirectExecEffect(List<pbFightEffect> data, EffectSource source = EffectSource.Normal)
        {
            // 执行分组效果
            if (data[0].type.Value == (int) CommandEffType.PlayEffect)
            {
                // data must hold at least one record, since data[0] is read first. Passing an int
                // selects the private overload, which creates and registers a new effect. A list
                // that starts with PlayEffect is handed whole to that one effect.
                CommandEffectBase eb = GetCommandEffect(data[0].type.Value);
                if (eb != null)
                {
                    eb.SetSource(source);
                    eb.StartEffect(data);
                }
            }
            else
            {
                // Otherwise the list is scanned once. A record whose type has no effect class is
                // skipped, even inside a PlayEffect bracket. startCount tracks bracket depth, and
                // sgroup collects the bracket until depth returns to 0.
                int startCount = 0;
                List<pbFightEffect> sgroup = new List<pbFightEffect>();
                for (int i = 0; i < data.Count; i++)
                {
                    CommandEffectBase ceb = GetCommandEffect(data[i].type.Value);
                    if (ceb != null)
                    {
                        if (data[i].type.Value == (int)CommandEffType.DirectMove)
                        {
                            ceb.SetSource(source);
                            // Records before the DirectMove were already handled here, so the move
                            // effect gets the DirectMove record and everything after it, in the
                            // shared list.
                            data.RemoveRange(0, i);
                            ceb.StartEffect(data);
                            break;
                        }
                        // Range groups also take over the whole remaining list, including any
                        // records already handled earlier in it.
                        if (data[i].type.Value == (int)CommandEffType.ActiveSkillRangeGroup)
                        {
                            ceb.SetSource(source);
                            ceb.StartEffect(data);
                            break;
                        }
                        // 变身
                        if (data[i].type.Value == (int)CommandEffType.ChangeRole)
                        {
                            ceb.SetSource(source);
                            // The ChangeRole record runs alone and stays in data, and scanning
                            // goes on.
                            ceb.StartEffect(new List<pbFightEffect> { data[i] });
                            continue;
                        }
                        if (data[i].type.Value == (int) CommandEffType.PlayEffect)
                        {
                            startCount++;
                            sgroup.Add(data[i]);
                            data.RemoveAt(i);
                            // Stepping back after a removal keeps i on the record that slid into
                            // the freed slot.
                            i--;
                            continue;
                        }

                        if (data[i].type.Value == (int) CommandEffType.EndPlayEffect)
                        {
                            startCount--;
                            sgroup.Add(data[i]);
                            data.RemoveAt(i);
                            i--;
                            if (startCount == 0)
                            {
                                CommandEffectBase ccc = GetCommandEffect((int) CommandEffType.PlayEffect);
                                if (ccc != null)
                                {
                                    ccc.SetSource(source);
                                    ccc.StartEffect(sgroup);
                                }

                                sgroup = new List<pbFightEffect>();
                            }

                            continue;
                        }

                        if (startCount > 0)
                        {
                            sgroup.Add(data[i]);
                            data.RemoveAt(i);
                            i--;
                            continue;
                        }

                        List<pbFightEffect> cdata = new List<pbFightEffect>();
                        cdata.Add(data[i]);

                        // A CreateEventProp directly after a RefreshProp joins its bundle and is
                        // removed, so the scan does not handle it again.
                        if (data[i].type.Value == (int) CommandEffType.RefreshProp && i + 1 < data.Count)
                        {
                            if (data[i + 1].type.Value == (int) CommandEffType.CreateEventProp)
                            {
                                cdata.Add(data[i + 1]);
                                data.RemoveAt(i + 1);
                            }
                        }
                        
                        // 特殊处理，收集道具相关数据到一个entity，用于结算值发放流程
                        if (data[i].type.Value == (int)CommandEffType.AddProp)
                        {
                            // An AddProp also takes the run after it. Further AddProp records join
                            // the bundle, and each Hurt is started alone right away, before the
                            // bundle. For example, at i = 2 with types AddProp, Hurt, Walk at 3 to
                            // 5, the bundle holds 2 and 3, Hurt 4 starts alone, i becomes 4, and
                            // the loop's i++ resumes at the Walk.
                            int ix = i;
                            for (int j = (i+1); j < data.Count; j++)
                            {
                                if (data[j].type.Value != (int) CommandEffType.AddProp &&
                                    data[j].type.Value != (int) CommandEffType.Hurt)
                                {
                                    break;
                                }

                                if (data[j].type.Value != (int) CommandEffType.Hurt)
                                {
                                    cdata.Add(data[j]);
                                }
                                else
                                {
                                    // 伤害数据单独处理
                                    CommandEffectBase ccc = GetCommandEffect(data[j].type.Value);
                                    ccc.SetSource(source);
                                    List<pbFightEffect> t = new List<pbFightEffect>();
                                    t.Add(data[j]);
                                    ccc.StartEffect(t);
                                }

                                ix++;
                            }

                            i = ix;

                            // For walk-sourced effects, the reward handler is seeded with the
                            // bundle before the AddProp effect starts.
                            if (source == EffectSource.Walk)
                            {
                                // 步行路上初始化预结算信息
                                BattleBase battle = BattleManager.Instance.CurrentBattle;
                                RewardHandler rHandler = battle.RHandler.Get();
                                rHandler.Init(cdata, SourceType.Walk);
                            }
                        }

                        ceb.SetSource(source);
                        ceb.StartEffect(cdata);
                    }
                }
            }
        }

        /// <summary>
        /// Pulls every SSData record out of the list and runs each alone, in order, before
        /// ExecCommandEffect looks at anything else.
        /// </summary>
        private void FilterDirectEffect(List<pbFightEffect> data)
        {
            int i = 0;
            while (i < data.Count)
            {
                pbFightEffect pb = data[i];
                if (pb.type.Value == (int) CommandEffType.SSData)
                {
                    data.RemoveAt(i);
                    DirectExecEffect(new List<pbFightEffect> {pb});
                }
                else
                {
                    i++;
                }
            }
        }

        /// <summary>
        /// With copy true, the list is deep-cloned so the caller's list is not consumed. Otherwise,
        /// the caller's list is emptied or handed to an effect.
        /// </summary>
        public void ExecCommandEffect(List<pbFightEffect> data, bool copy = true, bool stageSwitch = false, EffectSource source = EffectSource.Normal)
        {
            List<pbFightEffect> newPbData = data;
            if (copy)
            {
                newPbData = Serializer.DeepClone(data);
            }

            FilterDirectEffect(newPbData);

            bool hasEffect = false;

            int startCount = 0;
            List<pbFightEffect> sgroup = new List<pbFightEffect>();
            // i stays 0 throughout. Each pass consumes the head record, either into a group or
            // through the RemoveAt at the bottom, until the list is empty or an effect takes it
            // over.
            for (int i = 0; i < newPbData.Count;)
            {
                pbFightEffect pb = newPbData[i];
                if (startCount == 0)
                {
                    // Outside a bracket, a Walk, ActiveSkill or DirectMove record hands the whole
                    // remaining list to one effect, and the scan stops.
                    if (pb.type.Value == (int) CommandEffType.Walk ||
                        pb.type.Value == (int) CommandEffType.ActiveSkill || 
                        pb.type.Value == (int) CommandEffType.DirectMove)
                    {
                        CommandEffectBase ceb1 = GetCommandEffect(pb.type.Value);
                        // A DirectMove that follows records already handled in this call starts
                        // after a 1-second delay; a leading one starts at once.
                        if (pb.type.Value == (int) CommandEffType.DirectMove && hasEffect == true)
                        {
                            ceb1.SetSource(source);
                            ceb1.StartEffect(newPbData, null, 1f);
                        }
                        else
                        {
                            ceb1.SetSource(source);
                            ceb1.StartEffect(newPbData);
                        }

                        break;
                    }
                }

                // Set by any record that did not take over the list, including records inside a
                // bracket.
                hasEffect = true;

                if (pb.type.Value == (int) CommandEffType.PlayEffect)
                {
                    startCount++;
                    sgroup.Add(newPbData[i]);
                    newPbData.RemoveAt(i);
                    continue;
                }

                if (pb.type.Value == (int) CommandEffType.EndPlayEffect)
                {
                    startCount--;
                    sgroup.Add(newPbData[i]);
                    newPbData.RemoveAt(i);
                    if (startCount == 0)
                    {
                        CommandEffectBase ccc = GetCommandEffect((int) CommandEffType.PlayEffect);
                        if (ccc != null)
                        {
                            ccc.SetSource(source);
                            ccc.StartEffect(sgroup);
                        }

                        sgroup = new List<pbFightEffect>();
                    }

                    continue;
                }

                if (startCount > 0)
                {
                    sgroup.Add(newPbData[i]);
                    newPbData.RemoveAt(i);
                    continue;
                }

                // Creates and registers a new effect, or returns null for a type without an effect
                // class, in which case the record is dropped.
                CommandEffectBase ceb = GetCommandEffect(pb.type.Value);
                if (ceb != null)
                {
                    List<pbFightEffect> cdata = new List<pbFightEffect>();
                    cdata.Add(newPbData[i]);

                    if (pb.type.Value == (int) CommandEffType.RefreshProp && i + 1 < newPbData.Count)
                    {
                        if (newPbData[i + 1].type.Value == (int) CommandEffType.CreateEventProp)
                        {
                            cdata.Add(newPbData[i + 1]);
                            newPbData.RemoveAt(i + 1);
                        }
                    }

                    // 特殊处理，收集道具相关数据到一个entity，用于结算值发放流程
                    if (newPbData[i].type.Value == (int)CommandEffType.AddProp)
                    {
                        int ix = i;
                        for (int j = (i + 1); j < newPbData.Count; j++)
                        {
                            if (newPbData[j].type.Value != (int)CommandEffType.AddProp &&
                                newPbData[j].type.Value != (int)CommandEffType.Hurt)
                            {
                                break;
                            }

                            if (newPbData[j].type.Value != (int)CommandEffType.Hurt)
                            {
                                cdata.Add(newPbData[j]);
                            }
                            else
                            {
                                // 伤害数据单独处理
                                CommandEffectBase ccc = GetCommandEffect(newPbData[j].type.Value);
                                ccc.SetSource(source);
                                List<pbFightEffect> t = new List<pbFightEffect>();
                                t.Add(newPbData[j]);
                                ccc.StartEffect(t);
                            }

                            ix++;
                        }

                        // Removes the run that was bundled or started, e.g. i = 0 and ix = 2
                        // removes indices 1 and 2. The AddProp itself is removed just below.
                        newPbData.RemoveRange(i + 1, ix - i);

                        if (source == EffectSource.Walk)
                        {
                            // 步行路上初始化预结算信息
                            BattleBase battle = BattleManager.Instance.CurrentBattle;
                            RewardHandler rHandler = battle.RHandler.Get();
                            rHandler.Init(cdata, SourceType.Walk);
                        }
                    }
                    ceb.SetSource(source);
                    ceb.StartEffect(cdata);
                }

                newPbData.RemoveAt(i);
            }
        }

        /// <summary>
        /// Ticks every effect first, including any added during the tick, since the count is read
        /// on each pass. Finished effects are then removed, and the next queued fight command gets
        /// a chance to run.
        /// </summary>
        public void UpdateLogic(float delta)
        {
            if (allEffects != null)
            {
                for (int i = 0; i < allEffects.Count; i++)
                {
                    allEffects[i].UpdateLogic(delta);
                }

                int ix = 0;
                while (ix < allEffects.Count)
                {
                    if (allEffects[ix].isFinish)
                    {
                        allEffects.RemoveAt(ix);
                        continue;
                    }

                    ix++;
                }

                FightCmdMgr.Instance.TryExecuteCommand();
            }
        }

        /// <summary>
        /// Factory: each call builds a new instance for the type, even when one of that type is
        /// already active, and registers it. Types without a case return null and register nothing.
        /// </summary>
        private CommandEffectBase GetCommandEffect(int etype)
        {
            CommandEffectBase cbb = null;
            CommandEffType cet = (CommandEffType) etype;
            switch (cet)
            {
                case CommandEffType.Walk:
                    cbb = new WalkCommandEffect(cet);
                    break;
                case CommandEffType.DeProp:
                    cbb = new DePropCommandEffect(cet);
                    break;
                case CommandEffType.AddProp:
                    cbb = new AddPropCommandEffect(cet);
                    break;
                case CommandEffType.Attack:
                    cbb = new AttackCommandEffect(cet);
                    break;
                case CommandEffType.AttackCube:
                    cbb = new BombCubeCommandEffect(cet);
                    break;
                case CommandEffType.Hurt:
                    cbb = new HurtCommandEffect(cet);
                    break;
                case CommandEffType.Heal:
                    cbb = new HealCommandEffect(cet);
                    break;
                case CommandEffType.DeSheild:
                    cbb = new DeShieldCommandEffect(cet);
                    break;
                case CommandEffType.AddSheild:
                    cbb = new AddShieldCommandEffect(cet);
                    break;
                case CommandEffType.CreateEventProp:
                    cbb = new CreateEventPropCommandEffect(cet);
                    break;
                case CommandEffType.TripleEventProp:
                    cbb = new EventPropTripleCommandEffect(cet);
                    break;
                case CommandEffType.RefreshProp:
                    cbb = new RefreshCubeCommandEffect(cet);
                    break;
                case CommandEffType.RefreshCD:
                    cbb = new RefreshSkillCDCommandEffect(cet);
                    break;
                case CommandEffType.TriggerEventProp:
                    cbb = new TriggerEventPropCommandEffect(cet);
                    break;
                case CommandEffType.PassiveSkill:
                    cbb = new PSkillCommandEffect(cet);
                    break;
                case CommandEffType.ActiveSkill:
                    cbb = new ASkillCommandEffect(cet);
                    break;
                case CommandEffType.MoveEventProp:
                    cbb = new MovePropCommandEffect(cet);
                    break;
                case CommandEffType.TriggerEvent:
                    cbb = new TriggerEventCommandEffect(cet);
                    break;
                case CommandEffType.DirectMove:
                    cbb = new MovePlayerCommandEffect(cet);
                    break;
                case CommandEffType.TurnTime:
                    cbb = new TurnTimeCommandEffect(cet);
                    break;
                case CommandEffType.RepairCube:
                    cbb = new RepairCubeCommandEffect(cet);
                    break;
                case CommandEffType.ChangeRole:
                    cbb = new ChangeRoleEffect(cet);
                    break;
                case CommandEffType.ChangeTower:
                    cbb = new ChangeTowerEffect(cet);
                    break;
                
                    
                // 改变道具使用
                case CommandEffType.ConsumeProp:
                    cbb =new UsePropEffect(cet);
                    break;
                // 改变时间
                case CommandEffType.ChangeTime:
                    cbb =new ChangeTimeEffect(cet);
                    break;
                
                case CommandEffType.Exception:
                    cbb =new ExceptionEffect(cet);
                    break;
            }

            if (cbb != null)
            {
                allEffects.Add(cbb);
            }

            return cbb;
        }

        public List<CommandEffectBase> GetEffects(CommandEffType type)
        {
            // Finished effects not yet removed by UpdateLogic are included.
            List<CommandEffectBase> rs = new List<CommandEffectBase>();
            for (int i = 0; i <  allEffects.Count; i++)
            {
                if (allEffects[i].eType == type)
                {
                    rs.Add(allEffects[i]);
                }
            }

            return rs;
        }

        // 结束方块移动表现，发生在战斗结束的时候
        public void EndMoving()
        {
            // Without a current battle, nothing happens; otherwise every player still moving is
            // jumped to the end of its move.
            if (BattleManager.Instance.CurrentBattle != null)
            {
                List<Player> pl = BattleManager.Instance.CurrentBattle.GetAllPlayers();
                foreach (var p in pl)
                {
                    if (p.IsMoving)
                    {
                        p.MoveToEnd();
                    }
                }
            }
        }

        /// <summary>
        /// Kills attack skills, finishes player moves, and clears every effect and all registered
        /// data. Reset does the same except for finishing player moves.
        /// </summary>
        public void RunoverAndClear()
        {
            SkillManager.Instance.KillAttackSkill();
            
            if (BattleManager.Instance.CurrentBattle != null)
            {
                List<Player> pl = BattleManager.Instance.CurrentBattle.GetAllPlayers();
                foreach (var p in pl)
                {
                    if (p.IsMoving)
                    {
                        p.MoveToEnd();
                    }
                }
            }

            for (int i = 0; i < allEffects.Count; i++)
            {
                allEffects[i].HandleAndClear();
            }

            allEffects.Clear();
            pbDatas.Clear();
        }

        public void Reset()
        {
            SkillManager.Instance.KillAttackSkill();

            for (int i = 0; i < allEffects.Count; i++)
            {
                allEffects[i].HandleAndClear();
            }

            allEffects.Clear();
            pbDatas.Clear();
        }
    }
}
