/*
 * Public methods that switch a set of Animator components on or off, activate or deactivate a set
 * of GameObjects, and ask every CameraAdapter under this object to run Recaculate. Each method
 * works on one inspector-filled array and does nothing for that array when it is null. Null
 * entries inside an array are skipped, so a partly filled array does no harm.
 */
using UnityEngine;

namespace ELMEREX
{
    public class AnimEvent : MonoBehaviour
    {
        //关闭这些动画控制器
        public Animator[] Anims;
        //隐藏这些物体
        public GameObject[] GameObjects;

        // Use this for initialization
        void Start()
        {

        }

        //开启动画
        public void EnableAnimation()
        {
            // A null array means the field was never assigned. In that case the loop is skipped
            // and the call does nothing.
            if (Anims != null)
            {
                for (int i = 0; i < Anims.Length; i++)
                {
                    if (Anims[i] != null)
                    {
                        Anims[i].enabled = true;
                    }
                }
            }

        }
        //停用动画
        public void DisableAnimation()
        {
            if (Anims != null)
            {
                for (int i = 0; i < Anims.Length; i++)
                {
                    if (Anims[i] != null)
                    {
                        Anims[i].enabled = false;
                    }
                }
            }
        }
        //显示物体
        public void ShowGameObjects()
        {
            if (GameObjects != null)
            {
                for (int i = 0; i < GameObjects.Length; i++)
                {
                    if (GameObjects[i] != null)
                    {
                        GameObjects[i].SetActive(true);
                    }
                }
            }
        }
        //隐藏物体
        public void HideGameObjects()
        {
            if (GameObjects != null)
            {
                for (int i = 0; i < GameObjects.Length; i++)
                {
                    if (GameObjects[i] != null)
                    {
                        GameObjects[i].SetActive(false);
                    }
                }
            }
        }

        //适应相机
        public void Adapt()
        {
            // GetComponentsInChildren also returns components on this object itself. With the
            // default arguments it returns only components on active GameObjects, so adapters on
            // inactive children are not recalculated.
            CameraAdapter[] adapters = GetComponentsInChildren<CameraAdapter>();

            for (int i = 0; i < adapters.Length; i++)
            {
                adapters[i].Recaculate();
            }

        }

    }
}
