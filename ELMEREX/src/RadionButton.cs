/*
 * A Button that acts as a radio option. Clicking it sets IsOn, which either goes through its
 * RadioButtonGroup or redraws itself directly. The group then tells each member whether it is the
 * chosen one, and each member fades its graphics and swaps its Normal and Selected objects to
 * match.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class RadionButton : Button
{
    [SerializeField]
    public RadioButtonGroup Group;
    [SerializeField]
    [Tooltip("点击切换状态的图形")]
    public Graphic[] graphics;
    [Tooltip("点击开关的物体")]
    public GameObject[] Normal;
    [Tooltip("点击开关的物体")]
    public GameObject[] Selected;
    [SerializeField]
    private bool _isOn = false;
    /// <summary>
    /// 锁定
    /// </summary>
    [SerializeField]
    public bool Lock;
    public UnityEvent onLockEvent;
    public UnityAction<RadionButton> OnClickAction;

    public bool IsOn
    {
        get { return _isOn; }
        // When inside an enabled group, the change is broadcast so the other buttons switch off.
        // Without a group, only this button is redrawn.
        set
        {
            _isOn = value;
            
            if (Group != null && Group.enabled)
            {
                Group.OnButtonChange(this);
            }
            else
            {
                UpdateState(false);
            }
        }
    }

    /// <summary>
    /// Joins the group before the base Awake, so the group's Start can see the button.
    /// </summary>
    protected override void Awake()
    {
        if (Group != null && Group.enabled)
        {
            Group.Add(this);
        }
        base.Awake();
    }

    /// <summary>
    /// Responds only to a left-click on an active, interactable button. A locked button fires
    /// onLockEvent and keeps its state. Otherwise the selection changes before OnClickAction and
    /// the base onClick listeners run, so those listeners already see the new state.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
        {
            return;
        }
        if (Lock)
        {
            onLockEvent.Invoke();
            return;
        }
        IsOn = true;
        if (OnClickAction != null)
        {
            OnClickAction.Invoke(this);
        }
        base.OnPointerClick(eventData);
    }

    /// <summary>
    /// Every button except the chosen one is forced off. The chosen one keeps whatever IsOn set, so
    /// the same call also redraws it as off when it was switched off.
    /// </summary>
    public void OnChange(RadionButton rb)
    {
        if (rb != this)
        {
            _isOn = false;
        }
        UpdateState((rb == this));
    }

    private void UpdateState(bool doScale = false)
    {
        for (int i = 0; i < graphics.Length; i++)
        {
            if (graphics[i] == null)
            {
                continue;
            }
            // Graphics fade over 0.1 seconds to fully visible when on and fully transparent when
            // off. Normal objects show only when off, and Selected objects show only when on.
            graphics[i].CrossFadeAlpha(_isOn ? 1 : 0, 0.1f, true);
        }

        for (int i = 0; i < Normal.Length; i++)
        {
            if (Normal[i] == null)
            {
                continue;
            }
            Normal[i].SetActive(!_isOn);
        }

        for (int i = 0; i < Selected.Length; i++)
        {
            if (Selected[i] == null)
            {
                continue;
            }
            Selected[i].SetActive(_isOn);
        }
    }
}
