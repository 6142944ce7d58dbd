/*
 * Fills a tip panel for one battle role. Init looks up the role's player, race, passive skill,
 * tower, active skill and dice in the Data config tables. It then writes names, descriptions,
 * icons and an energy bar. The stored role backs the Role property and IsMine, which matches by
 * user id.
 */
using UnityEngine;
using UnityEngine.UI;
using protobuf;

namespace ELMEREX
{
    public class TipsItem:MonoBehaviour
    {	
		public Text PlayerName;
		public Text RaceName;
		public Text RaceDesc;
		public Text CDTip;
        public Image RaceIcon;
        public Text TowerName;
        public Text SkillName;
        public Text SkillDesc;
        public Image SkillIcon;
        public Image CostEnergy;
        public GameObject[] Progress;
        public Text DiceName;
        public Text DiceDesc;

        int _costEnergy;
        pbRole _role;

        public pbRole Role { get { return _role; } }

        void Start()
        {
            
        }

        public bool IsMine(pbRole role)
        {
            if(_role!=null)
            {
                return _role.user_id==role.user_id;
            }
            // Returns false until Init has stored a role.
            return false;
        }

        public void Init(pbRole role)
        {
            CDTip.gameObject.SetActive(true);
            _role = role;
            // A missing player_id falls back to key 0 through GetValueOrDefault.
            var player = Data.Players[role.player_id.GetValueOrDefault()];
            PlayerName.SetText(player.name);
            var race = Data.Races[player.race];
            var passive = Data.PassiveSkills[player.passive_skill_id];
            // The race labels show the passive skill's name and description; only the icon comes
            // from the race entry.
            RaceName.SetText(passive.name);
            RaceDesc.SetText(passive.des);
            RaceIcon.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", race.icon);

            var tower = Data.Towers[role.tower_id.GetValueOrDefault()];
            TowerName.SetText(tower.name);
            var skill = Data.ActiveSkills[tower.active_skill_id];
            SkillName.SetText(skill.name);
            SkillDesc.SetText(skill.des);
            SkillIcon.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", skill.icon);
            _costEnergy = skill.cost_energy;
            // The energy cost divided by 5 sets the fill. For example, a cost of 3 gives 0.6, and
            // any cost above 5 is clamped to 1.
            CostEnergy.fillAmount = Mathf.Clamp01((float)_costEnergy / 5);
            config_fight_dice dice = null;
            // When the dice id is not in the table, the dice labels keep whatever text they had
            // before.
            if (Data.Fight_dices.TryGetValue(role.dice.GetValueOrDefault(), out dice))
            {
                DiceName.SetText(dice.name);
                DiceDesc.Format("dice_1",dice.points[0],dice.points[1]);
            }
            UdateSkill();

        }

        public void UdateSkill()
        {
            
        } 
    }
}
