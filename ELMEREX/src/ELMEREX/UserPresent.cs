/*
 * Gives typed access to the user model's id, name, gold, diamond, level and experience, and maps a
 * currency type to the matching balance.
 */
using UnityEngine;
using DG.Tweening;

namespace ELMEREX
{
	public class UserPresent : Presenter
	{
		public override bool Open()
		{
			return true;
		}

		public UserModel GetModel()
		{
			return model as UserModel;
		}

		public int GetUserId()
		{
			return (model as UserModel).GetUserId();
		}

		public string GetUserName()
		{
			return (model as UserModel).GetUserName();
		}

		public ulong GetGold()
		{
			return (model as UserModel).GetGold();
		}

        public int GetDiamond()
        {
            return (model as UserModel).GetDiamond();
        }

        public int GetLevel()
        {
            return (model as UserModel).GetLv();
        }

        public int GetExp()
        {
            return (model as UserModel).GetExp();
        }

        /// <summary>
        /// Only the Diamond and Gold types are checked, and any other type returns false. For
        /// example, Gold with a count of 500 and a balance of 300 gold returns false.
        /// </summary>
        public bool CheckEnoughCoin(int type, ulong count)
		{
            switch (type)
            {
                case (int)CombatTabType.Diamond:
                    if (GetDiamond() >= (int)count)
                    {
                        return true;
                    }
                    break;
                case (int)CombatTabType.Gold:
                    if (GetGold() >= count)
                    {
                        return true;
                    }
                    break;
            }
            return false;
		}

		/// <summary>
		/// Diamond is widened to ulong to share gold's return type. An unknown type returns 0.
		/// </summary>
		public ulong GetCoinCount(int type)
		{
			switch (type)
			{
                case (int)CombatTabType.Diamond:
                    return (ulong)GetDiamond();
                case (int)CombatTabType.Gold:
                    return  GetGold();
            }
			return 0;
		}

		/// <summary>
		/// Forwards the search to the model, with _search defaulting to 0.
		/// </summary>
		public void SearchUser(int id,int _search = 0)
		{
			(model as UserModel).C2S_UserSearch(id, _search);
		}
	}
}
