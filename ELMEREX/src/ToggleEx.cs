/*
 * Extends Toggle with click and value-change callbacks and with two graphic groups whose alpha
 * follows the on state. allGraphic is shown when the toggle is on and allDeGraphic when it is off.
 * Awake applies the serialized _isOn, _interactable and _group values to the base Toggle, and
 * OnEnable reapplies the visuals.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using UnityEngine.Events;

public class ToggleEx : Toggle
{
    public Action<ToggleEx> ClickCallBack;
    public Action<GameObject, bool> ValueChangeCallBack;
    public bool _isOn;
    public Graphic[] allGraphic;
    public Graphic[] allDeGraphic;
    public ToggleGroup _group;
    public bool _interactable = true;

    protected override void Awake()
    {
        // Registered before isOn is assigned below, so the initial value updates the graphics when
        // it changes the state.
        onValueChanged.AddListener(OnValueChange);
        base.Awake();
        this.isOn = _isOn;
        this.interactable = _interactable;
        this.group = _group;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Repaints the graphics on every enable, because no value-change event fires while the
        // toggle is inactive.
        this.OnValueChange(isOn);
    }
       
    public override void OnPointerClick(PointerEventData eventData)
    {
        // Base handling toggles the value first, so ClickCallBack sees the new isOn.
        base.OnPointerClick(eventData);
        if (ClickCallBack != null)
        {
            ClickCallBack(this);
        }
    }

    void OnValueChange(bool value)
    {
        if (allGraphic != null)
        {
            for (int i = 0; i < allGraphic.Length; i++)
            {
                if (allGraphic[i] != null)
                {
                    // A duration of 0 makes the alpha change immediate, and the third argument
                    // makes it ignore time scale.
                    allGraphic[i].CrossFadeAlpha(value ? 1 : 0, 0, true);
                }
            }
        }
        if (allDeGraphic != null)
        {
            for (int g = 0; g < allDeGraphic.Length; g++)
            {
                if (allDeGraphic[g] != null)
                {
                    allDeGraphic[g].CrossFadeAlpha(value ? 0 : 1, 0, true);
                }
            }
        }
        if (ValueChangeCallBack != null)
        {
            ValueChangeCallBack(gameObject, value);
        }
 
    }
}
