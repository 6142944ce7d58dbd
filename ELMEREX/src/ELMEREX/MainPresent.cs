/*
 * Drives the main lobby scene: it loads or reuses the main scene, opens the "main" view once
 * MainScene exists, and keeps the portrait or landscape camera pair in step with the screen
 * orientation. Cameras and their Animators are taken from MainScene on first use and re-pointed by
 * OnOrientationChange, which also drops the cached background camera lookups so they are found
 * again under the new camera. The UpdateShow methods rebuild the hero, tower, dice and item models
 * shown under fixed MainScene anchors, keeping an existing child when its name matches the wanted
 * id. Callbacks queued with SetMainInitFinishCallBack run once when MainInitFinishCallBack is
 * called.
 */
namespace ELMEREX
{
    using System;
    using UnityEngine;

    public class MainPresent : Presenter
    {
        /// <summary>
        /// Multicast delegate built up by SetMainInitFinishCallBack, then invoked and cleared by
        /// MainInitFinishCallBack.
        /// </summary>
        private Action InitFinishCallBack;
        /// <summary>
        /// Bundle loaded for the main scene in InitMainScene; it is null on the login path, where
        /// nothing is loaded.
        /// </summary>
        private AssetBundleLoader abl;
        public int lastLv;
        public int lastMissionValue = -1;
        /// <summary>
        /// When above zero, MainInitFinishCallBack closes the main view and opens the practice view
        /// instead; it is not reset in this class.
        /// </summary>
        public int pveLevel;
        public bool practice;
        /// <summary>
        /// MainInitFinishCallBack uses this flag once: it clicks the small chest and clears the
        /// flag. The flag is ignored while pveLevel is above zero.
        /// </summary>
        public bool autoClickChest;
        public bool _newChatMessage;
        private bool _loading = false;
        private bool _entering = false;
        /// <summary>
        /// These are cached for the current orientation and overwritten by OnOrientationChange.
        /// </summary>
        private UnityEngine.Camera mainCamera;
        private Animator mainCameraAni;
        private PrefabPresent prefabPresent;
        public bool AutoOpenRoom;
        public int Fid;
        public int Subid;
        public bool AutoSeason;
        public bool AutoMatch;
        public string AutoOpenView;
        //自动化专用！！！
        private GaussianBlurCameraTexture camera_bg_blur;
        private UnityEngine.Camera camera_bg;


        public MainScene mainScene
        {
            get
            {
                return MainScene.Instance;
            }
        }

        /// <summary>
        /// Looked up from PresenterMgr on first use and cached.
        /// </summary>
        private PrefabPresent PrefabPresent
        {
            get
            {
                if (prefabPresent == null)
                {
                    prefabPresent = PresenterMgr.Instance.GetPresenter("prefab") as PrefabPresent;
                }
                return prefabPresent;
            }
        }

        /// <summary>
        /// Finds the "Camera_bg" child of the current main camera on first use. The cache is
        /// cleared on orientation change, so the child of the new camera is used. Returns null
        /// while no main camera is available.
        /// </summary>
        public GaussianBlurCameraTexture Camera_Bg_Blur
        {
            get
            {
                if (camera_bg_blur == null && Main_Camera != null)
                {
                    camera_bg_blur = Main_Camera.transform.Find("Camera_bg").GetComponent<GaussianBlurCameraTexture>();
                }
                return camera_bg_blur;
            }
        }

        /// <summary>
        /// Same lookup and cache rule as Camera_Bg_Blur, returning the Camera component instead.
        /// </summary>
        public UnityEngine.Camera Camera_Bg
        {
            get
            {
                if (camera_bg == null && Main_Camera != null)
                {
                    camera_bg = Main_Camera.transform.Find("Camera_bg").GetComponent<UnityEngine.Camera>();
                }
                return camera_bg;
            }
        }

