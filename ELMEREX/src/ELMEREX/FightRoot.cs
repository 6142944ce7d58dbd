/*
 * View root for the fight screen that holds only Inspector-assigned references: buttons, masks,
 * turn tips, dice transforms, player and prop items, the event widget, skill progress and effects,
 * the emoji panel and content children. It adds no logic of its own.
 */
using DG.Tweening;
using protobuf;
using UnityEngine;
using UnityEngine.UI;


namespace ELMEREX
{
    /// <summary>
    /// 战斗界面
    /// </summary>
    public class FightRoot : UIViewRoot
    {
        public Animation Prepare;
        public ImageFont BigTurnCount;
        public GameObject SettingBt;
        public GameObject RollBt;
        public GameObject ChatBt;
        public GameObject HandeOverBt;
        public GameObject Mask;
        public GameObject ExitOb;
        public GameObject PropBox;
        public GameObject PrepareMask;
        public Transform TurnTipSelf;
        public Transform TurnTipOther;
        public Transform Dice;
        public Transform LeftDice;//保存骰子数字Transform
        public Transform RightDice;
        public PlayerItem[] Players;
        public PropItem[] Items;
        public EventItem EventItem;
        public Image PropBg;
        public GameObject KillTip;
        public GameObject BigTurn;
        /// <summary>
        /// 技能按钮
        /// </summary>
        public GameObject SkillBt;
        public ItemChildren SkillProgress;
        public GameObject GuideMask;
        public NumEff[] Num;
        public UIEffect[] SkillEff;
        public GameObject TrusteeshipMask;
        public GameObject SkillMask;
        public TipsItem Tip;
        public ItemChildren Skill;
        public GameObject EmojiP;
        public ItemChildren Content;

        /// <summary>
        /// Both overrides just call the base, so UIViewRoot setup still runs. Removing a base call
        /// would skip that setup.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
        }
    }
}
