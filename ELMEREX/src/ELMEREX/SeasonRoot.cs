/*
 * A UIViewRoot that only holds inspector references: a close button object, several text labels,
 * progress and icon images, and a grid layout.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
    public class SeasonRoot : UIViewRoot
    {
        public GameObject CloseBt;
        /// <summary>
        /// Inside this class, Time refers to this label and not to UnityEngine.Time.
        /// </summary>
        public Text Time;
        public Text CurrentScore;
        public Text CurrentSeason;
        public Text MyRank;
        public Text BattleCount;
        public Image Progress;
        public Image Icon;
        public Text LvName;
        public Text Rule;
        public Text LvDesc;
        public GridLayoutGroup Group;
    }
}