        /// <summary>
        /// Portrait and LandscapeRight pick the matching camera from MainScene; any other
        /// orientation falls back to the portrait camera.
        /// </summary>
        public UnityEngine.Camera Main_Camera
        {
            get
            {
                if (mainCamera == null && mainCameraAni == null)
                {
                    if (PresenterMgr.Instance.Orientation == UnityEngine.ScreenOrientation.Portrait)
                    {
                        mainCamera = mainScene.porCameraM;
                    }
                    else if (PresenterMgr.Instance.Orientation == UnityEngine.ScreenOrientation.LandscapeRight)
                    {
                        mainCamera = mainScene.lanCameraM;
                    }
                    else
                    {
                        mainCamera = mainScene.porCameraM;
                    }
                }
                return this.mainCamera;
            }
            set
            {
                this.mainCamera = value;
            }
        }
        /// <summary>
        /// Same orientation rule as Main_Camera, applied to the camera Animator.
        /// </summary>
        public Animator Main_Camera_Ani
        {
            get
            {
                if (mainCameraAni == null)
                {
                    if (PresenterMgr.Instance.Orientation == UnityEngine.ScreenOrientation.Portrait)
                    {
                        mainCameraAni = mainScene.porCameraAni;
                    }
                    else if (PresenterMgr.Instance.Orientation == UnityEngine.ScreenOrientation.LandscapeRight)
                    {
                        mainCameraAni = mainScene.lanCameraAni;
                    }
                    else
                    {
                        mainCameraAni = mainScene.porCameraAni;
                    }
                }
                return mainCameraAni;
            }
        }

        public UnityEngine.Camera Cube_Camera
        {
            get
            {
                return this.mainScene.CubeCamera;
            }
        }

        public override bool Open()
        {
            return true;
        }

        public bool Loading
        {
            get
            {
                return _loading;
            }
            set
            {
                _loading = value;
            }
        }

        public bool Entering
        {
            get
            {
                return _entering;
            }
            set
            {
                _entering = value;
            }
        }

        /// <summary>
        /// Only LandscapeRight and Portrait switch cameras: the matching camera is enabled, the
        /// other is disabled, and both caches are re-pointed. Other orientations leave the cameras
        /// as they are.
        /// </summary>
        public override void OnOrientationChange(UnityEngine.ScreenOrientation orientation)
        {
            base.OnOrientationChange(orientation);
            if (mainScene != null)
            {
                if (orientation == UnityEngine.ScreenOrientation.LandscapeRight)
                {
                    mainScene.porCameraM.enabled = false;
                    mainScene.lanCameraM.enabled = true;
                    mainCamera = mainScene.lanCameraM;
                    mainCameraAni = mainScene.lanCameraAni;
                }
                else if (orientation == UnityEngine.ScreenOrientation.Portrait)
                {
                    mainScene.porCameraM.enabled = true;
                    mainScene.lanCameraM.enabled = false;
                    mainCamera = mainScene.porCameraM;
                    mainCameraAni = mainScene.porCameraAni;
                }
                // Cleared for every orientation, so Camera_Bg and Camera_Bg_Blur find "Camera_bg"
                // again under whichever camera is current.
                camera_bg = null;
                camera_bg_blur = null;
            }
        }

        public void CheckLvUp()
        {
            // The level-up check is passed on only while the main view exists and is not hidden.
            MainView bv = this.GetView("main") as MainView;
            if (bv != null && bv.IsHide == false)
            {
                bv.CheckLvUp();
            }
        }

        /// <summary>
        /// Uses += so several callers can queue actions; all of them run together at the next
        /// MainInitFinishCallBack.
        /// </summary>
        public void SetMainInitFinishCallBack(Action act)
        {
            InitFinishCallBack += act;
        }

        public void MainInitFinishCallBack()
        {
            // Each queued action runs once; clearing the delegate afterwards means later calls do
            // not repeat them.
            if (InitFinishCallBack != null)
            {
                InitFinishCallBack();
                InitFinishCallBack = null;
            }

            // pveLevel takes priority over autoClickChest; when both are set, the chest flag stays
            // set for a later call.
            if (pveLevel > 0)
            {
                GetView("main").Close();
                PresenterMgr.Instance.GetPresenter<PracticePresent>("practice").OpenView("practice");
            }
            else if (autoClickChest)
            {
                MainView bv = this.GetView("main") as MainView;
                bv.ClickSmallChestBtn();
                autoClickChest = false;
            }
        }

        /// <summary>
        /// Writes the parameter to both orientation animators, so a later orientation switch finds
        /// the same state.
        /// </summary>
        public void SetCameraAnimatorParam(string name, float value)
        {
            this.mainScene.lanCameraAni.SetFloat(name, value);
            this.mainScene.porCameraAni.SetFloat(name, value);
        }

        /// <summary>
        /// The default layer and normalized time match Unity's own Animator.Play defaults. Both
        /// animators are started so they stay in step.
        /// </summary>
        public void CameraPlayAnimator(string name, int layer = -1, float startValue = float.NegativeInfinity)
        {
            this.mainScene.porCameraAni.Play(name, layer, startValue);
            this.mainScene.lanCameraAni.Play(name, layer, startValue);
        }

