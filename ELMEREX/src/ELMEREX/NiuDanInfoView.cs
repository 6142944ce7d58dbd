/*
 * Shows the item won from a niudan draw and lets the player equip it. While the view is open it
 * listens for "NiuDanGet" messages that supply the title, the drawn buyId, the machine's Animator
 * and the ball. UpdateView then follows that Animator's "start" state: past half the clip it shows
 * BallBlank, and past the end it swaps the ball for a model of the item and fills the info panel.
 * The range buyId falls in picks hero, tower or dice data throughout. Both buttons destroy the
 * shown model, hide the panel and ask NiuDanPresent to refresh.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
	public class NiuDanInfoView:BaseView
	{
		NiuDanPresent _present;
		PrefabPresent prefab_present;
		/// <summary>
		/// Model spawned for the current draw; the buttons destroy it and clear the field.
		/// </summary>
		GameObject showModel;
		/// <summary>
		/// Machine Animator from the "NiuDanJiBall" message; until it arrives UpdateView does
		/// nothing.
		/// </summary>
		Animator niudanjiBall;
		GameObject ball;

		/// <summary>
		/// Only the "buyId" message sets this; the default 0 lies in none of the item ranges.
		/// </summary>
		int buyId;
        public NiuDanInfoView()
		{
        }

		public override bool Init(string name,Presenter pre,UIViewRoot root)
		{
			bool ret = base.Init(name,pre,root);
			this._present = pre as NiuDanPresent;
			InitOnce();
			return ret;
		}

        private void InitOnce()
		{
			RigisterButtonObjectEvent(root.GetGO("SureBtn"),ClickSureBtn);
			RigisterButtonObjectEvent(root.GetGO("UseBtn"),ClickUseBtn);
			RigisterPressEvent(root.GetGO("SkillIcon"),PressInfoBtn);
			RigisterPressUpEvent(root.GetGO("SkillIcon"),UnPressInfoBtn);
			this.ViewOpenEvent+=OnViewOpen;
			this.ViewCloseEvent+=OnViewClose;
		}

        void OnViewOpen(BaseView v)
		{
			// Registered on open and removed on close, so messages reach InitParams only while the
			// view is shown.
			MessageCenter.AddMsgListener("NiuDanGet",InitParams);
			Init();
		}

        void OnViewClose(BaseView v)
		{
			MessageCenter.RemoveMsgListener("NiuDanGet",InitParams);
		}

		void Init()
		{
			// Looked up on first open and reused on later opens.
			if (prefab_present == null)
			{
				prefab_present = PresenterMgr.Instance.GetPresenter<PrefabPresent>("prefab");
			}
			// Hiding BallBlank here matters: UpdateView reads its active state to tell the first
			// animation phase from the second.
			ShowInfo(false);
		}

		void ShowInfo(bool _show)
		{
			root.GetGO("BallBlank").SetActive(_show);
			root.GetGO("BallBtns").SetActive(_show);
			root.GetGO("effect").SetActive(_show);
			root.GetGO("Tip").SetActive(_show);
			root.GetGO("Info").SetActive(_show);
		}

		void PressInfoBtn(GameObject go)
		{
			// Holding SkillIcon shows this detail object; releasing it hides it again.
			root.allItemChildren[0].objList[0].SetActive(true);
		}

		void UnPressInfoBtn(GameObject go)
		{
			root.allItemChildren[0].objList[0].SetActive(false);
		}

		void ClickUseBtn(GameObject go)
		{
			root.GetGO("Info").SetActive(false);
			////进入使用
			if (buyId > 300000 && buyId < 400000)
			{
				// Writes the drawn id into the hero, tower or dice slot of the fight setting, then
				// sends the change. An id on a boundary such as 400000 fills no slot, but the
				// change is still sent.
				prefab_present.GetModel().GetFightSetting().hero = buyId;
			}
			else if (buyId > 400000 && buyId < 500000)
			{
				prefab_present.GetModel().GetFightSetting().tower = buyId;

			}
			else if (buyId > 200000 && buyId < 300000)
			{
				prefab_present.GetModel().GetFightSetting().dice = buyId;

			}
			prefab_present.GetModel().C2S_PrefabChange();
			if (showModel != null)
			{
				ResourceManager.Instance.DestroyGameObject(showModel);
				showModel = null;
			}
			ShowInfo(false);
			_present.RefreshNiuDanView();
		}

		void ClickSureBtn(GameObject go)
		{
			root.GetGO("Info").SetActive(false);
			if (showModel != null)
			{
				ResourceManager.Instance.DestroyGameObject(showModel);
				showModel = null;
			}
			ShowInfo(false);
			_present.RefreshNiuDanView();
		}

		void UpdateInformation()
		{
			ShowInfo(true);
			root.allItemChildren[0].gameObject.SetActive(true);
			// Hides the dice points line so that only the dice branch shows it again.
			root.allItemChildren[0].textList[3].gameObject.SetActive(false);
			root.allItemChildren[0].objList[0].SetActive(false);
			if (buyId > 300000 && buyId < 400000)
			{
				root.allItemChildren[0].imgList[1].gameObject.SetActive(true);
				root.allItemChildren[0].textList[0].SetText(Data.Players[buyId].name);
				root.allItemChildren[0].textList[1].SetText(Data.Players[buyId].des);
				root.allItemChildren[0].imgList[0].gameObject.SetActive(true);
				root.allItemChildren[0].imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Races[Data.Players[buyId].race].icon);
				root.allItemChildren[0].imgList[1].sprite = ResourceManager.Instance.LoadSprite("ui/common", "alt1_common_yx_bdjnicon001");
				root.allItemChildren[0].imgList[1].SetNativeSize();
				// The passive skill comes through the skin that PrefabPresent holds for this hero,
				// not through Data.Players[buyId].skin, which the model loader uses.
				int passive_skill_id = Data.Player_skins[prefab_present.HeroSkin[buyId]].passive_skill_id;
				root.allItemChildren[0].textList[2].SetText(Data.PassiveSkills[passive_skill_id].niudan_des);
			}
			else if (buyId > 400000 && buyId < 500000)
			{
				root.allItemChildren[0].imgList[1].gameObject.SetActive(true);
				root.allItemChildren[0].textList[0].SetText(Data.Towers[buyId].name);
				root.allItemChildren[0].textList[1].SetText(Data.Towers[buyId].des);
				var skill = Data.ActiveSkills[Data.Towers[buyId].active_skill_id];
				root.allItemChildren[0].textList[2].SetText(skill.niudan_des);
				root.allItemChildren[0].imgList[0].gameObject.SetActive(false);
				root.allItemChildren[0].imgList[1].sprite = ResourceManager.Instance.LoadSprite("ui/common", skill.icon);
				root.allItemChildren[0].imgList[1].SetNativeSize();
			}
			else if (buyId > 200000 && buyId < 300000)
			{
				root.allItemChildren[0].imgList[1].gameObject.SetActive(false);
				root.allItemChildren[0].textList[0].SetText(Data.Fight_dices[buyId].name);
				root.allItemChildren[0].textList[1].SetText(Data.Fight_dices[buyId].des);
				// The dice line formats "dice_1" with the first two entries of the dice's points
				// array.
				root.allItemChildren[0].textList[3].Format("dice_1", Data.Fight_dices[buyId].points[0], Data.Fight_dices[buyId].points[1]);
				root.allItemChildren[0].textList[3].gameObject.SetActive(true);
				root.allItemChildren[0].imgList[0].gameObject.SetActive(false);
			}
			// Runs the description's ContentSizeFitter now, so its height fits the new text at
			// once.
			root.allItemChildren[0].textList[1].GetComponent<ContentSizeFitter>().SetLayoutVertical();
		}

		void InitParams(KeyValuesUpdate kvu)
		{
			// Messages with null values are ignored; buyId is parsed from the value's string form,
			// so a non-numeric value makes int.Parse throw.
			if (kvu.Values == null) return;
			if (kvu.Key == "title")
			{
				root.GetGO("Tip").GetComponent<Text>().SetText(kvu.Values.ToString());
			}
			else if (kvu.Key == "buyId")
			{
				buyId = int.Parse(kvu.Values.ToString());
			}
			else if (kvu.Key == "NiuDanJiBall")
			{
				niudanjiBall = kvu.Values as Animator;
			}
			else if (kvu.Key == "Ball")
			{
				ball = kvu.Values as GameObject;
			}
		}

		public override void UpdateView(float deltatime)
		{
			if (niudanjiBall == null)
			{
				return;
			}
			if (niudanjiBall.GetCurrentAnimatorStateInfo(0).IsName("start"))
			{
				// Two phases: while BallBlank is hidden, it waits for normalizedTime above 0.5
				// (half the first play of "start"), then shows BallBlank. After that it waits for
				// a value above 1.0, the end of that first play.
				if (!root.GetGO("BallBlank").activeSelf)
				{
					if (niudanjiBall.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.5f)
					{
						root.GetGO("BallBlank").SetActive(true);
						////将图片调在前面
						GameUtil.changeGOLayer(ball.gameObject, 23);
					}
				}
				else
				{
					if (niudanjiBall.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f)
					{
						////清理物体 生成新物体
						ball.gameObject.SetActive(false);
						// Switching the Animator to "idle" takes it out of "start", so the spawn
						// block below runs once per draw.
						niudanjiBall.Play("idle", 0, 0);
						GameObject go = null;
						if (buyId > 300000 && buyId < 400000)
						{
							go = ResourceManager.Instance.LoadGameObject(Data.Player_skins[Data.Players[buyId].skin].model);
							go.transform.SetParent(niudanjiBall.transform.Find("Hero"));
							// Sends a new title on "NiuDanGet", which this view's own InitParams
							// turns into the Tip text.
							MessageCenter.SendMessage("NiuDanGet", new KeyValuesUpdate("title", "niudan_7"));
							if (Data.Player_skins[Data.Players[buyId].skin].main_materials.Length > 0)
							{
								// Only the first material name is used, loaded under
								// "materials_main/".
								go.GetComponentInChildren<SkinnedMeshRenderer>().material = ResourceManager.Instance.LoadMaterial("materials_main/" + Data.Player_skins[Data.Players[buyId].skin].main_materials[0], go);
							}

							Animator new_anim = go.GetComponentInChildren<Animator>();
							if (new_anim != null)
							{
								// Schedules a callback on the "InitModelCallBack" timer with 0.1
								// as its first argument; it plays "unlock" on the model's
								// Animator.
								TimeManager.Instance.GetTimer("InitModelCallBack").RegistCallBack(0.1f, 1, (o) =>
								{
									InitModelPlayAniCallBack(o);
								}, new_anim, true);
							}
						}
						else if (buyId > 400000 && buyId < 500000)
						{
							go = ResourceManager.Instance.LoadGameObject(Data.Towers[buyId].tower);
							go.transform.SetParent(niudanjiBall.transform.Find("Tower"));
							MessageCenter.SendMessage("NiuDanGet", new KeyValuesUpdate("title", "niudan_8"));
							if (Data.Towers[buyId].main_materials.Length > 0)
							{
								go.GetComponentInChildren<SkinnedMeshRenderer>().material = ResourceManager.Instance.LoadMaterial("materials_main/" + Data.Towers[buyId].main_materials[0], go);
							}
							Animator new_anim = go.GetComponentInChildren<Animator>();
							if (new_anim != null)
							{
								TimeManager.Instance.GetTimer("InitModelCallBack").RegistCallBack(0.1f, 1, (o) =>
								 {
									 InitModelPlayAniCallBack(o);
								 }, new_anim, true);
							}

						}
						else if (buyId > 200000 && buyId < 300000)
						{
							go = ResourceManager.Instance.LoadGameObject(Data.Fight_dices[buyId].model);
							go.transform.SetParent(niudanjiBall.transform.Find("Dice"));
							MessageCenter.SendMessage("NiuDanGet", new KeyValuesUpdate("title", "niudan_9"));
							if (Data.Fight_dices[buyId].main_materials.Length > 0)
							{
								go.GetComponentInChildren<SkinnedMeshRenderer>().material = ResourceManager.Instance.LoadMaterial("materials_main/" + Data.Fight_dices[buyId].main_materials[0], go);
							}
						}
						////删除动画和特效（除道具卡）
						this.showModel = go;
						// Resets the local transform so the model sits at the origin of its slot
						// (Hero, Tower or Dice under the machine) at unit scale.
						go.transform.localScale = Vector3.one;
						go.transform.localPosition = Vector3.zero;
						go.transform.localRotation = Quaternion.identity;
						GameUtil.changeGOLayer(go, 23);
						// Turns off each object listed in the model's ChildrenObj component.
						ChildrenObj childrenObj = go.GetComponent<ChildrenObj>();
						if (childrenObj != null)
						{
							for (int i = 0; i < childrenObj.objs.Length; i++)
							{
								childrenObj.objs[i].SetActive(false);
							}
						}
						if (showModel != null)
						{
							// SetParent keeps world position by default, so the model stays where
							// its slot placed it after it is detached.
							showModel.transform.SetParent(null);
						}
						UpdateInformation();

					}
				}
			}
		}


		/// <summary>
		/// Timer callback; the object it receives is the Animator given to RegistCallBack.
		/// </summary>
		void InitModelPlayAniCallBack(object o)
		{
			(o as Animator).Play("unlock");
		}
	}
}
