/*
 * Holds the player's profile and guide progress and exchanges user messages with the game server.
 * RegistNetMessage pairs each message id with a handler method name. S2C_UserInfo loads the full
 * pbUser, and S2C_UserChange merges partial updates into it. Both report changes to
 * ThinkingGameInterface and SDKManager. The getters fall back to defaults while no user is loaded.
 * Guide progress arrives in S2C_GuideInit, which then lets the login model continue into the game.
 * C2S_SaveGuide records each step locally before sending it.
 */
using System;
using ProtoBuf;
using UnityEngine;
using protobuf;
using System.Collections.Generic;
using TinyNet;

namespace ELMEREX
{
	public class UserModel:IModel
	{
		/// <summary>
		/// Message ids for the user requests and replies. Each id is registered in RegistNetMessage
		/// and used by the matching C2S sender.
		/// </summary>
		private short UserInfo = 13001;
		private short UserUpdate = 13002;
		private const short GuideInit = 13020;
		private const short GuideChange = 13021;
		private const short GuideBegin = 13022;
		private short UserChangeName = 13004;
		private short UserChangeDes = 13005;
		private short UserSearch = 13006;
		private const short CheckRelation = 13046;

		/// <summary>
		/// Stays null until S2C_UserInfo arrives, and Clear sets it back to null.
		/// </summary>
		public pbUser userInfo;
		public pbNewHandList GuideData;
		public UserLvInfo LastLvInfo = new UserLvInfo();
		private Presenter m_presenter;

		public Presenter presenter
		{
			get{
				return m_presenter;
			}
			set{
				m_presenter = value;
			}
		}

		/// <summary>
		/// Returns false until guide data has arrived.
		/// </summary>
		public bool IsFinishGuide(int id)
		{
			if(GuideData==null)
				return false;
			return GuideData.list.Contains(id);
		}

		/// <summary>
		/// Getters return defaults while userInfo is null: 0, an empty name, and level 1 for GetLv.
		/// </summary>
		public int GetUserId()
		{
			if(userInfo==null)
				return 0;
			return userInfo.id.Value;
		}

		public string GetUserName()
		{
			if(userInfo==null)
				return string.Empty;
			return userInfo.nickname;
		}

		public int GetCreateTime()
		{
			if(userInfo==null)
				return 0;
			return userInfo.create_time.Value;
		}

		public ulong GetGold()
		{
			if(userInfo==null)
				return 0;
			return userInfo.gold.Value;
		}
		public int GetDiamond()
		{
			if(userInfo==null)
				return 0;
			return userInfo.diamond.Value;
		}
		public int GetLv()
		{
			if(userInfo==null)
				return 1;
			return userInfo.lv.Value;
		}
		public int GetExp()
		{
			if(userInfo==null)
				return 0;
			return userInfo.exp.Value;
		}

		public void Clear ()
		{
			userInfo = null;
		}
		public void Init()
		{
		}

		public string Name{
			get{
				return "user";
			}
		}

		/// <summary>
		/// Each id is paired with the name of a handler method in this class, so those names must
		/// stay in step with the methods.
		/// </summary>
		public void RegistNetMessage ()
		{
			NetMessageManager.registMessage(UserInfo,"S2C_UserInfo",this);
			NetMessageManager.registMessage(UserUpdate,"S2C_UserChange",this);
			NetMessageManager.registMessage(GuideInit,"S2C_GuideInit",this);
			NetMessageManager.registMessage(GuideChange,"S2C_SaveGuide",this);
			NetMessageManager.registMessage(UserChangeName,"S2C_UserChangeName",this);
			NetMessageManager.registMessage(UserChangeDes,"S2C_UserChangeDes",this);
			NetMessageManager.registMessage(GuideBegin,"S2C_GuideBegin",this);
			NetMessageManager.registMessage(UserSearch,"S2C_UserSearch",this);
			NetMessageManager.registMessage(CheckRelation,"S2C_CheckRelation",this);
		}

		public void SendNetMsg (short msgid)
		{

		}

		public void PreViewData(string [] param)
		{

		}

		/// <summary>
		/// Packs every given user id into one pbId32R and sends it on the Game client. The reply
		/// reaches the finish view through S2C_CheckRelation.
		/// </summary>
		public void C2S_CheckRelation(List<int> users)
		{
			var stream = GameNetManager.BeginSend(CheckRelation);
			var pb = new pbId32R();
			for(int i=0; i<users.Count;i++)
				pb.id.Add(users[i]);
			Serializer.Serialize(stream.BaseStream, pb);
			GameNetManager.EndSend(ClientType.Game, true);
		}

		/// <summary>
		/// Routes the relationship result to FinishPresent, which shows it only if the finish view
		/// is open.
		/// </summary>
		private void S2C_CheckRelation(pbKvs kvs)
		{
			var fpresent = PresenterMgr.Instance.GetPresenter<FinishPresent>("finish");
			fpresent.OnCheckRelationShip(kvs);
		}