        /// <summary>
        /// Only the portrait animator's base layer is checked; this relies on CameraPlayAnimator
        /// driving both animators together.
        /// </summary>
        public bool IsCameraPlayingAnimationName(string name)
        {
            return this.mainScene.porCameraAni.GetCurrentAnimatorStateInfo(0).IsName(name);
        }

        /// <summary>
        /// Outside login, the scene_main02 bundle is loaded and cached and the scene is loaded. On
        /// the login path nothing is loaded and Loading is set, which later stops OpenViewMain from
        /// hiding the door animation.
        /// </summary>
        public void InitMainScene(bool _login = false)
        {
            UnityEngine.Debug.Log("进入主界面....");
            if (!_login)
            {
                abl = ResourceManager.Instance.LoadAndCacheAll("scene/scene_main02", false, true);
                UnityEngine.SceneManagement.SceneManager.LoadScene("scene_main02");
            }
            else
            {
                abl = null;
                Loading = true;
            }
            // Applies the current orientation so the right camera pair is active before the view
            // opens.
            OnOrientationChange(PresenterMgr.Instance.Orientation);
            // If MainScene is not yet available, opening the view waits for MainScene.OnInit;
            // otherwise it happens at once.
            if (mainScene == null)
            {
                MainScene.OnInit += OpenViewMain;
            }
            else
            {
                OpenView("main");
                if (abl != null)
                {
                    // MarkDontRelease(false) is called on the bundle only after the main view has
                    // been opened.
                    abl.MarkDontRelease(false);
                }
                ShowHideSceneViewObject(false);
            }
        }

        /// <summary>
        /// Handler for MainScene.OnInit; it unsubscribes itself, so it runs once per InitMainScene.
        /// </summary>
        private void OpenViewMain()
        {
            if (abl != null)
            {
                abl.MarkDontRelease(false);
            }
            OpenView("main");
            MainScene.OnInit -= OpenViewMain;
            // Skipped on the login path, where InitMainScene set Loading to true.
            if (Loading == false)
            {
                this.mainScene.doorAni.gameObject.SetActive(false);
                this.mainScene.ShowSceneDynamic();
            }
            // Hides the cube and model cameras; they stay off until ShowHideSceneViewObject(true)
            // or ShowHideSceneAllObject(true) is called.
            ShowHideSceneViewObject(false);
        }

        /// <summary>
        /// An id of 0 means the current hero's skin. It is read from the prefab presenter's
        /// HeroSkin map, keyed by the fight setting's hero (0 when unset).
        /// </summary>
        public void UpdateShowRole(int id = 0)
        {
            if (id == 0)
            {
                id = this.PrefabPresent.HeroSkin[this.PrefabPresent.GetModel().GetFightSetting().hero.GetValueOrDefault()];
            }
            // Models are named after their id, so an existing child with the same name is kept and
            // only its rotation is reset. For id 1003, a child named "1003" is reused; any other
            // child is destroyed and rebuilt.
            if (mainScene.main_role.childCount > 0)
            {
                Transform child = mainScene.main_role.GetChild(0);
                if (child.name != (id + string.Empty))
                {
                    ResourceManager.Instance.DestroyGameObject(child.gameObject);
                    child = null;
                }
                else
                {
                    child.localRotation = UnityEngine.Quaternion.identity;
                    return;
                }
            }

            // The skin config supplies the model path and the main_materials list used below.
            config_player_skin cps = Data.Player_skins[id];
            UnityEngine.GameObject obj = ResourceManager.Instance.LoadGameObject(cps.model);
            SkinnedMeshRenderer mr = obj.GetComponentInChildren<SkinnedMeshRenderer>();

            if (cps.main_materials.Length > 0)
            {
                mr.material = ResourceManager.Instance.LoadMaterial("materials_main/" + cps.main_materials[0], obj);
            }
            // main_materials[0] goes to the first material slot and main_materials[2] to the
            // second; main_materials[1] is not used here. The second slot is set only when the
            // list has at least three entries and the renderer has at least two slots.
            if (cps.main_materials.Length > 2)
            {
                if (mr.materials.Length > 1)
                {
                    // Renderer.materials returns a copy of the array, so the copy is changed and
                    // then assigned back to the renderer.
                    UnityEngine.Material[] mats = mr.materials;
                    mats[1] = ResourceManager.Instance.LoadMaterial("materials_main/" + cps.main_materials[2], obj);
                    mr.materials = mats;
                }
            }
            // The reuse check above compares against the name set here.
            obj.name = id + string.Empty;
            obj.transform.SetParent(mainScene.main_role);
            obj.transform.localScale = UnityEngine.Vector3.one;
            obj.transform.localPosition = UnityEngine.Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            // Puts the model on layer 13, the same layer UpdateShowTower, UpdateShowDice and
            // UpdateShowPrefab use.
            GameUtil.changeGOLayer(obj, 13);
        }

