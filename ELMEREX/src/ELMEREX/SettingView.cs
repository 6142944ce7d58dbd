/*
 * Drives the in-game settings panel. Toggles for music, sound effects, vibration and three input
 * schemes are filled from Data.Setting each time the view opens, and each change writes back to
 * the settings or to the sound and input managers. A surrender button ends the current battle in a
 * way that depends on BattleManager.battleType. A set of help buttons opens a tip panel showing
 * one of three entries. InitOnce wires every listener once from Init, and the open handler then
 * resyncs the controls.
 */
using UnityEngine;
using UnityEngine.UI;
using ELMEREX;


namespace ELMEREX
{
    public class SettingView : BaseView
    {
        /// <summary>
        /// Range that OnRotThresholdChange maps a 0..1 value onto.
        /// </summary>
        int _min = 10;
        int _max = 70;
        private Toggle music_tog;
        private Toggle sound_tog;
        private Toggle _vibrate;
        private Presenter _present;
        private SettingRoot _root;
        /// <summary>
        /// Base initialisation runs first so the view exists before InitOnce subscribes to its
        /// events; the base result is passed through.
        /// </summary>
        public override bool Init(string name, Presenter pre, UIViewRoot root)
        {
            bool success = base.Init(name, pre, root);
            _present = pre;
            _root = root as SettingRoot;
            InitOnce();
            return success;
        }

        /// <summary>
        /// Test and Observer battles return early. Pve has no return, so after its Close it falls
        /// through to the surrender command, settings save and Close that every other battle type
        /// runs.
        /// </summary>
        private void OnSurender(GameObject g)
        {
            if (BattleManager.battleType == BattleType.Test)
            {
                if (BattleManager.Instance.CurrentBattle != null)
                    BattleManager.Instance.CurrentBattle.ChangeState("Finish");
                return;
            }
            else if (BattleManager.battleType == BattleType.Observer)
            {
                var pre = PresenterMgr.Instance.GetPresenter<FightPresent>("fight"); 
                var fightModel = pre.GetModel<FightModel>();
                //统计通关时间
                int timeCost = (int)Time.realtimeSinceStartup - fightModel.FightStartTime;
                ThinkingGameInterface.Instance.FightResult(Data.CurrLevelInitData.id, 0, 0, timeCost, 2);
                fightModel.C2S_ExitFight();
                if (BattleManager.Instance.CurrentBattle != null)
                    BattleManager.Instance.CurrentBattle.ChangeState("Finish");
                return;
            }
            else if(BattleManager.battleType == BattleType.Pve)
            {
                if (BattleManager.Instance.CurrentBattle != null)
                {
                    var pre = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
                    var fightModel = pre.GetModel<FightModel>();
                    // Replaces any earlier results with a single entry (result_type 1, rank 2)
                    // before the battle enters Finish.
                    fightModel.ResultList = new global::protobuf.pbFightResultList();
                    global::protobuf.pbFightResult result = new global::protobuf.pbFightResult();
                    result.result_type = 1;
                    result.rank = 2;
                    fightModel.ResultList.list.Add(result);
                    BattleManager.Instance.CurrentBattle.ChangeState("Finish");
                }
                Close();
            }

            FightCmdMgr.Instance.ExecuteCommand(FightCmdDefine.Surrender);
            Data.SaveGameSetting();
            Close();
        }
        private void OnClose(GameObject g)
        {
            Data.SaveGameSetting();
            Close();
        }

        /// <summary>
        /// The objs array is positional: 0 music, 1 sound, 2 vibrate, 3 a panel hidden together
        /// with the surrender button, and 4 onward the help buttons. objList[0] of the first item
        /// child closes the tip panel.
        /// </summary>
        void InitOnce()
        {
            this.ViewOpenEvent += OnViewOpen;
            this.ViewCloseEvent += OnViewClose;
            EventTriggerListener.Get(_root.SurrenderBt).onClick += OnSurender;
            EventTriggerListener.Get(_root.CloseBt).onClick += OnClose;

            music_tog = _root.objs[0].GetComponent<Toggle>();
            music_tog.onValueChanged.AddListener(MusicToggleChange);
            sound_tog = _root.objs[1].GetComponent<Toggle>();
            sound_tog.onValueChanged.AddListener(SoundToggleChange);
            _vibrate = _root.objs[2].GetComponent<Toggle>();
            _vibrate.onValueChanged.AddListener(VibrateToggleChange);

            // All three scheme toggles share one handler, which rereads every toggle instead of
            // using the single bool it receives.
            foreach (var tg in _root.Toggles)
                tg.onValueChanged.AddListener(OnSolutionToggleChange);

            RigisterButtonObjectEvent(_root.allItemChildren[0].objList[0], ClostTip);
            for (int i = 4; i < _root.objs.Length; i++)
            {
                RigisterButtonObjectEvent(_root.objs[i], OpenRotationTip);
            }
        }

