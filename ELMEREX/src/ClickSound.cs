/*
 * A UI sound trigger built on EventTrigger. Depending on Style, it plays SoundID on pointer down,
 * click or up, and it can also play when enabled and stop when disabled. Playing first stops the
 * same sound, so it restarts from the beginning.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

[AddComponentMenu("Scripts/ClickSound")]
public class ClickSound : EventTrigger
{

    public enum PlayStyle
    {
        OnDown,
        OnClick,
        OnUp
    }

    public int SoundID;
    public bool isPlaySoundOnEnable;
    public bool istopSoundOnDisable;
    public bool isPlaySoundLoop;
    public PlayStyle Style;
    public float Volume = 1;

    void OnEnable()
    {
        if (isPlaySoundOnEnable)
            PlayerSound();
    }

    void OnDisable()
    {
        if (istopSoundOnDisable)
            StopSound();
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        // Calling the base keeps any triggers configured on the EventTrigger itself working.
        base.OnPointerDown(eventData);
        
        if (Style == PlayStyle.OnDown)
            PlayerSound();
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        
        if (Style == PlayStyle.OnClick)
            PlayerSound();
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);

        if (Style == PlayStyle.OnUp)
            PlayerSound();
    }

    public void P_PlayerSound()
    {
        // Unlike the pointer handlers, this public entry does not restart a sound that is already
        // playing.
        if (!SoundMgr.Instance.IsPlaying(SoundID))
            PlayerSound();
    }

    private void PlayerSound()
    {
        // Any exception from the sound manager, including a missing instance, is swallowed here,
        // so a sound problem does not break input handling.
        try
        {
            // An ID of 0 means no sound, so nothing is stopped or played.
            if (SoundID != 0)
            {
                SoundMgr.Instance.StopEff(SoundID);
                SoundMgr.Instance.PlaySoundEffect(SoundID);
            }
        }
        catch (Exception)
        {
        }
        
    }

    private void StopSound()
    {
        try
        {
            if (SoundID != 0)
            {
                SoundMgr.Instance.StopEff(SoundID);
            }
        }
        catch (Exception)
        {
        }
    }

    public void P_StopSound()
    {
        StopSound();
    }

    private void OnDestroy()
    {
        
    }
}