        /// <summary>
        /// An id of 0 means the tower from the current fight setting (0 when unset). Reuse works by
        /// name as in UpdateShowRole, except that a reused tower also restarts its "idle_main"
        /// animation from the start.
        /// </summary>
        public void UpdateShowTower(int id = 0)
        {
            if (id == 0)
            {
                id = this.PrefabPresent.GetModel().GetFightSetting().tower.GetValueOrDefault();
            }
            if (mainScene.main_tower.childCount > 0)
            {
                Transform child = mainScene.main_tower.GetChild(0);
                if (child.name != (id + string.Empty))
                {
                    ResourceManager.Instance.DestroyGameObject(child.gameObject);
                    child = null;
                }
                else
                {
                    // The hero and tower screens come back here while the scene is still hidden.
                    child.GetComponentInChildren<Animator>(true).Play("idle_main", 0, 0);
                    child.localRotation = UnityEngine.Quaternion.identity;
                    return;
                }
            }
            UnityEngine.GameObject obj = ResourceManager.Instance.LoadGameObject(Data.Towers[id].tower);
            // Any exception while applying the material is swallowed, so the tower is still placed
            // and shown with its prefab's own material.
            try
            {
                if (Data.Towers[id].main_materials.Length > 0)
                {
                    obj.GetComponentInChildren<SkinnedMeshRenderer>().material = ResourceManager.Instance.LoadMaterial("materials_main/" + Data.Towers[id].main_materials[0], obj);
                }
            }
            catch(Exception)
            {
            }
            obj.name = id + string.Empty;
            obj.transform.SetParent(mainScene.main_tower);
            obj.transform.localScale = UnityEngine.Vector3.one;
            obj.transform.localPosition = UnityEngine.Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            // Every non-null object listed in ChildrenObj is switched off for the lobby display.
            ChildrenObj childObj = obj.GetComponent<ChildrenObj>();
            if (childObj != null && childObj.objs.Length > 0)
            {
                for (int i = 0; i < childObj.objs.Length; i++)
                {
                    if (childObj.objs[i] != null)
                    {
                        childObj.objs[i].SetActive(false);
                    }
                }
            }
            // idle_main is played at once. If the Animator is not yet initialized, the
            // MainTowerInitAni timer is given TowerAniInitCallBack with this Animator, so
            // idle_main is played again from that callback.
            UnityEngine.Animator tAni = obj.GetComponentInChildren<Animator>();
            if (tAni != null)
            {
                
                tAni.Play("idle_main");
                if (tAni.isInitialized)
                {
                    tAni.Play("idle_main");
                }
                else
                {
                    TimerItem ti = TimeManager.Instance.GetTimer("MainTowerInitAni");
                    ti.RegistCallBack(1f, 1, TowerAniInitCallBack, tAni, true);
                }
            }
            GameUtil.changeGOLayer(obj, 13);
        }

        /// <summary>
        /// Timer callback; its argument is the tower Animator passed in UpdateShowTower.
        /// </summary>
        private void TowerAniInitCallBack(object o)
        {
            (o as UnityEngine.Animator).Play("idle_main");
        }

