/*
 * Holds one skill instance: its configuration id, cooldown, targets, players, callbacks and the
 * Effect that plays its timeline. Init binds the inputs and builds a fresh Effect. StartSkill
 * starts it along with a timeout clock. Update counts down the cooldown, forces the effect to end
 * after lifeTime seconds, and drops the effect once it reports finished; after that, CheckSkillEnd
 * returns true. ProcesserCallBack pairs an id and a callback name with a delegate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//技能
public class Skill
{
    public float cd;
    public int id;
    public int use_times;
    private string name;
    private Effect effect;
    private Effect allEffect;
    public FireBase fireBase;
    /// <summary>
    /// Keyed by callBackName; built in Init only when callbacks are passed, otherwise left as it
    /// was.
    /// </summary>
    public Dictionary<ProcessCallBack, ProcesserCallBack> allSkillCallBack;
    public Action<Skill> FinishCallBack;

    private GameObject user;
    private ELMEREX.Player player;
    private ELMEREX.Player oplayer;
    private ELMEREX.SkillTarget[] target;
    private List<CallBackSkillType> deleteEffect = new List<CallBackSkillType>();

    /// <summary>
    /// Seconds after StartSkill before Update forces the effect to end.
    /// </summary>
    private int lifeTime = 120; //临时存储时间
    private float startTime = 0;
    private float curTime = 0;
    private bool _start = false;

    public Skill()
    {
    }

    /// <summary>
    /// Looked up from Data on each access, so changing id changes what this returns.
    /// </summary>
    public config_skill_editor data
    {
        get
        {
            return Data.GetSkill(this.id);
        }
    }

    public string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            this.name = value;
        }
    }

    public GameObject User { get { return this.user; } }

    public ELMEREX.Player Player { get { return this.player; } }

    public ELMEREX.Player OPlayer { get { return this.oplayer; } }

    public ELMEREX.SkillTarget[] Target { get { return this.target; } }
    /// <summary>
    /// Null when no targets were given; otherwise every target with that name, possibly an empty
    /// list.
    /// </summary>
    public List<ELMEREX.SkillTarget> GetTarget(string name)
    {
        if (this.target == null)
            return null;
        List<ELMEREX.SkillTarget> result = new List<ELMEREX.SkillTarget>();
        for (int i = 0; i < this.target.Length; i++)
        {
            if (this.target[i].name == name)
                result.Add(this.target[i]);
        }
        return result;
    }
    /// <summary>
    /// First target matching both names, or null.
    /// </summary>
    public ELMEREX.SkillTarget GetTarget(string name, string subName)
    {
        if (this.target == null)
            return null;
        for (int i = 0; i < this.target.Length; i++)
        {
            if (this.target[i].name == name && this.target[i].subName == subName)
                return this.target[i];
        }
        return null;
    }

    /// <summary>
    /// Returns false when no configuration exists for id; targets, user and players are still
    /// stored, and the previous Effect, if any, is kept.
    /// </summary>
    public bool Init(int id, GameObject user = null, ELMEREX.SkillTarget[] target = null, ProcesserCallBack[] callBack = null, ELMEREX.Player player = null, ELMEREX.Player oplayer = null)
    {
        this.target = target;
        this.user = user;
        this.player = player;
        this.oplayer = oplayer;

        if (callBack != null && callBack.Length > 0)
        {
            allSkillCallBack = new Dictionary<ProcessCallBack, ProcesserCallBack>();
            for (int i = 0; i < callBack.Length; i++)
            {
                // Dictionary.Add throws on a repeated callBackName.
                allSkillCallBack.Add(callBack[i].callBackName, callBack[i]);
            }
        }

        this.id = id;
        if (this.data == null)
            return false;

        this.InitCD();

        // Reset so the next StartSkill records a new start time.
        this._start = false;

        allEffect = new Effect();
        allEffect.Init(this);
        return true;
    }

    /// <summary>
    /// Calling again while started keeps the first start time; once the effect has finished and
    /// been dropped, Init is needed before this does anything.
    /// </summary>
    public void StartSkill()
    {
        if (allEffect != null)
        {
            allEffect.Start();

            //添加超时保护
            if (!_start)
            {
                _start = true;
                this.startTime = Time.realtimeSinceStartup;
                this.curTime = this.startTime;
            }
        }
    }

    public bool CheckSkillEnd()
    {
        // Invokes FinishCallBack on every call while finished, not only once.
        if (allEffect == null || allEffect.IsEnd)
        {
            if (FinishCallBack != null)
                FinishCallBack(this);
            return true;
        }

        return false;
    }

    public void Update(float deltaTime)
    {
        // Cooldown only decreases and is clamped at zero.
        if (this.cd > 0)
        {
            this.cd -= deltaTime;
            this.cd = Math.Max(this.cd, 0f);
        }
  
        if (this._start)
        {
            this.curTime += deltaTime;

            // curTime grows by deltaTime from startTime, so the difference is time since
            // StartSkill; example: once it passes 120 seconds, the effect is forced to end.
            if (allEffect != null && (this.curTime - this.startTime) > lifeTime)
            {
                allEffect.ForceEnd();
            }
        }

        // Once Effect.Update reports finished the reference is cleared, which CheckSkillEnd treats
        // as ended.
        if (this.allEffect != null && this.allEffect.Update(Time.deltaTime))
            this.allEffect = null;
    }

    public void InitCD()
    {
        this.cd = this.data.cd;
    }

    /// <summary>
    /// 中断技能
    /// </summary>
    public void interrupt()
    {
        if (effect != null)
            effect.ForceEnd();
        if (this.allEffect != null)
            this.allEffect.ForceEnd();
    }

    public void End()
    {
        if (effect != null)
            effect.ForceEnd();
        if (this.allEffect != null)
            this.allEffect.ForceEnd();
    }
}

/// <summary>
/// callBackName is not set by the constructor; Skill.Init uses it as the dictionary key, so two
/// callbacks left with the same name make Init throw.
/// </summary>
public class ProcesserCallBack
{
    public int id;
    public ProcessCallBack callBackName;
    public ProcesserCallBack.callBack CallBack;
    public object param;
    public ProcesserCallBack(int id, callBack calBac)
    {
        this.id = id;
        this.CallBack = calBac;
    }
    public delegate void callBack(object param);
}
