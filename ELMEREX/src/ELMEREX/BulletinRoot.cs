/*
 * UI view root that exposes an Inspector-assigned array of Transforms named Pos.
 */
using UnityEngine;

namespace ELMEREX
{
    public class BulletinRoot : UIViewRoot
    {
        public Transform[] Pos;
    }
}