        /// <summary>
        /// An id of 0 means the dice from the current fight setting (0 when unset); reuse by name
        /// works as in UpdateShowRole.
        /// </summary>
        public void UpdateShowDice(int id = 0)
        {
            if (id == 0)
            {
                id = this.PrefabPresent.GetModel().GetFightSetting().dice.GetValueOrDefault();
            }

            if (mainScene.main_dice.childCount > 0)
            {
                Transform child = mainScene.main_dice.GetChild(0);
                if (child.name != (id + string.Empty))
                {
                    ResourceManager.Instance.DestroyGameObject(child.gameObject);
                    child = null;
                }
                else
                {
                    child.transform.localRotation = UnityEngine.Quaternion.identity;
                    return;
                }
            }

            UnityEngine.GameObject obj = ResourceManager.Instance.LoadGameObject(Data.Fight_dices[id].model);
            // As in UpdateShowTower, a failure while setting the material is swallowed and the
            // model is still placed.
            try
            {
                if (Data.Fight_dices[id].main_materials.Length > 0)
                {
                    obj.GetComponentInChildren<SkinnedMeshRenderer>().material = ResourceManager.Instance.LoadMaterial("materials_main/" + Data.Fight_dices[id].main_materials[0], obj);
                }
            }
            catch (Exception)
            {
            }
            obj.name = id + string.Empty;
            obj.transform.SetParent(mainScene.main_dice);
            obj.transform.localScale = UnityEngine.Vector3.one;
            obj.transform.localPosition = UnityEngine.Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            // The Animator is found even on an inactive child, and is switched on.
            obj.GetComponentInChildren<Animator>(true).enabled = true;
            GameUtil.changeGOLayer(obj, 13);
        }

        /// <summary>
        /// Item slots under main_prefab are named "0", "1" and so on, each with a "model" child.
        /// Slot i shows the i-th entry of goods_list, and a slot without that child path is
        /// skipped.
        /// </summary>
        public void UpdateShowPrefab()
        {
            //添加道具
            protobuf.pbFightSetting fs = this.PrefabPresent.GetModel().GetFightSetting();
            Transform t = null;
            int i = 0;
            MeshRenderer mr = null;
            UnityEngine.GameObject obj = null;
            UnityEngine.Material mat = null;
            for (i = 0; i < fs.goods_list.Count; i++)
            {
                t = mainScene.main_prefab.Find(i + "/model");
                if(t == null)
                {
                    continue;
                }

                if (t.childCount > 0)
                {
                    Transform child = t.GetChild(0);
                    if (child.name != (fs.goods_list[i] + string.Empty))
                    {
                        ResourceManager.Instance.DestroyGameObject(child.gameObject);
                        child = null;
                    }
                    else
                    {
                        return;
                    }
                }
                int pid = fs.goods_list[i].goods_id.GetValueOrDefault();
                string resName = Data.Props[pid].res;
                obj = ResourceManager.Instance.LoadGameObject("item/" + resName, resName);
                mr = obj.GetComponentInChildren<MeshRenderer>();
                mat = ResourceManager.Instance.LoadMaterial("materials_main/item_main_mat", obj);
                // The item's materials are replaced by a single item_main_mat material.
                mr.materials = new UnityEngine.Material[] { mat };
                obj.name = pid + string.Empty;
                obj.transform.SetParent(t);
                obj.transform.localScale = UnityEngine.Vector3.one;
                obj.transform.localPosition = UnityEngine.Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                obj.layer = 13;
            }
            // i now equals goods_list.Count, and each following slot is emptied until a slot
            // number is not found. With 2 goods and slots 0 to 3, slots 2 and 3 lose their models;
            // a gap in the numbering stops the clearing.
            while ((t = mainScene.main_prefab.Find((i++) + string.Empty)) != null)
            {
                if (t.Find("model").childCount > 0)
                {
                    ResourceManager.Instance.DestroyGameObject(t.Find("model").GetChild(0).gameObject);
                }
            }
        }

        /// <summary>
        /// Toggles the scene root objects but leaves the cube and model cameras as they are;
        /// ShowHideSceneAllObject toggles both sets.
        /// </summary>
        public void ShowHideSceneObject(bool _show)
        {
            this.mainScene.Scene_Main.SetActive(_show);
            this.mainScene.gameObject.SetActive(_show);
        }

        public void ShowHideSceneViewObject(bool _show)
        {
            this.mainScene.CubeCamera.gameObject.SetActive(_show);
            this.mainScene.ModelCamera.gameObject.SetActive(_show);
        }

        public void ShowHideSceneAllObject(bool _show)
        {
            this.mainScene.Scene_Main.SetActive(_show);

            this.mainScene.gameObject.SetActive(_show);
            this.mainScene.CubeCamera.gameObject.SetActive(_show);
            this.mainScene.ModelCamera.gameObject.SetActive(_show);
        }

        /// <summary>
        /// Sends the request through the model, which must be a MainModel.
        /// </summary>
        public void CheckFightPlayerCount()
        {
            (model as MainModel).C2S_FightPlayCount();
        }
    }
}
