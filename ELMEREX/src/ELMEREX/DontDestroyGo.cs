/*
 * Marks its GameObject in Awake so that it survives scene loads.
 */
using UnityEngine;

namespace ELMEREX
{
    public class DontDestroyGo : MonoBehaviour
    {
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
