/*
 * Editor scene driver: on Start it prepares resources and skill data, and its UI methods save,
 * load and play a skill id on the attached GameBattler.
 */
using UnityEngine;
using UnityEngine.UI;
public class SkillEditorEngine : MonoBehaviour
{
    public static SkillEditorEngine _instance;
    public GameBattler tower;
    public InputField inputId;
    public SkillEditorEngine()
    {
        // The most recently constructed instance holds the static reference.
        _instance = this;
    }

    private void Start()
    {
        if (ResourceManager.Instance == null)
        {
            new GameObject("ResourceManager").AddComponent<ResourceManager>();
        }

        ResourceManager.Instance.LoadManifest("abconfig");
        Data.StartUp();

        this.tower = this.gameObject.GetComponent<GameBattler>();
        // 30 frames per second matches Effect's 1/30-second frame length, so about one timeline
        // frame runs per rendered frame.
        Application.targetFrameRate = 30;
    }

    private void OnValidate()
    {
        if (Data.Skill == null)
            Data.LoadSkill();
    }

    public static void Save()
    {
        Data.SaveSkill();
    }

    /// <summary>
    /// The skill is initialized again from the saved id before starting, because a finished effect
    /// is dropped and StartSkill needs a fresh one.
    /// </summary>
    public void PlaySkill()
    {
       FireType._instance.fireScrpit.finishCallBack = tower.skill.StartSkill;

        LoadLastPlayId();
        tower.skill.StartSkill();
    }

    public  void LoadLastPlayId()
    {
        // Falls back to 1 when nothing is stored or the stored id is zero or negative; in that
        // case the input field text is left unchanged.
        int id = 1;
        if (PlayerPrefs.HasKey("skill_editor_id"))
        {
            id = PlayerPrefs.GetInt("skill_editor_id");
            if (id > 0)
            {
                inputId.text = id + string.Empty;
            }
            else
                id = 1;
        }
        tower.InitSkill(id);
    }

    public void SaveLastPlayId()
    {
        int id;
        // Text that is not an integer changes nothing.
        if (int.TryParse(inputId.text, out id))
        {
            PlayerPrefs.SetInt("skill_editor_id", id);
            tower.InitSkill(id);
        }
    }
}