		/// <summary>
		/// b is a partial update in which null fields mean unchanged. Gold changes are reported by
		/// their difference before the merge. For example, gold going from 100 to 150 calls
		/// GetCoin(50), and from 150 to 100 calls UseCoin(50).
		/// </summary>
		public void S2C_UserChange(pbUser b)
		{
			if(b.gold!=null)
			{
				if(b.gold>userInfo.gold)
				{	
					ThinkingGameInterface.Instance.GetCoin((int)(b.gold-userInfo.gold));
				}
				if(b.gold<userInfo.gold)
				{
					ThinkingGameInterface.Instance.UseCoin((int)(userInfo.gold-b.gold));
				}
			}
			var mainPresent = PresenterMgr.Instance.GetPresenter<MainPresent>("main");
			// The level and name are captured before IncUpdateData, because the merge overwrites
			// userInfo.
			int oldLv = userInfo.lv.GetValueOrDefault();
			string oldName = userInfo.nickname;
			Util.IncUpdateData(userInfo,b);

			// Compared with the name held before the merge, so this only triggers when b carries a
			// nickname other than the previous one.
			if (b.nickname != null && b.nickname != oldName)
			{
				SDKTNSumbitInfo info = new SDKTNSumbitInfo();
				info.roleId = userInfo.id.Value.ToString();
				info.roleName = b.nickname;
				info.roleLv = userInfo.lv.GetValueOrDefault();

				info.serverId = "1";
				info.serverName = "mfzz";

				info.balance = (int)userInfo.gold.GetValueOrDefault();
				info.vip = 0;
				info.party = "无";
				info.create_time = userInfo.create_time.GetValueOrDefault();
				info.type = TNConstants.SUBMIT_TYPE_UPDATE;
				SDKManager.Instance.SumbitInfo(info);
			}
			if(userInfo!=null)
			{
				if(b.lv!=null)
				{
					// The popmenu always receives the old level. MainPresent receives it and runs
					// CheckLvUp only when its lastLv is still 0, so the value is not overwritten
					// while it is set. The level change is then submitted to SDKManager and
					// reported to ThinkingGameInterface.
					if(oldLv!=b.lv.GetValueOrDefault())
					{
						var p = PresenterMgr.Instance.GetPresenter<PopMenuPresent>("popmenu");
						p.lastLv = oldLv; // for lvup anim
						if(mainPresent.lastLv == 0)
						{
							mainPresent.lastLv = oldLv; // for lvup anim
							mainPresent.CheckLvUp();
						}

						SDKTNSumbitInfo info = new SDKTNSumbitInfo();
						info.roleId = userInfo.id.Value.ToString();
						info.roleName = userInfo.nickname;
						info.roleLv = userInfo.lv.GetValueOrDefault();
						info.serverId = "1";
						info.serverName = "mfzz";

						info.balance = (int)userInfo.gold.GetValueOrDefault();
						info.vip = 0;
						info.party = "无";
						info.type = TNConstants.SUBMIT_TYPE_UPGRADE;
						info.create_time = userInfo.create_time.GetValueOrDefault();
						SDKManager.Instance.SumbitInfo(info);
						ThinkingGameInterface.Instance.LevelUp(userInfo.id.GetValueOrDefault(),
						b.lv.GetValueOrDefault(),userInfo.lv.GetValueOrDefault());
					}
				}
			}
			// Broadcasts the raw partial update b, not the merged userInfo.
			MessageCenter.SendMessage("UserInfoChange",new KeyValuesUpdate(string.Empty,b));
		}

