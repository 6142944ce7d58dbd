/*
 * Gives press feedback: pointer down snaps the object to the from scale, and pointer up tweens it
 * back to the to scale over duration using the chosen ease.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class UIButtonScale : EventTrigger
{
    Tweener tweener;
    public Vector3 from = new Vector3(0.95f, 0.95f, 0.95f);
    public Vector3 to = Vector3.one;
    public float duration=0.1f;

    public Ease effect = Ease.Flash;


    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        this.transform.localScale = from;
        if (tweener != null)
        {
            tweener.Restart(true);
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        // A fresh tween is created on each release, and the next press replays it through tweener.
        tweener = transform.DOScale(to, duration).SetEase(effect);
    }

}
