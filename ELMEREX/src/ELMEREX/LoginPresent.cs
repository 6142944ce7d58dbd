/*
 * Handles the login steps that follow network connection events. Init hooks NetConnected after the
 * base setup. When the login client connects, it sends the active message and requests the game
 * server. When the game client connects, it runs a session check, but only for a known user while
 * the login view is closed. The SDK user id and token are kept as public fields, and SDKLogOut
 * resets them to empty.
 */
using UnityEngine;
using System.Collections.Generic;
using protobuf;
using TinyNet;

namespace ELMEREX
{
    public class LoginPresent : Presenter
    {
        public string SDKUserid = string.Empty;
        public string SDKToken = string.Empty;

        public LoginPresent()
        {

        }

        public override void Init(string name,List<string> views,IModel mod,string viewname = "")
        {
            base.Init(name,views,mod,viewname);
			// Registered after base.Init, by handler name, so the presenter is set up before any
			// connection event reaches NetConnected.
			GameEventManager.registerIn(GameEventManager.NetWorkConnected,this,"NetConnected");
        }

        public override bool Open()
        {
            return true;
        }

        public LoginModel GetModel()
        {
            return model as LoginModel;
        }
		
        public void Login(string userId)
        {
            (model as LoginModel).C2S_Login(userId);
        }
        public void SDKLogOut()
        {
            SDKUserid = string.Empty;
            SDKToken = string.Empty;
        }
        public void Login(string userId,string token)
        {
            (model as LoginModel).C2S_Login(userId,token);
        }

        public void ConnectGameServer()
        {
            (model as LoginModel).C2S_GameServer();
        }

        /// <summary>
        /// A user id of 0 or less means no user has been loaded yet. In that case, or while the
        /// login view is open, no session check is sent.
        /// </summary>
        public void CheckSession()
        {
            var userId  = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetUserId();
            if (userId>0 && !PresenterMgr.Instance.IsViewOpened("login"))
            {
                (model as LoginModel).C2S_SessioCheck(userId);
            }
        }

        /// <summary>
        /// The Game branch repeats CheckSession's test inline. A login connection triggers the
        /// game-server request that later leads to that Game connection.
        /// </summary>
        public void NetConnected(ClientType ctype)
        {
            if(ctype == ClientType.Login)
            {
                SystemPresent systemPresent = PresenterMgr.Instance.GetPresenter<SystemPresent>("system");
                systemPresent.SendActiveMsg();
                (model as LoginModel).C2S_GameServer();
            }
            if (ctype == ClientType.Game)
            {
                var userId = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetUserId();
                if (userId>0 && !PresenterMgr.Instance.IsViewOpened("login"))
                {
                    (model as LoginModel).C2S_SessioCheck(userId);
                }
            }
        }
    }
}
