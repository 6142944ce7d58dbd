/*
 * Shows the room setting for AI play. On open, the "AiOpen" toggle is filled from
 * Data.Setting._openAi. Close writes the toggle's state back and saves the game settings, so both
 * the close button and any other call to Close keep the player's choice.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace ELMEREX
{
    public class RoomSettingView: BaseView
    {
        private MatchPresent _present;

        public RoomSettingView()
        {
        }

        public override bool Init(string name,Presenter pre,UIViewRoot root)
        {
            bool result = base.Init(name,pre,root);

            _present = pre as MatchPresent;

            InitOnce();

            return result;
        }

        private void InitOnce()
        {
            ViewOpenEvent += OnViewOpen;
            ViewCloseEvent += OnViewClose;
            RigisterButtonObjectEvent(root.GetGO("Close001"),ClickBack);
        }

        private void OnViewOpen(BaseView v)
        {
            Init();
        }

        private void OnViewClose(BaseView v)
        {
        }

        private void Init()
        {
            root.GetGO("AiOpen").GetComponent<Toggle>().isOn = Data.Setting._openAi;
        }

        public override void Close()
        {
            base.Close();
            // The toggle is read after base.Close() and saved every time the view closes, whether
            // or not the value changed.
            Data.Setting._openAi = root.GetGO("AiOpen").GetComponent<Toggle>().isOn;
            Data.SaveGameSetting();
        }

        private void ClickBack(GameObject go)
        {
            Close();
        }
    }
}
