/*
 * Shows Tip while GuideManager.CheckCondition holds for m_Data's step, checking again every frame.
 * A click on this object while the tip shows hides it, saves the step through SaveGuide and
 * removes this component.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GuideTip : MonoBehaviour, IPointerClickHandler
{
    [Tooltip("提示")]
    public GameObject Tip;
    [SerializeField]
    [Tooltip("引导数据")]
    public config_new_player_guide m_Data;


    void Start()
    {
        // Removes the component for an unknown step, or for a guide_type 2 step when
        // IsGroupFinished returns 1 for its id. Other types return early and keep the component.
        Tip.SetActive(false);
        config_new_player_guide t = null;
        if (Data.NewPlayerGuides.TryGetValue(m_Data.id, out t))
        {
            if (Data.NewPlayerGuides[m_Data.id].guide_type != 2)
            {
                return;
            }
            else
            {
                if (GuideManager.Instance.IsGroupFinished(t.id) == 1)
                {
                    Destroy(this);
                }
            }
        }
        else
        {
            Destroy(this);
        }
    }
    void Update()
    {
        if (GuideManager.Instance != null)
        {
            if (Tip.activeInHierarchy == false)
            {

                if (GuideManager.Instance.CheckCondition(m_Data.id) == true)
                {
                    Tip.SetActive(true);
                }
            }
            else
            {
                if(Tip.activeInHierarchy == true&& !GuideManager.Instance.CheckCondition(m_Data.id))
                    {
                    Tip.SetActive(false);

                }
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (Tip.activeInHierarchy == true)
        {
            Tip.SetActive(false);
            GuideManager.Instance.SaveGuide(m_Data.id);
            Destroy(this);
        }
    }
}
