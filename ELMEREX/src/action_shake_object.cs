/*
 * Shakes the position of the scene object found by the config's path, with trailing whitespace
 * trimmed, through DOTween's DOShakePosition using the config's duration, strength, vibrato and
 * randomness; a missing config or object does nothing.
 */
using ELMEREX;

using DG.Tweening;

using System;
using UnityEngine;

public class action_shake_object : action_processor
{
    public action_shake_object()
    {

    }

    public override void begin()
    {
        base.begin();
        config_action_shake_camera data = this.frame.data as config_action_shake_camera;
        if (data != null)
        {
			GameObject obj = GameObject.Find(data.path.TrimEnd());
			if (obj != null)
			{
                obj.transform.DOShakePosition(data.Duration, data.Strenth, data.Vibraro, data.Randoness);
            }
        }
    }
}
