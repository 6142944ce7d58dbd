/*
 * Holds the main screen's scene references. These are entry objects for the match, season, room
 * and PVE modes, collapse buttons, background images, labels for names, costs and unlock levels,
 * and animators for the chests, the draw and the stars.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
namespace ELMEREX
{
    public class MainRoot : UIViewRoot
    {
        public GameObject Match;
        public GameObject Season;
        public GameObject SeasonLvIcon;
        public GameObject Room;
        public GameObject Pve;
        public GameObject FirstReward;
        public GameObject CollapseBt;
        public GameObject CollapseBt_1;
        /// <summary>
        /// The collapse panel is referenced as a RectTransform rather than a GameObject, so its
        /// size and position can be set directly.
        /// </summary>
        public RectTransform CollapseGo;
        public GameObject SeasonBt;

        public RawImage Bg_Box;
        public RawImage Bg_Scene;
        public Text MatchPlayer;
        public Text SeasonCost;
        public Text SeasonPlayer;
        public Text MatchName;
        public Text SeasonName;
        public Text SeasonSubTypeName;
        public Text SelectMatchType;
        public Text SelectSeasonType;
        public Text MatchUnlockLv;
        public Text SeasonUnlockLv;
        public Text RoomUnlockLv;
        public Text ChouJiangTime;
        public GameObject FightLvUp;

        public Animator smallChest;
        public Animator bigChest;
        public Animator chouJiang;
        public Animator[] stars;
    }
}
