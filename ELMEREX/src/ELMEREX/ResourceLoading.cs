/*
 * Shows a loading screen while the scene named by Scene2Load loads asynchronously. The static Load
 * creates the screen from a Resources prefab under the UI root. The coroutine holds scene
 * activation back and moves the displayed percentage up one point per frame toward the real
 * progress. Once loading is done it fills to 100, hides the screen, lets the scene activate and
 * destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ELMEREX
{
    public class ResourceLoading : MonoBehaviour
    {

        public static string Scene2Load = "scene_main02";

        public TextMeshProUGUI Value;

        public Image Progress;

        void Start()
        {
            ResourceManager.Instance.LoadAndCacheAll("scene/scene_main02",false,false);

            StartCoroutine(StartLoading());
        }

        /// <summary>
        /// Creating the prefab is enough to start everything, because the instance's Start launches
        /// the loading coroutine.
        /// </summary>
        public static void Load()
        {
            //对Loading 进行实例化操作
            GameObject _loadScreen = (GameObject)Instantiate(Resources.Load("Loading"));
            //设置父类 这样界面可以显示出来
            _loadScreen.transform.SetParent(UIManager.Instance.UIRoot, false);
            //进行相关设置
            _loadScreen.transform.localScale = Vector3.one;
            _loadScreen.transform.localPosition = Vector3.zero;
        }
	
        IEnumerator StartLoading()
        {
            int displayProgress = 0;
            int toProgress = 0;
            //通过异步的方式进行场景的加载
            AsyncOperation op = SceneManager.LoadSceneAsync(Scene2Load);
            //设置场景结束后程序不要自动跳转到下一个界面
            op.allowSceneActivation = false;

            // While activation is held back, Unity stops reported progress at 0.9, so this loop
            // ends there rather than at 1.
            while (op.progress < 0.9f)
            {
                toProgress = (int)(op.progress * 100);
                // The display moves one percent per frame. If progress jumps to 0.45, the text
                // counts 1%, 2%, … up to 45% over 45 frames.
                while (displayProgress < toProgress)
                {
                    ++displayProgress;
                    Value.text = displayProgress + "%";
                    Progress.fillAmount = Mathf.Clamp01(displayProgress/100.0f);
                    yield return new WaitForEndOfFrame();
                }
                yield return null;
            }

            // The stretch from the 0.9 cutoff to 100% is purely visual and fills at the same
            // one-per-frame pace.
            toProgress = 100;
            while (displayProgress < toProgress)
            {
                ++displayProgress;
                Value.text = displayProgress + "%";
                Progress.fillAmount = Mathf.Clamp01(displayProgress / 100.0f);
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForEndOfFrame();

            gameObject.SetActive(false);

            //设置程序跳转
            op.allowSceneActivation = true;
            Destroy(gameObject);
        }
    }
}
