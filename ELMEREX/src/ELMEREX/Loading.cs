/*
 * Drives the loading screen. After a one-second pause it loads the scene named in the static
 * SceneName and shows its progress. It then opens the main view and waits until that view reports
 * itself open. SceneName must be set before this component awakes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace ELMEREX
{
    public class Loading : MonoBehaviour
    {
        public Slider Progress;
        public Text Indication;
        public Text Percent;
        public static string SceneName;
        AsyncOperation _operation;
        private void Awake()
        {
            Progress.value = 0;
            Percent.text = "0%";
            StartCoroutine(LoadScene());
        }

        private IEnumerator LoadScene()
        {
            yield return new WaitForSeconds(1f);
            if (string.IsNullOrEmpty(SceneName) == false)
            {
                _operation = SceneManager.LoadSceneAsync(SceneName);
                // While activation is held back, Unity stops reporting progress at 0.9. That value
                // is therefore shown as 100% and ends the loop; a progress of 0.45, for example,
                // shows as 45%.
                _operation.allowSceneActivation = false;
                while (_operation.isDone == false)
                {
                    float progress = 0;
                    if (_operation.progress >= 0.9f)
                    {
                        progress = 1.0f;
                    }
                    else
                    {
                        progress = _operation.progress;
                    }
                    Progress.value = progress;
                    Percent.text = (progress * 100f) + "%";
                    if (progress >= 1.0f)
                    {

                        break;
                    }
                    yield return new WaitForSeconds(0.05f);
                }

                _operation.allowSceneActivation = true;
            }

            // This step also runs when SceneName is empty; in that case no scene load is started.
            PresenterMgr.Instance.OpenView("main", false, null);
            while (PresenterMgr.Instance.IsViewOpened("main") == false)
            {
                yield return new WaitForSeconds(0.05f);
            }

            yield return _operation;
        }

        private void OnDestroy()
        {

        }
    }
}
