/*
 * Sorts Ids so that the hero, dice or tower currently selected in the fight setting comes first
 * and the rest follow in ascending order. The fight setting is read from the prefab presenter's
 * model, which is fetched once and cached in _pm.
 */
using System;
using System.Collections.Generic;
using protobuf;
using UnityEngine;

namespace ELMEREX
{
    public class RoomPresent : Presenter
    {
        public List<RoomFriendData> Friends = new List<RoomFriendData>();
        public List<int> Ids = new List<int>();
        public pbRoomInvite InviteData;
        private int _selectedId = -1;
        public int SelectType;//0英雄 1骰子 2骰子轨迹
        private PrefabModel _pm;
        public override bool Open()
        {
            return true;
        }

        public void SortHero()
        {
			if (_pm == null)
			{
				var prePresent = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab");
				_pm = prePresent.GetModel();
			}
			// A missing hero value selects 0, so the order is plain ascending unless Ids contains
			// 0.
			_selectedId = _pm.GetFightSetting().hero.GetValueOrDefault();
			Ids.Sort(Sort); 
        }

		/// <summary>
		/// The selected id sorts before every other id. For example, Ids [5,2,9] with 9 selected
		/// becomes [9,2,5].
		/// </summary>
		private int Sort(int id1, int id2)
		{
			if (id2 == _selectedId) { return 1; }
			if (id1 == _selectedId) { return -1; }
			return id1.CompareTo(id2);
		}

        public void SortDice()
        {
            if (_pm == null)
            {
                var prePresent = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab");
                _pm = prePresent.GetModel();
            }
            _selectedId = _pm.GetFightSetting().dice.GetValueOrDefault();
            Ids.Sort(Sort);
        }

        public void SortTower() {
            if (_pm == null)
            {
                var prePresent = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab");
                _pm = prePresent.GetModel();
            }
            _selectedId = _pm.GetFightSetting().tower.GetValueOrDefault();
            Ids.Sort(Sort);
        }
    }
}
