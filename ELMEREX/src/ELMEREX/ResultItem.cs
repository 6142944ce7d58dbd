/*
 * Fills one player's row on the battle result screen. InitData shows a finished player's rank
 * crown and gains, and InitFightingData shows a player who is still fighting, with the crown and
 * gains hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using protobuf;

namespace ELMEREX
{
    public class ResultItem : MonoBehaviour
    {
        public Text NickName;

        public Text Gold;

        public Text Exp;

        public Image Crown;

        public GameObject Fighting;

        public GameObject JiangBei;

        void Start()
        {
        }

        public void InitData(pbFightResult fr)
        {
            NickName.text = fr.nickname;
            Crown.gameObject.SetActive(true);
            Fighting.SetActive(false);

            // The crown sprite name ends in the player's rank, and SetNativeSize then fits the
            // image to that sprite.
            Crown.overrideSprite = ResourceManager.Instance
                .LoadSprite("ui/finish", "alt1_finish_Crown2_" + fr.rank);
            Crown.SetNativeSize(); 
            // The entry with key 2 fills the Gold text and the entry with key 3 fills the Exp
            // text, each with a leading "+". Any other key is ignored.
            foreach (pbKv kv in fr.goods_list)
            {
                if (kv.key.Value == 2)
                {
                    Gold.text = "+" + kv.value.Value;
                }
                else if (kv.key.Value == 3)
                {
                    Exp.text = "+" + kv.value.Value;
                }
            }

            Gold.gameObject.SetActive(true);
            Exp.gameObject.SetActive(true);
            JiangBei.SetActive(false);
        }

        public void InitFightingData(string name)
        {
            NickName.text = name; 
            Crown.gameObject.SetActive(false);
            Fighting.SetActive(true);

            Gold.gameObject.SetActive(false);
            Exp.gameObject.SetActive(false);
            JiangBei.SetActive(false);
        }
    }
}
