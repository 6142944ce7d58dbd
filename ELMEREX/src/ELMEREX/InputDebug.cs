/*
 * A MonoBehaviour whose Update is empty, so it does no per-frame work.
 */
using UnityEngine;

namespace ELMEREX
{
    public class InputDebug : MonoBehaviour
    {

        void Update()
        {
            
        }
    }
}
