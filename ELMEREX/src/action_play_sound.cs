/*
 * Plays the sound effect whose id the frame's config holds, once, when the action begins.
 */
using ELMEREX;

using UnityEngine;

public class action_play_sound : action_processor
{

    public action_play_sound()
    {
    }

    public override void begin()
    {
        base.begin();
		config_action_play_sound data = this.frame.data as config_action_play_sound;
		SoundMgr.Instance.PlaySoundEffect(data.id);
	}
}
