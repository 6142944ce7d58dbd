using System.Collections.Generic;
using UnityEngine;

namespace ELMEREX
{
    [System.Serializable]
    public abstract class RubikFace
    {
        protected List<Vector3> Positions;

        /// <summary>
        /// 表示验证后可用的rotateAxis
        /// </summary>
        protected List<RotateAxis> CandidateAxis;

        /// <summary>
        /// These directions are sorted in place on every calculation, so their order reflects the
        /// latest drag.
        /// </summary>
        [SerializeField]
        public List<FaceDirection> FD;

        /// <summary>
        /// There is one debug colour for each of the four FaceDirections a face builds.
        /// </summary>
        protected Color[] _colors = new Color[] {
            Color.yellow,
            Color.white,
            Color.blue,
            Color.green
        };

        public abstract RotateAxis LockedRotateAxis { get; }

        /// <summary>
        /// The first direction in FD (the best match once sorted) that turns about the locked axis;
        /// FD[0] when none does.
        /// </summary>
        protected FaceDirection LockedAxisDirection()
        {
            for (int i = 0; i < FD.Count; i++)
            {
                if (FD[i].RA == LockedRotateAxis)
                {
                    return FD[i];
                }
            }
            return FD[0];
        }

        public abstract int[] Caculate(Vector3 dragDir);

        //used to lock the swap axis
        public abstract bool LockAxis(List<Vector3> samplePs);

        public virtual void DrawDirection()
        {

        }

        public virtual void Update()
        {

        }
    }
}
