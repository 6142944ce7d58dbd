/*
 * Plays one skill configuration as a timeline of fixed 1/30-second frames. Update passes elapsed
 * time to Tick, and Tick runs UpdateLogic once for each whole frame. UpdateLogic starts an
 * action_processor for each configured frame whose frame_index has been reached and updates the
 * running ones. It ends those that report done or whose frame_length has passed. A LOOP frame
 * switches to looping: no new frames start and the frame counter jumps back each pass until the
 * loop processor's set of looping processors is empty. Init must come before Start, and Update
 * does nothing until Start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ProtoBuf;

//技能、特效
public class Effect
{
    /// <summary>
    /// Maps each frame action to the processor type UpdateLogic creates for it; an action missing
    /// from this map gets a plain action_processor instead.
    /// </summary>
    public static Dictionary<SkillFrameAction, Type> ActionProcessors;
    static Effect()
    {
        ActionProcessors = new Dictionary<SkillFrameAction, Type>();
        ActionProcessors[SkillFrameAction.PLAY_SOUND] = typeof(action_play_sound);
        ActionProcessors[SkillFrameAction.PLAY_ANIMATE] = typeof(action_play_animate);
        ActionProcessors[SkillFrameAction.ATTACK] = typeof(action_attack);
        ActionProcessors[SkillFrameAction.EFFECT] = typeof(action_create_effect);
        ActionProcessors[SkillFrameAction.PROCESSER] = typeof(action_processer);
        ActionProcessors[SkillFrameAction.LOOP] = typeof(action_loop);
        ActionProcessors[SkillFrameAction.SHAKE] = typeof(action_shake_object);
        ActionProcessors[SkillFrameAction.DELETE_EFFECT] = typeof(action_delete_effect);
        ActionProcessors[SkillFrameAction.CHANGE_STATUS] = typeof(action_chang_status);
    }
    /// <summary>
    /// Time carried between Tick calls; when Tick returns false, less than FrameLength remains
    /// here.
    /// </summary>
    protected float _timer = 0;
    /// <summary>
    /// Index of the next entry in the configured frames array still to be started; entries are
    /// consumed strictly in array order.
    /// </summary>
    private int current_frame_index = 0;
    private int frame_action_count = 0;
    /// <summary>
    /// Processors currently running; each stays until its update returns true or its frame window
    /// passes, and the cant_* checks read only this list.
    /// </summary>
    private List<action_processor> frames = new List<action_processor>();
      /// <summary>
      /// Scratch list so removal happens after the update pass instead of while that pass is
      /// indexing frames.
      /// </summary>
      private List<action_processor> removed_frame = new List<action_processor>();
    private Skill _skill = null;
    private config_skill_editor _effect;

    //循环
    private action_loop loopProces = null;    
    private bool _start = false;
    private bool _end = false;
    /// <summary>
    /// Current timeline frame, compared with each config frame's frame_index; Tick advances it and
    /// JumpImplement moves it back.
    /// </summary>
    protected int frame_num = 0;
    public readonly float FrameLength = 1f / 30;

    public Effect()
    {
    }

    public Skill skill { get { return this._skill; } }

    public bool IsEnd { get { return this._end; } }

    private bool jump = false;
    private int jump_to_frame_index = 0;
    private bool _looping = false;
    /// <summary>
    /// Clearing Loop also drops the loop processor, so looping resumes only when another LOOP frame
    /// starts.
    /// </summary>
    public bool Loop
    {
        get { return this._looping; }
        set
        {
            this._looping = value;
            if (!this._looping)
                this.loopProces = null;
        }
    }

    public int loop_count = 0;
    public bool _cancel_loop = false;
    // 回调类型
    public CallBackSkillType effectType = CallBackSkillType.NONE;


    /// <summary>
    /// Caches the skill's configuration once, so later changes to skill.id do not reach an Effect
    /// already initialized.
    /// </summary>
    public void Init(Skill skill, CallBackSkillType type=CallBackSkillType.NONE)
    {
        this._skill = skill;
        this._effect = skill.data;
        this.effectType = type;
    }

    #region 行为判断
    /// <summary>
    /// True while any running processor blocks movement; cant_rotate and cant_control follow the
    /// same any-of rule, and all three are false once frames is empty.
    /// </summary>
    public bool cant_move
    {
        get
        {
            for (int i = 0; i < this.frames.Count; i++)
                if (this.frames[i].cant_move) return true;
            return false;
        }
    }

    public bool cant_rotate
    {
        get
        {
            for (int i = 0; i < this.frames.Count; i++)
                if (this.frames[i].cant_rotate) return true;
            return false;
        }
    }

    public bool cant_control
    {
        get
        {
            for (int i = 0; i < this.frames.Count; i++)
                if (this.frames[i].cant_control) return true;
            return false;
        }
    }
    #endregion

    /// <summary>
    /// Does nothing before Start; once ended it keeps returning true without ticking, which is how
    /// Skill.Update knows to drop this effect.
    /// </summary>
    public bool Update(float deltaTime)
    {
        if (this._start && !this._end && this.Tick(deltaTime))
            this.End();
        return this._end;
    }

    public void Cancel_Loop()
    {
        this._cancel_loop = true;
    }

    /// <summary>
    /// 用于特效技能强制落幕（比如游戏结束）
    /// </summary>
    public void ForceEnd()
    {
        // A second call is ignored; processors receive interrupt rather than end, and the list
        // itself is left in place.
        if (_end) return;
        for (int i = 0; i < frames.Count; i++)
            frames[i].interrupt();
        this._end = true;
    }

    /// <summary>
    /// 开始播放
    /// </summary>
    public void Start()
    {
        this._start = true;
    }

    /// <summary>
    /// 结束播放
    /// </summary>
    protected void End()
    {
        // When reached from Update, UpdateLogic has just ended and cleared every processor, so
        // this loop finds none.
        this._end = true;
        for (int i = 0; i < this.frames.Count; i++)
            this.frames[i].end();
    }

    /// <summary>
    /// Runs one timeline frame and returns true when the timeline is finished.
    /// </summary>
    private bool UpdateLogic()
    {
        if (!this._looping)
        {   
            // Starts every configured entry due by now, in array order; an entry with a higher
            // frame_index stops the loop, so a later entry with a lower index waits behind it.
            while (this._effect.frames != null && this.current_frame_index < this._effect.frames.Length && this.frame_num >= this._effect.frames[current_frame_index].frame_index)
            {
                var frame_data = this._effect.frames[current_frame_index];
                Type procesortType = null;
                if (ActionProcessors.TryGetValue(frame_data.action, out procesortType))
                {
                    // init runs before begin, so each processor already knows its owning Effect
                    // and config frame when it begins.
                    var frame = Activator.CreateInstance(procesortType) as action_processor;
                    frames.Add(frame);
                    frame.init(this, frame_data);
                    frame.begin();
                }
                else
                {
                    var frame = new action_processor();
                    frames.Add(frame);
                    frame.init(this, frame_data);
                    frame.begin();
                }

                // The processor just appended is the loop one, so the last element of frames is
                // taken.
                if (frame_data.action == SkillFrameAction.LOOP)
                {
                    loopProces = frames[frames.Count - 1] as action_loop;
                    _looping = true;
                }                    
                
                ++this.current_frame_index;
            }

            if (_looping)
            {
                //直接退出循环
                if(loopProces == null)
                {
                    _looping = false; 
                    return false;
                }

                // Swapping the loop processor to the end makes it update after every other
                // processor in the same pass.
                int ii = frames.IndexOf(loopProces);
                var tmp = frames[frames.Count - 1];
                frames[frames.Count - 1] = loopProces;
                frames[ii] = tmp;

                //解决frame 所有帧结束问题
                for (int i = 0; i < frames.Count; i++)
                {
                    // Every other running processor whose config frame has loop set joins the
                    // loop's set; looping lasts while that set is non-empty.
                    if (frames[i] != loopProces &&frames[i].frame.loop )
                    {                   
                        loopProces.allAction.Add(frames[i]);
                    }
                }
            }
        }

        int wait_for_removed_frame_index = 0;
        bool remove = false;

        //帧数据更新
        for(int i=0; i< this.frames.Count; ++i)
        {
            // End of this processor's window; example: frame_index 10 with frame_length 1 gives
            // 11, so it is updated at frames 10 and 11 and ended at 11.
            wait_for_removed_frame_index = (this.frames[i].frame.frame_index + this.frames[i].frame.frame_length);

            // A processor can finish itself early by returning true, which overrides both its
            // window and its loop flag.
            remove = this.frames[i].update(this.frame_num, this.FrameLength);
            if (remove)
            {
                this.frames[i].end();
                removed_frame.Add(frames[i]);
            }
            else if (!frames[i].frame.loop && this.frame_num >= wait_for_removed_frame_index)
            {
                this.frames[i].end();
                removed_frame.Add(frames[i]);
            }
        }

        for (int i = 0; i <removed_frame.Count; i++)
        {
            this.frames.Remove(removed_frame[i]);

            // Removed processors also leave the loop's set, which is what lets the loop run out.
            if (loopProces != null&& loopProces.allAction.Contains(removed_frame[i]))
            {
                loopProces.allAction.Remove(removed_frame[i]);
            }
        }
        removed_frame.Clear();

        if (this._looping)
        {
            // Example: a loop frame at index 20 jumps to 19, and Tick then adds one to reach 20,
            // so the same window replays without starting new config entries.
            if(this.loopProces.allAction.Count>0)
            {
                wait_for_removed_frame_index = loopProces.frame.frame_index + loopProces.frame.frame_length;
                Jump(loopProces.frame.frame_index-1);
            }
            else
            {
                this._looping = false;
            }
        }

        //需要跳转的情况下不增加帧数
        if (this.jump)
        {
            // Applied after the update pass so every processor in that pass saw the same
            // frame_num.
            this.JumpImplement(this.jump_to_frame_index);
            this.jump = false;
        }            
        //无效配置表保护
        if (this.frame_num > this._effect.frame_count && this.current_frame_index >= this.frame_action_count)
        {
            // The timeline is finished once frame_num passes the configured frame_count and
            // current_frame_index has reached frame_action_count; remaining processors are ended
            // here, not in End.
            if (this.frames.Count > 0)
            {
                for (int i = 0; i < this.frames.Count; ++i)
                    this.frames[i].end();
                this.frames.Clear();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// 跳转到指定帧
    /// </summary>
    /// <param name="frame_index">传入0代表初始状态</param>
    public void Jump(int frame_index)
    {
        // Only records the target; the move happens at the end of the current UpdateLogic pass,
        // and a second Jump before then replaces the first.
        this.jump = true;
        this.jump_to_frame_index = frame_index;
    }

    private void JumpImplement(int frame_index)
    {
        // If no configured entry starts after the target, current_frame_index moves past the end
        // so nothing further starts; otherwise it is kept, so consumed entries are not restarted.
        this.frame_num = frame_index;
        bool flag = false;
        for (int i = 0; i < this._effect.frames.Length; i++)
        {
            if (this._effect.frames[i].frame_index > frame_index)
            {
                flag = true;
                break;
            }
        }
        if (!flag) this.current_frame_index = this._effect.frames.Length;
    }

    /// <summary>
    /// Example: a deltaTime of 0.05 runs UpdateLogic once and keeps about 0.0167 for the next call;
    /// stepping stops as soon as one pass reports the end.
    /// </summary>
    protected bool Tick(float deltaTime)
    {
        this._timer += deltaTime;

        while (this._timer >= this.FrameLength)
        {
            this._timer -= this.FrameLength;
            if (this.UpdateLogic())
                return true;
            this.frame_num++;
        }
        return false;
    }
}
