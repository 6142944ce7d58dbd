/*
 * Keeps a single-selection set of RadionButton instances. Buttons add themselves from their Awake,
 * and Start then broadcasts the first button that begins switched on. OnButtonChange sends the
 * chosen button to every enabled member.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 单选按钮组
/// </summary>
public class RadioButtonGroup : MonoBehaviour
{
    private List<RadionButton> buttons = new List<RadionButton>();

    /// <summary>
    /// Runs after the members' Awake calls, so the list is already filled. Only the first button
    /// marked on is applied.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            if (buttons[i].IsOn)
            {
                OnButtonChange(buttons[i]);
                break;
            }
        }
    }

    public void Add(RadionButton button)
    {
        buttons.Add(button);
    }

    public void OnButtonChange(RadionButton rb)
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            if (buttons[i] == null || !buttons[i].enabled)
            {
                continue;
            }
            buttons[i].OnChange(rb);
        }
    }

    /// <summary>
    /// Setting IsOn to false runs the setter, which sends that button through OnButtonChange again.
    /// That pass turns the others off and redraws it as off.
    /// </summary>
    public void UnCheckAll()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            if (buttons[i] == null || !buttons[i].enabled)
            {
                continue;
            }
            if (buttons[i].IsOn)
            {
                buttons[i].IsOn = false;
            }
        }
    }
}
