/*
 * A component that stores four integers, two layer and index pairs, and has no behaviour.
 */
using UnityEngine;

namespace ELMEREX
{
    public class TargetItem : MonoBehaviour
    {
        public int Sourcelayer;
        public int Sourceindex;
        public int Targetlayer;
        public int Targetindex;
    }
}
