/*
 * Runs the attack step of a skill. begin picks a FireBase fire controller and an optional shell
 * transform, starts the fire, and sets a callback that switches trail effects. In the scene named
 * FireTest both come from FireType; in any other scene they come from the first unused "attack"
 * target of the skill. update advances the fire and moves the shell to the returned pose, and it
 * reports the step finished once the fire stops firing. end disposes the fire and, outside
 * FireTest, destroys the shell or hides it while its Trail child is handed to a timer for cleanup.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;


public class action_attack : action_processor
{
    private FireBase fire;
    private Transform shell;

    PosAndRot desPosRot;
    public override void begin()
    {
        base.begin();

        config_action_attack data = frame.data as config_action_attack;
        if (SceneManager.GetActiveScene().name == "FireTest")
        {


            // In FireTest the fire file key is the config id and FireType's targetId joined by an
            // underscore, and the shell comes from FireType.
            fire = FireType._instance.LoadFireFile(data.id + "_" + FireType._instance.targetId, true);
            shell = FireType._instance.shell;
            fire.StartFire();


        }
        else
        {
            List<ELMEREX.SkillTarget> targetList = _effect.skill.GetTarget("attack");
            bool b = false;

            if (targetList != null && targetList.Count > 0)
            {
                for (int i = 0; i < targetList.Count; i++)
                {
                    // Targets already claimed by another attack step are skipped. The chosen one
                    // is marked _isUse, so the next step takes the following target.
                    if (targetList[i]._isUse) continue;
                    //如果是单独的开火
                    if (string.IsNullOrEmpty(targetList[i].subName))
                    {
                        // A target without a subName is taken only when the config name is empty
                        // or "firebase". A target with a subName is always taken.
                        if (string.IsNullOrEmpty(data.name) || data.name == "firebase")
                        {
                            b = true;
                        }
                    }
                    else b = true;

                    if (b)
                    {
                        // param[0] holds the FireBase. The optional param[1] is the shell and may
                        // be given as either a Transform or a GameObject.
                        fire = targetList[i].param[0] as FireBase;
                        if (targetList[i].param.Count > 1)
                        {


                            if (targetList[i].param[1].GetType() == typeof(Transform))
                            {
                                shell = targetList[i].param[1] as Transform;
                            }
                            else if (targetList[i].param[1].GetType() == typeof(GameObject))
                            {
                                shell = (targetList[i].param[1] as GameObject).transform;
                            }
                        }

                        targetList[i]._isUse = true;
                        break;
                    }

                }

                if (fire != null)
                {
                    // Fires that are not FireBzierLine start the shell at the fire's start pose.
                    // The Bezier fire is given the shell position in update instead.
                    if (shell != null && fire.GetType() != typeof(FireBzierLine))
                    {
                        shell.position = fire.FirePos;
                        shell.rotation = Quaternion.Euler(fire.FireRotation);
                    }

                    // FireAnimation drives the first Animator found in the shell's children.
                    if (fire.GetType() == typeof(FireAnimation))
                    {
                        (fire as FireAnimation).animator = shell.GetComponentInChildren<Animator>();
                    }

                    fire.StartFire();
                }

            }
            else
            {
                // With no attack targets the step ends at once.
                end();
            }
        }
       
        
        if (fire != null)
            fire.fireCallBack = FireLineChangeTrail;
    }

  
    /// <summary>
    /// 改变特效的顺序轨道
    /// </summary>
    /// <param name="value"></param>
    private void FireLineChangeTrail(object value)
    {
        // The value's text is read as an integer naming a child of Trail. All children are hidden
        // and then that one is shown, so value 2 turns on Trail/2. Text that is not a number, or a
        // missing child, leaves the trails as they are.
        if (shell == null) return;

        //激活对应的武器特效
        Transform weaponTrail = shell.Find("Trail");
        if (weaponTrail != null)
        {
            int index = 0;
            if (int.TryParse(value.ToString(), out index))
            {
                Transform trail = weaponTrail.Find(index + string.Empty);
                if (trail != null)
                {
                    for (int i = 0; i < weaponTrail.childCount; i++)
                    {
                        weaponTrail.GetChild(i).gameObject.SetActive(false);
                    }
                    trail.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Returns true when the step is done. With no fire it ends and returns true; otherwise it
    /// returns true once the fire is no longer Firing.
    /// </summary>
    public override bool update(int current_skill_frame, float frameLength)
    {
        if (fire != null)
        {
            if (fire.GetType() != typeof(FireBzierLine))
            {
                if (shell != null)
                {
                    desPosRot = fire.Update(frameLength);
                    // The shell follows the computed pose only while the fire is still Firing.
                    if ( fire.Firing && shell!=null)
                    {
                        shell.position = desPosRot.pos;
                        shell.rotation = desPosRot.rot;
                    }
                }
                else
                {
                    fire.Update(frameLength);
                }
            }
            else
            {
                if (shell != null)
                {
                    (fire as FireBzierLine).SetCurShellPos(shell.position);
                    fire.Update(frameLength);
                }
                else
                {
                    // A Bezier fire without a shell cannot be tracked, so it is disposed and the
                    // step ends.
                    fire.Dispose(true);
                    end();
                }
            }

        }
        else
        {
            end();
            return true;
        }
        return !fire.Firing;
    }

    public override void end()
    {
        if (fire != null)
        {
            fire.Dispose(true);
        }

       
       
        if (SceneManager.GetActiveScene().name != "FireTest")
        {
            //炮弹中为非特效，直接销毁
          if (shell != null)
            {
                // A shell without a Trail child is destroyed at once through ResourceManager.
                if (shell.Find("Trail") == null)
                {

                    ResourceManager.Instance.DestroyGameObject(shell.gameObject);
                }
                //尾巴特效已经含有自己的销毁函数，这边只是起到个停止的作用
                else
                {
                    // The trail is detached so it keeps playing while the shell is hidden. Shell
                    // and trail are passed together to the TrailStay timer, whose callback cleans
                    // both up later.
                    Transform trail = shell.Find("Trail");
                    trail.SetParent(null);
                    shell.gameObject.SetActive(false);
                    TimeManager.Instance.GetTimer("TrailStay").RegistCallBack(1f, 1, DestroyShellCallBack, new object[] { shell, trail }, true);
                }
            }
        }
        base.end();
    }

    /// <summary>
    /// 销毁特效
    /// </summary>
    /// <param name="o"></param>
    private void DestroyShellCallBack(object o)
    {
        if (o == null) return;

        object[] args = o as object[];

        // When both still exist, the trail is put back under the shell, so destroying the shell
        // takes the trail with it.
        if (args[0] != null && args[1] != null)
        {
            (args[1] as Transform).SetParent(args[0] as Transform);
            ResourceManager.Instance.DestroyGameObject((args[0] as Transform).gameObject);
        }
        else
        {
            // If only one of the two still exists, each is handled on its own.
            if (args[0] != null)
            {
                ResourceManager.Instance.DestroyGameObject((args[0] as Transform).gameObject);
            }

            if (args[1] != null)
            {
                MonoBehaviour.Destroy(args[1] as Transform);
            }
        }
    }
}
