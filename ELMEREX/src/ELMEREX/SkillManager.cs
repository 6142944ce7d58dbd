/*
 * Keeps the running skills in one list and drives them each frame. A skill is built and
 * initialised from an id, added to the list when started, advanced by Update with the frame delta,
 * and dropped once CheckSkillEnd reports it finished. CreateSkill only prepares a skill, so
 * StartSkill must follow it before Update will advance it; AddSkill does both steps.
 * KillAttackSkill ends and removes, in one pass, every running skill whose data has a frame with
 * the ATTACK action.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ELMEREX
{
    public class SkillManager
    {
        private static SkillManager _instance = null;
        /// <summary>
        /// Created on first access, so every caller shares the same list of running skills.
        /// </summary>
        public static SkillManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SkillManager();
                }
                return _instance;
            }
        }

        //正在运行的skill列表
        private List<Skill> allSkill = new List<Skill>();

        /// <summary>
        /// The returned skill is not in the running list; pass it to StartSkill so Update advances
        /// it.
        /// </summary>
        public Skill CreateSkill(int id, GameObject user = null, SkillTarget[] target = null, ProcesserCallBack[] callBack = null, Player player = null, Player oplayer = null)
        {
            Skill skill = new Skill();
            skill.Init(id, user, target, callBack, player, oplayer);
            return skill;
        }

        public void StartSkill(Skill skill)
        {
            allSkill.Add(skill);
            skill.StartSkill();
        }



        public Skill AddSkill(int id, GameObject user = null, SkillTarget[] target = null, ProcesserCallBack[] callBack = null, Player player= null, Player oplayer =null)
        {
            Skill skill = new Skill();
            skill.Init(id, user, target, callBack, player, oplayer);
            allSkill.Add(skill);
            skill.StartSkill();

            return skill;
        }
        
        //杀死进攻技能（配置了进攻攻击），注意此对象不会回池
        public void KillAttackSkill()
        {
            bool find = false;
            int i = 0;
            while (i < allSkill.Count)
            {
                find = false;
                // Once an ATTACK frame is found, j is set to -1 so the loop starts over at the
                // first frame with find set, and End is called on each step of that second pass.
                for (int j = 0; j < allSkill[i].data.frames.Length; ++j)
                {
                    if (!find)
                    {
                        if (allSkill[i].data.frames[j].action == SkillFrameAction.ATTACK)
                        {
                            find = true;
                            j = -1;
                        }
                    }
                    else
                    {
                        allSkill[i].End();
                    }
                }

                if (!find)
                {
                    ++i;
                }
                else
                {
                    // i is not advanced after removal, because the next skill has moved into index
                    // i.
                    allSkill.RemoveAt(i);
                }
            }
        }

        public bool CheckRuningSkill()
        {
            // True whenever at least one started skill has not yet been removed by Update or
            // KillAttackSkill.
            if (allSkill.Count > 0)
            {
                return true;
            }
            return false;
        }

        //每帧推进
        public void Update(float delta)
        {
            if (allSkill.Count > 0)
            {
                int i = 0;
                // The index only moves past skills that stay, e.g. with three skills where the
                // second ends, index 1 is removed and the former third is checked next at index 1.
                while (i < allSkill.Count)
                {
                    allSkill[i].Update(delta);
                    if (allSkill[i].CheckSkillEnd())
                    {//checkSkillEnd判断是否结束，结束则移除
                        allSkill.RemoveAt(i);
                    }
                    else
                    {
                        ++i;
                    }
                }
            }
        }

    }

    public class SkillTarget
    {
        public string name = null;
        public string subName = null;
        public GameObject go;
        public bool _isUse = false;

        public List<object> param = new List<object>();

        /// <summary>
        /// param starts empty and takes the items of _param when it is given; name defaults to
        /// "effect".
        /// </summary>
        public SkillTarget(GameObject _go, string _name = "effect", object[] _param = null, string _subName = null)
        {
            go = _go;
            name = _name;
            subName = _subName;
            if (_param != null)
            {
                param.AddRange(_param);
            }
        }
    }
}
