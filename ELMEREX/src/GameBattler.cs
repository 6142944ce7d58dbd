/*
 * MonoBehaviour that owns one Skill, initializes it by id with FireType._instance.tower as its
 * user, and ticks it every rendered frame.
 */
using UnityEngine;
public class GameBattler : MonoBehaviour
{
    public Skill skill;
    public AudioSource audioSource;

    public GameBattler()
    {
        this.skill = new Skill();
    }

    private void Start()
    {
    }

    public void InitSkill(int id)
    {
        this.skill.Init(id,FireType._instance.tower);
    }

    public void Update()
    {
        this.skill.Update(Time.deltaTime);
    }
}