		/// <summary>
		/// Replaces the whole profile and reports login to ThinkingGameInterface. When the login
		/// ack marks a new account, it also sends a register event and a create submit to
		/// SDKManager. An enter submit is always sent. The user id is saved to PlayerPrefs before
		/// the profile game settings are loaded.
		/// </summary>
		public void S2C_UserInfo(pbUser user)
		{
			userInfo = user;
		
			var loginPresent = PresenterMgr.Instance.GetPresenter<LoginPresent>("login");
			var loginModel = loginPresent.GetModel<LoginModel>();
			ThinkingGameInterface.Instance.SetCommonProperties(user.id.Value, user.lv.Value);
			ThinkingGameInterface.Instance.SetUserProperties(user.id.Value, user.lv.Value);
			if (loginModel.LoginAck.is_new.Value == 1)
			{
				ThinkingGameInterface.Instance.Register(user.id.Value, user.create_time.Value);
			}	
			ThinkingGameInterface.Instance.Login(user.id.Value, user.lv.Value);

			if (loginModel.LoginAck.is_new.Value==1)
			{
				SDKTNSumbitInfo info = new SDKTNSumbitInfo();
				info.roleId = user.id.Value.ToString();
				info.roleName = user.nickname;
				info.roleLv = user.lv.Value;

				info.serverId = "1";
				info.serverName = "mfzz";

				info.balance = (int)user.gold.Value;
				info.vip = 0;
				info.party = "无";
				info.type = TNConstants.SUBMIT_TYPE_CREATE;
				info.create_time = user.create_time.GetValueOrDefault();
				SDKManager.Instance.SumbitInfo(info);
			}
			SDKTNSumbitInfo info2 = new SDKTNSumbitInfo();
			info2.roleId = user.id.Value.ToString();
			info2.roleName = user.nickname;
			info2.roleLv = user.lv.Value;

			info2.serverId = "1";
			info2.serverName = "mfzz";

			info2.balance = (int)user.gold.Value;
			info2.vip = 0;
			info2.party = "无";
			info2.type = TNConstants.SUBMIT_TYPE_ENTER;
			info2.create_time = user.create_time.GetValueOrDefault();
			SDKManager.Instance.SumbitInfo(info2);
			PlayerPrefs.SetInt("user_id",user.id.Value);
			Data.LoadProfileGameSetting();
		}

		/// <summary>
		/// Guide data must be stored before CheckToEnterGame runs on the login model.
		/// </summary>
		public void S2C_GuideInit(pbNewHandList data)
		{
			GuideData = data;
			var loginPresent = PresenterMgr.Instance.GetPresenter<LoginPresent>("login");
			var loginModel = loginPresent.GetModel();
			loginModel.CheckToEnterGame();
		}

		/// <summary>
		/// The step is added locally before sending, so IsFinishGuide returns true for it at once.
		/// GuideData must already be set.
		/// </summary>
		public void C2S_SaveGuide(int progress)
		{
			GuideData.list.Add(progress);
			var stream = GameNetManager.BeginSend(GuideChange);
			var pb = new pbId32();
			pb.id = progress;
			Serializer.Serialize<pbId32>(stream.BaseStream,pb);
			GameNetManager.EndSend(ClientType.Game, false);
		}

		public void C2S_GuideBegin(int id)
		{
			var stream = GameNetManager.BeginSend(GuideBegin);
			var pb = new pbId32();
			pb.id = id;
			Serializer.Serialize<pbId32>(stream.BaseStream,pb);
			GameNetManager.EndSend(ClientType.Game, false);
		}

		private void S2C_SaveGuide(pbId32 id){

		}

		private void S2C_GuideBegin(object o = null){

		}

		/// <summary>
		/// The new name is reported to ThinkingGameInterface with the current level, and the coin
		/// channel is set to Rename.
		/// </summary>
		public void C2S_UserChangeName(string name)
		{
			var stream = GameNetManager.BeginSend(UserChangeName);
			var pb = new pbIdString();
			pb.id = name;
			Serializer.Serialize<pbIdString>(stream.BaseStream,pb);
			GameNetManager.EndSend(ClientType.Game, true);
			ThinkingGameInterface.Instance.ChangeName(name, userInfo.lv.Value);
			ThinkingGameInterface.CoinChannel = Coin_Channel.Rename;
		}

		/// <summary>
		/// Broadcasts the nickname currently held in userInfo; the reply object itself is not read.
		/// </summary>
		public void S2C_UserChangeName(object o)
		{
			MessageCenter.SendMessage("UserNameChange",new KeyValuesUpdate(string.Empty,userInfo.nickname));
		}

		public void C2S_UserChangeDes(string des)
		{
			var stream = GameNetManager.BeginSend(UserChangeDes);
			var pb = new pbIdString();
			pb.id = des;
			Serializer.Serialize<pbIdString>(stream.BaseStream,pb);
			GameNetManager.EndSend(ClientType.Game, true);
		}

		/// <summary>
		/// Broadcasts userInfo.desc; the reply object is ignored.
		/// </summary>
		public void S2C_UserChangeDes(object o)
		{
			MessageCenter.SendMessage("UserDesChange",new KeyValuesUpdate(string.Empty,userInfo.desc));
		}

		/// <summary>
		/// _search is sent as is_search and defaults to 0.
		/// </summary>
		public void C2S_UserSearch(int id,int _search = 0)
		{
			var stream = GameNetManager.BeginSend(UserSearch);
			var pb = new pbSearchUser();
			pb.user_id = id;
			pb.is_search = _search;
			Serializer.Serialize<pbSearchUser>(stream.BaseStream, pb);
			GameNetManager.EndSend(ClientType.Game, true);
		}

		/// <summary>
		/// Forwards the found user card to listeners of the SearchUser message.
		/// </summary>
		public void S2C_UserSearch(pbUserCard o)
		{
			MessageCenter.SendMessage("SearchUser",new KeyValuesUpdate(string.Empty,o));
		}
	}
}
