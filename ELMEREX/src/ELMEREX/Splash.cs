/*
 * Loads the scene at build index 1 in the background as soon as the object starts. Activation is
 * held back until Finish has been called and loading has reached 0.9.
 */
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace ELMEREX
{
    public class Splash : MonoBehaviour
    {
        bool _isFinish;

        AsyncOperation _asyncOp;
        // Use this for initialization
        void Start()
        {
            StartCoroutine(LoadScene());
        }

        public void Finish()
        {
            _isFinish = true;
        }

        IEnumerator LoadScene()
        {
            _asyncOp = SceneManager.LoadSceneAsync(1);
            _asyncOp.allowSceneActivation = false;
            // While activation is held the operation does not finish, so this loop ends only
            // through the break, once both conditions hold.
            while (_asyncOp.isDone == false)
            {
                if (_isFinish&&_asyncOp.progress >= 0.9f)
                {
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
            _asyncOp.allowSceneActivation = true;
            yield return null;
        }
        
    }
}