        void OnViewOpen(BaseView v)
        {
            Init();
        }

        void OnViewClose(BaseView v)
        {

        }

        /// <summary>
        /// Copies all three scheme toggles into the settings and saves them, then has the input
        /// manager rebuild its module so the scheme applies at once.
        /// </summary>
        private void OnSolutionToggleChange(bool b)
        {
            Data.Setting.DefaultRSolution = _root.Toggles[0].isOn;
            Data.Setting.RSolution1 = _root.Toggles[1].isOn;
            Data.Setting.RSolution2 = _root.Toggles[2].isOn;
            Data.SaveGameSetting();
            InputMgr.Instance.UpdateInputModule();
        }

        private void OnQuickRotChange(bool b)
        {
            Data.Setting.QuickRot = b;
        }
        void Init()
        {
            _root.Toggles[0].isOn = Data.Setting.DefaultRSolution;
            _root.Toggles[1].isOn = Data.Setting.RSolution1;
            _root.Toggles[2].isOn = Data.Setting.RSolution2;
            music_tog.isOn = Data.Setting._bgmEnabled;
            sound_tog.isOn = Data.Setting._soundFxEnabled;
            // Setting isOn to the value it already holds raises no onValueChanged, so the handlers
            // are called directly to sync the icons and sound manager in every case.
            MusicToggleChange(music_tog.isOn);
            SoundToggleChange(sound_tog.isOn);
            VibrateToggleChange(Data.Setting.EnableVibrate);

            // The surrender button and objs[3] are hidden while the main view is open or in
            // Observer and Dungeon battles, and shown otherwise.
            if (PresenterMgr.Instance.IsViewOpened("main"))
            {
                _root.objs[3].SetActive(false);
                _root.SurrenderBt.gameObject.SetActive(false);
            }
            else if(BattleManager.battleType == BattleType.Observer || BattleManager.battleType == BattleType.Dungeon)
            {
                _root.objs[3].SetActive(false);
                _root.SurrenderBt.gameObject.SetActive(false);
            }
            else
            {
                _root.objs[3].SetActive(true);
                _root.SurrenderBt.gameObject.SetActive(true);
            }

            _root.allItemChildren[0].gameObject.SetActive(false);
        }

        void ClostTip(GameObject g)
        {
            _root.allItemChildren[0].gameObject.SetActive(false);
        }

        /// <summary>
        /// Opens the tip panel with every entry after objList[0] hidden, then shows the one
        /// matching the clicked object's name: a name of "2" shows objList[2]. Any other name
        /// leaves the panel open with no entry visible.
        /// </summary>
        void OpenRotationTip(GameObject g)
        {

            _root.allItemChildren[0].gameObject.SetActive(true);
            for (int i = 1; i < _root.allItemChildren[0].objList.Length; i++)
            {
                _root.allItemChildren[0].objList[i].SetActive(false);
            }

            switch (g.name)
            {
                case "1":
                    _root.allItemChildren[0].objList[1].SetActive(true);
                    break;
                case "2":
                    _root.allItemChildren[0].objList[2].SetActive(true);
                    break;
                case "3":
                    _root.allItemChildren[0].objList[3].SetActive(true);
                    break;
            }
        }

        private void OnJugeTypeChange(int ind)
        {
            Data.Setting.RotThresholdJugeType = ind;
        }

        private void OnRotThresholdChange(float r)
        {
            // Linear map truncated to int: r = 0.5 gives 10 + 60 * 0.5 = 40, and r from 0 to 1
            // spans 10 to 70.
            int val = (int)(_min + (_max - _min) * r);
            Data.Setting.RotThreshold = val;
        }


        /// <summary>
        /// Each toggle has children named off and on, and exactly one of them is active to show the
        /// state.
        /// </summary>
        void MusicToggleChange(bool _on)
        {
            SoundMgr.Instance.EnableBGM = _on;
            music_tog.transform.Find("off").gameObject.SetActive(!_on);
            music_tog.transform.Find("on").gameObject.SetActive(_on);
        }
        void SoundToggleChange(bool _on)
        {
            Data.Setting._soundFxEnabled = _on;
            SoundMgr.Instance.EnableSFX = _on;
            sound_tog.transform.Find("off").gameObject.SetActive(!_on);
            sound_tog.transform.Find("on").gameObject.SetActive(_on);
        }
        void VibrateToggleChange(bool _on)
        {
            Data.Setting.EnableVibrate = _on;
            _vibrate.transform.Find("off").gameObject.SetActive(!_on);
            _vibrate.transform.Find("on").gameObject.SetActive(_on);
        }
    }
}
