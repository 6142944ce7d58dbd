/*
 * Shows one player's row on the loading screen and updates its percentage from loading messages.
 */
using UnityEngine;
using UnityEngine.UI;
using protobuf;
namespace ELMEREX
{
    public class LoadingItem : MonoBehaviour
    {
        public Text Name;
        public Text Percent;
        public Image Icon;
        public Image Progress;
        public GameObject FirstTag;
        pbRole _role;
        void Start()
        {

        }

        public void Init(pbRole role,int no)
        {
            _role = role;
            Name.text = _role.nickname;
			Percent.text = "0%";
            // Only the row at index 0 shows the first tag.
            FirstTag.SetActive(no == 0);
            Progress.fillAmount = 0;
            config_player cr = Data.Players[role.player_id.Value];
            Icon.overrideSprite = ResourceManager.Instance.LoadSprite("ui/common", cr.photo);
			Icon.SetNativeSize();
        }

        public void UpdateProgress(pbLoading loading)
        {
            if (_role == null)
            {
                return;
            }
            // Messages for other users are ignored, so every row can be given each message.
            if (loading.user_id != _role.user_id)
            {
                return;
            }
            Percent.text = loading.percent + "%";
            // A percent of 75 fills the bar to 0.75; a missing value fills it to 0.
            Progress.fillAmount = loading.percent.GetValueOrDefault() / 100f;
        }
    }
}
