/*
 * Preload state of a PvE battle that builds the battle locally from level config. OnEnter looks up
 * the level's theme and applies it to the owning BattleBase. If the theme names a scene, it starts
 * LoadScene as a coroutine on GameManager, then records the fight start time. LoadScene loads the
 * scene and theme elements, then calls InitData to fabricate the pbRubikCube and store it in the
 * FightModel. Finally it creates players from that cube, builds the Rubik cube, opens the battle
 * view and flags the battle ready.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using fastJSON;
using protobuf;
using ProtoBuf;
using System;

namespace ELMEREX
{
    /// <summary>
    /// 加载节点，预加演出需要的模型和数据 
    /// </summary>
    public class PvePreload : FsmState<BattleBase>
    {
        /// <summary>
        /// Cached in OnInit because LoadScene runs later as a coroutine without the fsm argument
        /// and reaches the owner through this field.
        /// </summary>
        private IFsm<BattleBase> _fsm;

        public PvePreload() : base()
        {
        }

        public override string name
        {
            get
            {
                return "Preload";
            }
        }

        protected internal override void OnInit(IFsm<BattleBase> fsm)
        {
            base.OnInit(fsm);            
            _fsm = fsm;
        }

        protected internal override void OnEnter(IFsm<BattleBase> fsm)
        {
            base.OnEnter(fsm);
            
            int theme_id = Data.CurrLevelInitData.theme_id;           
            config_theme table = null;
            // Without a theme config entry OnEnter stops here: no scene load, no fight start
            // report and no start time.
            if (!Data.Themes.TryGetValue(theme_id, out table))
            {
                return;
            }
            fsm.Owner.SetTheme(table);

            // An empty scene name skips LoadScene, and with it player creation, cube setup and the
            // battleReady flag.
            if (!string.IsNullOrEmpty(table.scene))
            {
                // OnEnter does not wait for the coroutine, so the start report and start time
                // below are set before any scene loading happens.
                GameManager.Instance.StartCoroutine(LoadScene(table));
            }

            ThinkingGameInterface.Instance.StartFight(Data.CurrLevelInitData.id, 0, 0);

            FightModel m = PresenterMgr.Instance.GetPresenter<FightPresent>("fight").GetModel();
            // Stored in whole seconds since app start, truncated: 12.9 s becomes 12.
            m.FightStartTime = (int)Time.realtimeSinceStartup;
        }

        IEnumerator LoadScene(config_theme table)
        {
            yield return new WaitForSeconds(1f);
            GameTransition.Instance.StartOut();
            // Scene assets are cached under the lowercased "scene/" path, while SceneManager loads
            // by the configured name as written.
            ResourceManager.Instance.LoadAndCacheAll("scene/" + table.scene.ToLower());
            UnityEngine.SceneManagement.SceneManager.LoadScene(table.scene);

            // Unity's LoadScene finishes on a later frame, so this short wait lets the new scene
            // come up before theme elements are instantiated into it.
            yield return new WaitForSeconds(0.1f);
            var p = PresenterMgr.Instance.GetPresenter("fight") as FightPresent;
            FightModel model = p.GetModel();
            GameObject go=null;
            // Each element loads from "theme/" plus its lowercased name and is appended in config
            // order, which SceneElements keeps.
            for (int i = 0; i < table.scene_elements.Length; i++)
            {
                go = ResourceManager.Instance.LoadGameObject("theme/" + table.scene_elements[i].ToLower(), (table.scene_elements[i]));
                _fsm.Owner.SceneElements.Add(go);
            }
            // The last loaded element becomes the cube, so the theme must list the cube last in
            // scene_elements; its Animator is switched off right away.
            _fsm.Owner.Cube = _fsm.Owner.SceneElements[_fsm.Owner.SceneElements.Count-1];
            Animator anim = _fsm.Owner.Cube.GetComponent<Animator>();
            anim.enabled = false;

            // InitData must run before the turn manager and players are built, because both read
            // model.RubikCube, which InitData assigns on this same fight model.
            InitData();

            _fsm.Owner.TM = new PveTurn(model.RubikCube);

            // One Player per role: the player plus each AI slot whose character id is positive, so
            // one to three players.
            for (int i = 0; i < model.RubikCube.role_list.Count; i++)
            {
                Player player = new Player(model.RubikCube.role_list[i]);
                _fsm.Owner.AddPlayer(player);
            }

			_fsm.Owner.OnResLoaded();
            PresenterMgr.Instance.CloseView("battleloading");

            // The cube is created at the local player's square, named after the cube object, and
            // then players, items and event items are placed through RubikInstance.
            RubikMgr.Instance.CreateRubik(_fsm.Owner.LocalPlayer.SquareId, _fsm.Owner.Cube.name);
            RubikMgr.Instance.RubikInstance.InitPlayerPosition(_fsm.Owner.LocalPlayer.SquareId, _fsm.Owner.GetAllPlayers());
            RubikMgr.Instance.RubikInstance.InitItem();
            RubikMgr.Instance.RubikInstance.InitEventItem();

            List<Player> list = _fsm.Owner.GetAllPlayers();
            _fsm.Owner.OpenView();

            // Background music comes from GuideInitData, not from the level's theme.
            SoundMgr.Instance.PlayBgMusic(Data.GuideInitData.bg_sound);
            BattleManager.Instance.battleReady = true;
        }

        void InitData()
        {
            // Builds the starting cube from Data.CurrLevelInitData. The player is user 0, and
            // optional AIs are users 1 and 2. user_order_list follows that order, and
            // current_act_user_id is 0, so the player acts first.
            pbRubikCube rc = new pbRubikCube();
            rc.theme_id = Data.CurrLevelInitData.theme_id;
            rc.game_stage = (int)GameStage.StageStart;
            rc.battle_type = 99;

            pbRole p = new pbRole();
            var t_d = Data.CurrLevelInitData;
            p.user_id = 0;
            p.player_id = t_d.self_character;
            p.tower_id = t_d.self_tower;
            p.dice = t_d.self_dice;
            rc.current_act_user_id = p.user_id;
            rc.user_order_list.Add((int)p.user_id);
            // self_item is a list of [key, value] pairs, and a null list gives no goods; for
            // example {{5,2}} adds one pbKv with key 5 and value 2.
            if (t_d.self_item != null)
            {               
                for (int i = 0; i < t_d.self_item.Length; i++)
                {
                    pbKv kv = new pbKv();
                    kv.key = t_d.self_item[i][0];
                    kv.value = t_d.self_item[i][1];
                    p.goods_list.Add(kv);
                }
            }
            // self_attribute is a JSON object. Only stand, hp and name are read, each optional,
            // and a missing key leaves that pbRole field at its default.
            var d_att = JSON.Parse(t_d.self_attribute) as Dictionary<string, object>;
            object v;
            if (d_att.TryGetValue("stand", out v))
            {
                // Parsing through ToString accepts a JSON number or a numeric string alike: 3 and
                // "3" both give face_id 3.
                p.face_id = int.Parse(v.ToString());
            }
            else
            {

            }
            // tower_toward and square_id are fixed per slot: player 1 and 0, ai1 2 and 1, ai2 0
            // and 2.
            p.tower_toward = 1;
            p.square_id = 0;
            if (d_att.TryGetValue("hp", out v))
            {
                p.hp = int.Parse(v.ToString());
            }
            else
            {

            }
            if (d_att.TryGetValue("name", out v))
            {
                p.nickname = v.ToString();
            }
            else
            {

            }
            rc.role_list.Add(p);
            //ai1
            if (t_d.ai1_character>0)
            {
               
                p = new pbRole();
                p.user_id = 1;
                p.player_id = t_d.ai1_character;
                p.tower_id = t_d.ai1_tower;
                p.dice = t_d.ai1_dice;
                rc.user_order_list.Add((int)p.user_id);
                if (t_d.ai1_item!=null)
                {                    
                    for (int i = 0; i < t_d.ai1_item.Length; i++)
                    {
                        pbKv kv = new pbKv();
                        kv.key = t_d.ai1_item[i][0];
                        kv.value = t_d.ai1_item[i][1];
                        p.goods_list.Add(kv);
                    }
                }
                d_att = JSON.Parse(t_d.ai1_attribute) as Dictionary<string, object>;
                if (d_att.TryGetValue("stand", out v))
                {
                    p.face_id = int.Parse(v.ToString());
                }
                else
                {

                }
                p.tower_toward = 2;
                p.square_id = 1;
                if (d_att.TryGetValue("hp", out v))
                {
                    p.hp = int.Parse(v.ToString());
                }
                else
                {

                }
                if (d_att.TryGetValue("name", out v))
                {
                    p.nickname = v.ToString();
                }
                else
                {

                }
                rc.role_list.Add(p);
                
            }
            //ai2
            if (t_d.ai2_character>0)
            {
                p = new pbRole();
                t_d = Data.CurrLevelInitData;
                p.user_id = 2;
                p.player_id = t_d.ai2_character;
                p.tower_id = t_d.ai2_tower;
                p.dice = t_d.ai2_dice;
              
                rc.user_order_list.Add((int)p.user_id);
                if (t_d.ai2_item != null)
                {                  
                    for (int i = 0; i < t_d.ai2_item.Length; i++)
                    {
                        pbKv kv = new pbKv();
                        kv.key = t_d.ai2_item[i][0];
                        kv.value = t_d.ai2_item[i][1];
                        p.goods_list.Add(kv);
                    }
                }
                d_att = JSON.Parse(t_d.ai2_attribute) as Dictionary<string, object>;
                if (d_att.TryGetValue("stand", out v))
                {
                    p.face_id = int.Parse(v.ToString());
                }
                else
                {

                }
                p.tower_toward = 0;
                p.square_id = 2;
                if (d_att.TryGetValue("hp", out v))
                {
                    p.hp = int.Parse(v.ToString());
                }
                else
                {

                }
                if (d_att.TryGetValue("name", out v))
                {
                    p.nickname = v.ToString();
                }
                else
                {

                }
                rc.role_list.Add(p);
                
            }
            // Three squares of eight faces each start empty (prop and event_prop 0) so cube_items
            // can index them by layer and face.
            for (int i = 0; i < 3; i++)
            {
                pbSquare sq = new pbSquare();
                sq.id = i;
                for (int j = 0; j < 8; j++)
                {
                    pbFace face = new pbFace();
                    face.id = j;
                    face.prop = 0;
                    face.event_prop = 0;
                    sq.face_list.Add(face);
                }
                rc.square_list.Add(sq);
            }
            // cube_items is a JSON array of objects with layer (0 to 2) and face (0 to 7) plus an
            // optional prop and/or event. For example, {layer:1, face:4, prop:7} sets the prop of
            // square 1, face 4 to 7 and leaves its event_prop at 0.
            var t = fastJSON.JSON.Parse(t_d.cube_items) as List<object>;
            for (int i = 0; i < t.Count; i++)
            {
                var dic = t[i] as Dictionary<string, object>;
                if (dic.ContainsKey("prop"))
                {
                    rc.square_list[int.Parse(dic["layer"].ToString())]
                      .face_list[int.Parse(dic["face"].ToString())]
                      .prop = int.Parse(dic["prop"].ToString());
                }
                if (dic.ContainsKey("event"))
                {
                    rc.square_list[int.Parse(dic["layer"].ToString())]
                      .face_list[int.Parse(dic["face"].ToString())]
                      .event_prop = int.Parse(dic["event"].ToString());
                }
            }

            var mFightPresenter = PresenterMgr.Instance.GetPresenter("fight") as FightPresent;
            var mModel = mFightPresenter.GetModel();
            mModel.RubikCube = rc;
            // _finalRubkCube gets a protobuf deep copy, so later changes to RubikCube during play
            // do not reach it.
            mModel._finalRubkCube = Serializer.DeepClone(rc);

            BattleManager.Instance.battleReady = true;

            // Every LevelContent entry goes to TriggerMgr in the dictionary's enumeration order,
            // together with the level's init_trigger.
            var list = new List<config_level_content>();
            foreach (var item in Data.LevelContent)
            {
                list.Add(item.Value);
            }
            TriggerMgr.Instance.InitTriggers(list, t_d.init_trigger);

        }        

        protected internal override void OnUpdate(IFsm<BattleBase> fsm, float elapseSeconds)
        {
            base.OnUpdate(fsm, elapseSeconds);
        }

        protected internal override void OnDestroy(IFsm<BattleBase> fsm)
        {
            base.OnDestroy(fsm);
        }
    }
}
