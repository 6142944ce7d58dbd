/*
 * Drives the hero selection screen. It lists every hero, shows the selected hero's 3D model
 * through a render texture, and lets the player set the battle hero and wear unlocked skins.
 * InitOnce clones one list item per hero id and wires events once. Each open runs Init, which
 * caches presenters, creates the render texture if needed, re-sorts the list and refreshes the
 * owned and skin markers; UpdateView then auto-selects the current battle hero on its second
 * frame. Selecting a hero rebuilds the skin toggles, whose callback renders the model and updates
 * the buttons. Server replies "RoleChange" and "WearSkin" arrive through listeners that exist only
 * while the view is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;
using protobuf;

namespace ELMEREX
{
    public class RoleView: BaseView
    {
        private RolePresent _present;
        private MainPresent main_present;
        private PopMenuPresent popMP;
        private UserPresent user_present;
        private PrefabPresent prefabP;

        /// <summary>
        /// Object currently being dragged; non-null means a press on it is in progress and
        /// UpdateView rotates the model.
        /// </summary>
        private GameObject selectObj;
        private int selectId;
        private int selectSkinId;
        private int selectIndex;
        private int selectRace;

        /// <summary>
        /// Written by UseSuccess only.
        /// </summary>
        private int usingIndex;

        private Transform roleListParent;
        public Transform showRole;
        private Transform baseModel;

        private ToggleEx defaultToggle;
        private GameObject useBtn;
        private RectTransform selectBg;
        /// <summary>
        /// selectBgObj is the root of the selection item (root.allItemChildren[1]) that moves onto
        /// the clicked hero; selectBg is the child whose height changes when the use button
        /// appears.
        /// </summary>
        private RectTransform selectBgObj;
        private RectTransform hasUse;
        private RectTransform roleListContent;
        /// <summary>
        /// Content y position seen at the previous scroll callback, used to work out how far the
        /// list moved.
        /// </summary>
        private float lastPos;
        private float interval;

        /// <summary>
        /// Open-sequence state: Init sets 0, the first UpdateView raises it to 1, and the next one
        /// selects the battle hero and sets 2, so auto-selection runs once per open.
        /// </summary>
        private byte _open;

        private float firstRolePos;

        private List<int> allSortRace;
        private List<int> allSortRole;

        //给模型相关UI恢复初值相关
        private int _curInputFrame;
        /// <summary>
        /// With a value of 1, the first frame of a press only seeds the touch positions, and
        /// rotation starts on the frame after.
        /// </summary>
        private int _startInputFrame = 1;
        public RoleView()
        {
        }

        public override bool Init(string name,Presenter pre,UIViewRoot root)
        {
            bool result = base.Init(name,pre,root);

            _present = pre as RolePresent;

            InitOnce();

            return result;
        }

        private void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;

            // The use button, selection frame and its resizable background all come from item
            // child 1; ClickRoleBtn also writes its icon and markers.
            useBtn = root.allItemChildren[1].objList[1];
            selectBgObj = root.allItemChildren[1].transform as RectTransform;
            selectBg = root.allItemChildren[1].objList[2].transform as RectTransform;
            hasUse = root.GetGO("HasUse").transform as RectTransform;
            roleListContent = root.GetGO("RoleListContent").transform as RectTransform;
            defaultToggle = root.GetGO("DefaultSkin").GetComponent<ToggleEx>();

            RigisterButtonObjectEvent(root.GetGO("BackBtn"),ClickBackBtn);
            RigisterButtonObjectEvent(useBtn,ClickUseBtn);
            RigisterPressEvent(root.GetGO("Model"),PressDownModel);
            RigisterPressUpEvent(root.GetGO("Model"),PressUpModel);
            defaultToggle.ValueChangeCallBack = ClickShowSkinBtn;
            root.GetGO("RoleListBg").GetComponent<ScrollRect>().onValueChanged.AddListener(RoleSR_ValueChangeCallBack);

            RigisterButtonObjectEvent(root.GetGO("GetTypeBtn"),ClickGetTypeBtn);
            RigisterButtonObjectEvent(root.GetGO("WearBtn"),ClickWearBtn);

            // Concatenates every race's hero ids in the dictionary's enumeration order;
            // UpdateRoleSort reorders this same list on each open.
            if(allSortRole == null) {
                allSortRole = new List<int>();
                foreach(KeyValuePair<int,List<int>> kvp in Data.RaceAllRole)
                {
                    allSortRole.AddRange(kvp.Value);
                }
            }


            // The selection item's own image uses the same handler, which only acts if the clicked
            // object's name parses as a hero id.
            RigisterButtonObjectEvent(root.allItemChildren[1].imgList[0].gameObject,ClickRoleBtn);

            // Builds the list items once, each named by its hero id; later code finds items by
            // that name.
            InitAllRaceRoles();
        }

        private void OnViewOpen(BaseView v)
        {
            Init();

            MessageCenter.AddMsgListener("RoleChange",UseSuccess);
            MessageCenter.AddMsgListener("WearSkin",WearSuccess);

            // Hides the main scene objects and shows the scene view objects while this screen is
            // up.
            main_present.ShowHideSceneObject(false);
            main_present.ShowHideSceneViewObject(true);
        }

        private void OnViewClose(BaseView v)
        {
            MessageCenter.RemoveMsgListener("RoleChange",UseSuccess);
            MessageCenter.RemoveMsgListener("WearSkin",WearSuccess);
        }

        private void Init()
        {
            // Opens the popmenu view before the presenters are fetched.
            PresenterMgr.Instance.OpenView("popmenu",false);

            if(main_present == null)
            {
                main_present = PresenterMgr.Instance.GetPresenter<MainPresent>("main");
            }
            if(popMP == null)
            {
                popMP = PresenterMgr.Instance.GetPresenter<PopMenuPresent>("popmenu");
            }
            if(user_present == null)
            {
                user_present = PresenterMgr.Instance.GetPresenter("user") as UserPresent;
            }
            if(prefabP == null)
            {
                prefabP = PresenterMgr.Instance.GetPresenter("prefab") as PrefabPresent;
            }

            // A null target texture means the render texture is not in place, either on first open
            // or after ClickBackBtn released it; leaving through ClickGetTypeBtn keeps it, so the
            // next open reuses it.
            if(main_present.mainScene.ModelCamera.targetTexture == null)
            {
                InitModelRenderTex();
            }

            if(baseModel == null)
            {
                baseModel = main_present.mainScene.HeroParent.parent.Find("hero_base");
            }

            // Resetting selectId to 0 keeps ClickRoleBtn's same-id guard from skipping the
            // auto-selection of the battle hero, even when it was selected before the view last
            // closed.
            _open = 0;
            // Taking the current content position as the baseline keeps the first scroll callback
            // from moving the markers by a stale offset.
            lastPos = roleListContent.anchoredPosition.y;
            selectId = 0;

            UpdateRoleSort();
            UpdateAllRoleState();
        }

        /// <summary>
        /// Ascending order by the race's sort field.
        /// </summary>
        private int SortRace(config_race a,config_race b)
        {
            if(a.sort > b.sort)
                return 1;

            if(a.sort < b.sort)
                return -1;

            return 0;
        }

        /// <summary>
        /// Linear search for a hero id in allSortRole; -1 means selectId. An id that is not found
        /// returns 0, the same as the first position.
        /// </summary>
        private int SetSelectIdIndex(int id = -1)
        {
            if(id == -1)
            {
                id = selectId;
            }
            int index = 0;
            for(int i = 0;i < allSortRole.Count;i++) {
                if(allSortRole[i] == id) {
                    return i;
                }
            }
            return index;
        }

        /// <summary>
        /// Shares one 800x800 temporary texture with a 24-bit depth buffer among the model camera,
        /// mainScene.ModelRendTex and the "Model" RawImage; ClickBackBtn releases it.
        /// </summary>
        private void InitModelRenderTex()
        {
            main_present.mainScene.ModelCamera.gameObject.SetActive(true);
            main_present.mainScene.HeroParent.parent.gameObject.SetActive(true);

            main_present.mainScene.ModelRendTex = RenderTexture.GetTemporary(800,800,24);
            main_present.mainScene.ModelCamera.targetTexture = main_present.mainScene.ModelRendTex;
            root.GetGO("Model").GetComponent<RawImage>().texture = main_present.mainScene.ModelRendTex;
        }

        private void UpdateRoleSort()
        {
            if(allSortRole == null) {
                allSortRole = new List<int>();
                foreach(KeyValuePair<int,List<int>> kvp in Data.RaceAllRole)
                {
                    allSortRole.AddRange(kvp.Value);
                }
            }


            // Owned heroes come first, then ascending race sort, then ascending hero sort within a
            // race. Example: an owned hero in a race with sort 3 comes before an unowned hero in a
            // race with sort 1.
            allSortRole.Sort(delegate(int x,int y) {
                if(prefabP.HasHero.Contains(x) && !prefabP.HasHero.Contains(y)) {
                    return -1;
                }
                if(!prefabP.HasHero.Contains(x) && prefabP.HasHero.Contains(y)) {
                    return 1;
                }

                if(Data.Races[Data.Players[x].race].sort > Data.Races[Data.Players[y].race].sort)
                    return 1;

                if(Data.Races[Data.Players[x].race].sort < Data.Races[Data.Players[y].race].sort)
                    return -1;

                if(Data.Players[x].sort > Data.Players[y].sort)
                    return 1;

                if(Data.Players[x].sort < Data.Players[y].sort)
                    return -1;

                return 0;
            });


            // Applies the sorted order to the on-screen list by moving each item, found by its id
            // name, to its index.
            for(int i = 0;i < allSortRole.Count;i++) {
                roleListContent.Find(allSortRole[i] + string.Empty).SetSiblingIndex(i);
            }
        }

        private void UpdateModelRender(int skin_id = -1)
        {
            // Removes every previously shown model so only one remains under HeroParent.
            while(main_present.mainScene.HeroParent.childCount > 0)
                ResourceManager.Instance.DestroyGameObject(main_present.mainScene.HeroParent.GetChild(0).gameObject);

            // Without an explicit skin, this uses the skin stored for the selected hero in the
            // fight setting's hero list; a missing entry or a skin of zero or less falls back to
            // the hero's configured default skin.
            if(skin_id == -1)
            {
                var list = prefabP.GetModel().GetFightSetting().hero_list;
                for(int i = 0;i < list.Count;i++)
                {
                    if(list[i].hero_id.Value == selectId)
                    {
                        skin_id = list[i].skin ?? 0;
                        break;
                    }
                }
                if(skin_id <= 0)
                {
                    skin_id = Data.Players[selectId].skin;
                }
            }

            GameObject go = ResourceManager.Instance.LoadGameObject(Data.Player_skins[skin_id].model);

            SkinnedMeshRenderer smr = go.GetComponentInChildren<SkinnedMeshRenderer>();

            config_player_skin mm_temp = Data.Player_skins[skin_id];
            if(smr != null) {

                // When a skin lists more than one main material, entry 1 becomes the renderer's
                // material, and entry 2 is added as a second slot only if the renderer already has
                // more than one material. Otherwise a material is built from the hero id, for
                // example "materials_main/hero_7_show_mat" for hero 7.
                if(mm_temp.main_materials.Length > 1) {

                    smr.material = ResourceManager.Instance.LoadMaterial("materials_main/" + mm_temp.main_materials[1],go);
                    if(mm_temp.main_materials.Length > 2 && smr.materials.Length > 1) {
                        Material mat2 = ResourceManager.Instance.LoadMaterial("materials_main/" + mm_temp.main_materials[2],
                            go);
                        smr.materials = new Material[] { smr.material,mat2 };
                    }
                }
                else {
                    smr.material = ResourceManager.Instance.LoadMaterial("materials_main/hero_" + selectId + "_show_mat",go);
                }

            }

            go.transform.SetParent(main_present.mainScene.HeroParent);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            GameUtil.changeGOLayer(go,8);

            // showRole is what UpdateView rotates and what UseSuccess and WearSuccess animate, so
            // it must point at the model just created.
            showRole = go.transform;
            showRole.GetComponentInChildren<Animator>().Play("show");
        }

        private void InitAllRaceRoles()
        {
            ItemChildren ic = null;
            for(int i = 0;i < allSortRole.Count;i++)
            {
                ic = GameUtil.CloneReuseObject(roleListContent,allSortRole[i] + string.Empty,null).GetComponent<ItemChildren>();
                ic.imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/role",Data.Players[allSortRole[i]].icon);
                RigisterButtonObjectEvent(ic.gameObject,ClickRoleBtn);
            }
        }

        private void UpdateAllRoleState()
        {
            int id = 0;
            ItemChildren ic = null;
            int usingHero = prefabP.GetModel().GetFightSetting().hero ?? 0;
            // Only children whose names parse as an int are treated as hero items; other children
            // are skipped.
            for(int i = 0;i < roleListContent.childCount;i++)
            {
                if(int.TryParse(roleListContent.GetChild(i).name,out id))
                {
                    ic = roleListContent.GetChild(i).GetComponent<ItemChildren>();
                    // objList[1] is shown on heroes the player does not own, and objList[2] on
                    // heroes that have extra skins.
                    if(prefabP.HasHero.Contains(id))
                    {
                        ic.objList[1].SetActive(false);
                    }
                    else
                    {
                        ic.objList[1].SetActive(true);
                    }

                    if(Data.Players[id].skin_ids.Length > 0)
                    {
                        ic.objList[2].SetActive(true);
                    }
                    else
                    {
                        ic.objList[2].SetActive(false);
                    }
                }
            }
        }

        private void UpdateRoleInformation()
        {
            root.allItemChildren[0].textList[2].SetText(Data.Players[selectId].name);
            root.allItemChildren[0].imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common",Data.Races[Data.Players[selectId].race].icon);
            // The passive skill shown comes from the hero's current skin in HeroSkin, not from the
            // skin being previewed.
            int skillId = Data.Player_skins[prefabP.HeroSkin[selectId]].passive_skill_id;
            root.allItemChildren[0].textList[3].SetText(Data.PassiveSkills[skillId].des);
            root.allItemChildren[0].textList[4].SetText(Data.PassiveSkills[skillId].name);
        }

        private void UpdateRoleState(int id = -1)
        {
            int index = 0;
            if(id == -1)
            {
                id = selectId;
                index = selectIndex;
            }
            else
            {
                index = SetSelectIdIndex(id);
            }


            // The use button appears only for an owned hero that is not the current battle hero,
            // and the background grows from 178 to 238 to fit it. Example: owned hero 5 while hero
            // 3 is in battle gives height 238 with the button visible.
            if(prefabP.HasHero.Contains(selectId))
            {
                if(prefabP.GetModel().GetFightSetting().hero.GetValueOrDefault() == selectId)
                {
                    useBtn.SetActive(false);
                    selectBg.sizeDelta = new Vector2(selectBg.sizeDelta.x,178f);
                }
                else
                {
                    useBtn.SetActive(true);
                    selectBg.sizeDelta = new Vector2(selectBg.sizeDelta.x,238f);
                }
            }
            else
            {
                useBtn.SetActive(false);
                selectBg.sizeDelta = new Vector2(selectBg.sizeDelta.x,178f);
            }

            // The wear button appears only for an owned hero whose previewed skin differs from its
            // worn skin and is unlocked. It is aligned with the default toggle or with the skin
            // toggle named by the skin id; if no such toggle is found it keeps its previous
            // position.
            if(prefabP.HasHero.Contains(selectId))
            {
                if(prefabP.HeroSkin[selectId] == selectSkinId)
                {
                    root.GetGO("WearBtn").SetActive(false);
                }
                else
                {
                    if(prefabP.HeroHasSkins.ContainsKey(selectId) && prefabP.HeroHasSkins[selectId].Contains(selectSkinId))
                    {
                        var wearBtnTrans = root.GetGO("WearBtn").transform;
                        if(selectSkinId == Data.Players[selectId].skin)
                        {
                            wearBtnTrans.position = new Vector2(wearBtnTrans.position.x,root.GetGO("DefaultSkin").transform.position.y);
                        }
                        else
                        {
                            var t1 = root.GetGO("Skins").transform.Find(selectSkinId + string.Empty);
                            if(t1 != null)
                            {
                                wearBtnTrans.position = new Vector2(wearBtnTrans.position.x,t1.position.y);
                            }
                        }
                        root.GetGO("WearBtn").SetActive(true);
                    }
                    else
                    {
                        root.GetGO("WearBtn").SetActive(false);
                    }
                }
            }
            else
            {
                root.GetGO("WearBtn").SetActive(false);
            }
        }


        private void ClickRoleBtn(GameObject go)
        {
            int id = 0;
            // List item names are hero ids; a name that doesn't parse or is the same as the
            // current selection is ignored.
            if(int.TryParse(go.name,out id))
            {
                if(selectId == id)
                    return;

                selectId = id;
                // Selection sequence: store the id and index, move the frame onto the item, copy
                // the icon and the unowned and skins markers, then rebuild the skin toggles.
                // Switching a toggle on triggers ClickShowSkinBtn, which renders the model and
                // updates the buttons.
                selectIndex = SetSelectIdIndex();

                selectBgObj.position = go.transform.position;
                root.allItemChildren[1].imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/role",Data.Players[selectId].icon);

                if(prefabP.HasHero.Contains(id))
                {
                    root.allItemChildren[1].objList[0].SetActive(false);
                }
                else
                {
                    root.allItemChildren[1].objList[0].SetActive(true);
                }

                if(Data.Players[selectId].skin_ids.Length > 0)
                {
                    root.allItemChildren[1].objList[3].SetActive(true);
                }
                else
                {
                    root.allItemChildren[1].objList[3].SetActive(false);
                }



                UpdateAllSkinBtns();
                UpdateRoleInformation();
            }
        }

        private void ClickGetTypeBtn(GameObject go)
        {
            // The gacha view requires the level returned for condition 14; below it, a tip shows
            // the needed level.
            int needLv = Data.GetCoditionLv(14);
            if(user_present.GetLevel() >= needLv)
            {
                main_present.mainScene.ModelCamera.gameObject.SetActive(false);
                Close();
                // Records this view's name in the niudan presenter's lastView before opening that
                // view.
                PresenterMgr.Instance.GetPresenter<NiuDanPresent>("niudan").lastView = _name;
                PresenterMgr.Instance.OpenView("niudan",true);
            }
            else
            {
                PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("common_40",needLv);
            }
        }

        private void ClickBackBtn(GameObject go)
        {
            // Resets the main view's shown role, tower and dice to 0, turns off the model cameras
            // and scene, and releases the render texture made in InitModelRenderTex before
            // returning to the main view.
            main_present.UpdateShowRole(0);
            main_present.UpdateShowTower(0);
            main_present.UpdateShowDice(0);

            main_present.mainScene.ModelCamera.gameObject.SetActive(false);
            main_present.mainScene.HeroParent.parent.gameObject.SetActive(false);

            main_present.mainScene.CubeCamera.targetTexture = null;

            main_present.mainScene.ModelCamera.targetTexture = null;
            root.GetGO("Model").GetComponent<RawImage>().texture = null;
            RenderTexture.ReleaseTemporary(main_present.mainScene.ModelRendTex);
            root.GetGO("Model").GetComponent<RawImage>().texture = null;

            Close();
            PresenterMgr.Instance.OpenView("main",false);
        }

        private void ClickShowSkinBtn(GameObject go,bool value)
        {
            // Toggles fire for both on and off; only the one switching on is handled.
            if(value == false)
                return;

            int skin = 0;
            // Skin toggles are named by skin id; the default toggle's name does not parse, so it
            // selects the hero's configured default skin. A click on the skin already previewed
            // returns before rendering or updating the buttons.
            if(int.TryParse(go.name,out skin))
            {
                if(selectSkinId == skin)
                    return;
                selectSkinId = skin;
                UpdateModelRender(skin);
            }
            else
            {
                selectSkinId = Data.Players[selectId].skin;
                UpdateModelRender(selectSkinId);
            }
            UpdateRoleState();
        }

        private void ClickUseBtn(GameObject go)
        {
            if(selectId == 0)
                return;
            // With no battle hero set in the fight setting, the selected hero never matches here.
            if(selectId == prefabP.GetModel().GetFightSetting().hero.GetValueOrDefault() && selectSkinId == prefabP.HeroSkin[selectId]) {
                //弹一个提示，已经佩戴上了
                PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("common_5");
            }
            else
            {
                // Only the battle hero is changed here; when the selected hero is already in
                // battle but a different skin is previewed, nothing is sent, and skins change
                // through the wear button.
                if(prefabP.GetModel().GetFightSetting().hero != selectId)
                {
                    prefabP.GetModel().GetFightSetting().hero = selectId;
                    prefabP.GetModel().C2S_PrefabChange();
                }
            }
        }

        private void UseSuccess(KeyValuesUpdate kvu)
        {
            // The reply is ignored unless the new battle hero is the one selected on screen.
            if(prefabP.GetModel().GetFightSetting().hero.GetValueOrDefault() == selectId) {
                PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("role_1");
                usingIndex = SetSelectIdIndex();
                UpdateRoleState();
                // Each list item has a "HasUsePos" child that marks where the in-use marker
                // belongs.
                Transform t = roleListContent.Find(prefabP.GetModel().GetFightSetting().hero.Value + "/HasUsePos");
                if(t != null) {
                    hasUse.position = t.position;
                }

                // Switching the effect off and then on restarts it even if it was already active.
                main_present.mainScene.SetUpEffect.SetActive(false);
                main_present.mainScene.SetUpEffect.SetActive(true);

                showRole.GetComponentInChildren<Animator>().Play("unlock");

                SoundMgr.Instance.PlaySoundEffect(30012);
            }
        }

        private void ClickWearBtn(GameObject go)
        {
            // Sends the skin change only when the previewed skin differs from the worn one; the UI
            // updates in WearSuccess.
            if(prefabP.HeroSkin[selectId] != selectSkinId)
            {
                prefabP.GetModel().C2S_ChangeSkin(selectId,selectSkinId);
            }
        }

        private void WearSuccess(KeyValuesUpdate kvu)
        {
            PresenterMgr.Instance.GetPresenter<TipsPresent>("tips").ShowFloatTipWithKey("role_7");
            UpdateRoleState();

            // Repositions the in-use marker, restarts the setup effect, and plays the unlock
            // animation and sound as UseSuccess does.
            Transform t = roleListContent.Find(prefabP.GetModel().GetFightSetting().hero.Value + "/HasUsePos");
            if(t != null) {
                hasUse.position = t.position;
            }
            main_present.mainScene.SetUpEffect.SetActive(false);
            main_present.mainScene.SetUpEffect.SetActive(true);

            showRole.GetComponentInChildren<Animator>().Play("unlock");

            SoundMgr.Instance.PlaySoundEffect(30012);
        }

        private void PressDownModel(GameObject go)
        {
            selectObj = go;
            // Both touch positions start at the press point, so the first drag delta is measured
            // from there.
            touchFirstPos = Input.mousePosition;
            touchLastFramePos = touchFirstPos;
        }

        private void PressUpModel(GameObject go)
        {
            selectObj = null;
        }

        public override void UpdateView(float deltatime)
        {
            // Runs one frame after _open reaches 1: it selects the battle hero's list item (hero 0
            // when none is set) and moves the in-use marker onto it.
            if(_open == 1)
            {
                int usingId = prefabP.GetModel().GetFightSetting().hero ?? 0;
                Transform t = roleListContent.transform.Find(usingId + string.Empty);
                if(t != null)
                {
                    ClickRoleBtn(t.gameObject);
                }
                t = roleListContent.Find(usingId + "/HasUsePos");
                if(t != null) {
                    hasUse.position = t.position;
                }
                _open = 2;
            }

            if(_open == 0)
            {
                _open++;
            }

            // With nothing held, each frame polls for a new press and resets the frame counter so
            // a new drag starts with a seeding frame.
            if(selectObj == null)
            {
                selectObj = UpdateTouchDown(21,main_present.Cube_Camera);
                _curInputFrame = 0;
            }
            else
            {
                if(_curInputFrame < _startInputFrame)
                {
                    _curInputFrame++;
                    touchLastFramePos = GetInputDevicePos();
                    touchFirstPos = GetInputDevicePos();
                    touchCurFramePos = touchLastFramePos;
                }
                else
                {
                    // After the seeding frame, the horizontal input delta turns both the hero
                    // model and its base around their own up axes by the same amount, so they stay
                    // aligned.
                    float delta = UpdateInput(2);
                    if(selectObj == root.GetGO("Model"))
                    {
                        showRole.RotateAround(showRole.position,showRole.rotation * Vector3.up,-delta);
                        baseModel.RotateAround(baseModel.position,baseModel.rotation * Vector3.up,-delta);
                    }
                }
                if(UpdateTouchUp())
                {
                    selectObj = null;
                }
            }
        }

        private void UpdateAllSkinBtns()
        {
            // Rebuilds the skin toggles from scratch for the selected hero: one toggle per
            // configured skin id, labelled 1, 2, 3 and so on, all switched off at first. Then it
            // switches on the toggle for the currently worn skin, or the default toggle when no
            // listed skin matches.
            int[] skin_arr = Data.Players[selectId].skin_ids;
            int skinId = prefabP.HeroSkin[selectId];
            Transform skinsTrans = root.GetGO("Skins").transform;
            GameObject skinSelectBtn = null;
            ItemChildren ic = null;
            ToggleEx skin_toggle = null;
            ToggleEx tempToggle = null;
            GameUtil.ReuseDestroyObj(skinsTrans,true);
            if(skin_arr.Length > 0)
            {
                for(int i = 0;i < skin_arr.Length;i++)
                {
                    skinSelectBtn = GameUtil.CloneReuseObject(skinsTrans,skin_arr[i] + string.Empty,null);
                    ic = skinSelectBtn.GetComponent<ItemChildren>();
                    ic.textList[0].text = (i + 1) + string.Empty;
                    ic.textList[1].text = (i + 1) + string.Empty;

                    skin_toggle = skinSelectBtn.GetComponent<ToggleEx>();
                    skin_toggle.isOn = false;
                    skin_toggle.ValueChangeCallBack = ClickShowSkinBtn;

                    if(skin_arr[i] == skinId)
                    {
                        tempToggle = skin_toggle;
                    }

                    // The lock marker objList[0] is hidden only when the hero's unlocked-skin set
                    // contains this skin.
                    if(prefabP.HeroHasSkins.ContainsKey(selectId) && prefabP.HeroHasSkins[selectId].Contains(skin_arr[i]))
                    {
                        //没解锁的添加锁标志
                        ic.objList[0].SetActive(false);
                    }
                    else
                    {
                        ic.objList[0].SetActive(true);
                    }
                }
                if(tempToggle == null)
                {
                    // When the target toggle is already on, setting it again is skipped and the
                    // handler is called directly instead, so the model and buttons still refresh.
                    if(defaultToggle.isOn == false)
                    {
                        defaultToggle.isOn = true;
                    }
                    else
                    {
                        ClickShowSkinBtn(defaultToggle.gameObject,true);
                    }
                }
                else
                {
                    if(tempToggle.isOn == false)
                    {
                        tempToggle.isOn = true;
                    }
                    else
                    {
                        ClickShowSkinBtn(tempToggle.gameObject,true);
                    }
                }
            }
            else
            {
                if(defaultToggle.isOn == false)
                {
                    defaultToggle.isOn = true;
                }
                else
                {
                    ClickShowSkinBtn(defaultToggle.gameObject,true);
                }
            }
        }

        private void RoleSR_ValueChangeCallBack(Vector2 v)
        {
            // Shifts the in-use marker and the selection frame by however far the list content
            // moved since the last callback. Example: content y going from 100 to 140 moves both
            // up by 40.
            interval = roleListContent.anchoredPosition.y - lastPos;
            hasUse.anchoredPosition = new Vector2(hasUse.anchoredPosition.x,hasUse.anchoredPosition.y + interval);
            selectBgObj.anchoredPosition = new Vector2(selectBgObj.anchoredPosition.x,selectBgObj.anchoredPosition.y + interval);
            lastPos = roleListContent.anchoredPosition.y;
        }

        public override void OnOrientationChange(ScreenOrientation oritentation)
        {
            base.OnOrientationChange(oritentation);
        }
    }
}
