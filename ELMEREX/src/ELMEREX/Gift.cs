/*
 * Holds an icon image; its Start method does nothing.
 */
using UnityEngine.UI;
using UnityEngine;


namespace ELMEREX
{
    public class Gift : MonoBehaviour
    {
        public Image Icon;
        void Start()
        {

        }
    }
}
