/*
 * Component that points at one skill configuration by id and exposes the frame at
 * selected_frame_index, or null when the skill is missing or the index is out of range.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillObject : MonoBehaviour
{
    public int id;
    public int selected_frame_index;
    public object last_selected_property;
    public SkillObject()
    { }

    public config_skill_editor skill
    {
        get { return Data.GetSkill(this.id); }
    }

    public config_skill_frame selected_frame
    {
        get
        {
            if (this.skill != null && this.selected_frame_index >= 0 && this.selected_frame_index < this.skill.frames.Length)
                return this.skill.frames[this.selected_frame_index];
            return null;
        }
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
