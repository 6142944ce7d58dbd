/*
 * Records the object's world position and rotation once in Awake, and Reset restores both, so any
 * later moves or turns can be undone.
 */
using UnityEngine;

namespace ELMEREX
{
    public class ResetTransform : MonoBehaviour
    {
        private Vector3 originalPosition;
        private Quaternion originalRotation;

        void Awake()
        {
            originalPosition = this.transform.position;
            originalRotation = this.transform.rotation;
        }


        public void Reset()
        {
            this.transform.position = originalPosition;
            this.transform.rotation = originalRotation;
        }
    }
}
