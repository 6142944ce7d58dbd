/*
 * Turns a drag on the cube's left face into a rotation axis and direction. Init builds four
 * FaceDirection candidates from layer path points 0, 1 and 7, covering both ways along each of two
 * edges. LockAxis must run first: it scores every candidate against the whole sampled drag and
 * keeps the best-ranked candidate whose axis is allowed. Caculate then re-scores the candidates
 * against a drag vector and reports that locked axis together with the direction that
 * LockedAxisDirection picks. DrawDirection and ToString only show this state.
 */
using System.Collections.Generic;
using UnityEngine;
namespace ELMEREX
{
    [System.Serializable]
    public class LeftRubikFace : RubikFace
    {
        /// <summary>
        /// Stays at the enum's default value until LockAxis succeeds, so Caculate called before
        /// LockAxis reports that default axis.
        /// </summary>
        RotateAxis _lockedAxis;
        /// <summary>
        /// The direction from the last Caculate call, kept only for ToString.
        /// </summary>
        RotateDirection _rd;
        bool _drawLine = false;

        public LeftRubikFace() : base()
        {
        }

        public override RotateAxis LockedRotateAxis { get { return _lockedAxis; } }
        /// <summary>
        /// cm.layerPath needs at least eight points, because index 7 is read. The layout UI for the
        /// left side needs entries 0 and 1.
        /// </summary>
        public void Init(CubeMono cm, Camera cam)
        {
            Positions = new List<Vector3>(cm.layerPath);
            var ui = RubikMgr.Instance.RubikInstance.LayerUIInfo[UIDirection.Left];
            CandidateAxis = new List<RotateAxis>(cm.axises);
            FD = new List<FaceDirection>();
            FaceDirection fd = new FaceDirection(cam, Positions[0], Positions[1],
                    ui[0].axis, ui[0].direction);
            FD.Add(fd);  //FaceDirection0-1
            var d = (int)ui[0].direction;
            // Flips the direction for the reverse edge: 0 becomes 1, and 1 reaches 2 and wraps to
            // 0.
            d++;
            if (d > 1)
            {
                d = 0;
            }
            fd = new FaceDirection(cam, Positions[1], Positions[0],
                    ui[0].axis,
                   (RotateDirection)d);
            FD.Add(fd);  //FaceDirection1-0
            fd = new FaceDirection(cam, Positions[0], Positions[7],
                    ui[1].axis,
                    ui[1].direction);
            FD.Add(fd); //FaceDirection0-7
            d = (int)ui[1].direction;
            d++;
            if (d > 1)
            {
                d = 0;
            }

            fd = new FaceDirection(cam, Positions[7], Positions[0],
                    ui[1].axis,
                    (RotateDirection)d);
            FD.Add(fd); //FaceDirection7-0
            InitAdjacencySide();

        }
        void InitAdjacencySide()
        {
            for (int i = 0; i < FD.Count; i++)
            {
                FD[i].InitSide("Left");
            }
        }
        /// <summary>
        /// Each candidate is scored against dragDir and the list is re-sorted, so
        /// LockedAxisDirection sees fresh rankings. The -1 placeholders are always overwritten. The
        /// result is {axis, direction} as ints.
        /// </summary>
        public override int[] Caculate(Vector3 dragDir)
        {
            int[] directionInfo = new int[] { -1, -1 };
            for (int i = 0; i < FD.Count; i++)
            {
                FD[i].Calculate(dragDir);
            }
            FD.Sort();
         
            directionInfo[0] = (int)_lockedAxis;
            var best = LockedAxisDirection();
            directionInfo[1] = (int)best.RotateDir;
            _rd = best.RotateDir;
            return directionInfo;
        }
        /// <summary>
        /// Fewer than two samples give no drag vector, so nothing is locked. Only the first and
        /// last samples are used: samples (0,0,0) … (3,1,0) give p0p1 = (3,1,0).
        /// </summary>
        public override bool LockAxis(List<Vector3> samplePs)
        {
            if (samplePs.Count < 2)
            {
                return false;
            }

            var len = samplePs.Count;
            Vector3 p0p1 = samplePs[len-1] - samplePs[0];
            for (int i = 0; i < FD.Count; i++)
            {
                FD[i].Calculate(p0p1);
            }
            FD.Sort();
            // The list is sorted by FaceDirection's own ordering, so the first candidate whose
            // axis is in CandidateAxis wins. If none match, the method returns false and the
            // earlier locked axis is left unchanged.
            for (int i = 0; i < FD.Count; i++)
            {
                if (CandidateAxis.Contains(FD[i].RA))
                {
                    _lockedAxis = FD[i].RA;
                    return true;
                }
            }           
            return false;
        }
        public override string ToString()
        {
            string s = string.Empty;
            s += "锁定的轴:" + "\n" + _lockedAxis + "\n";
            s += "方向:" + "\n" + _rd + "\n";
            s += "Candidate:" + "\n";
            for (int i = 0; i < CandidateAxis.Count; i++)
            {
                s += CandidateAxis[i].ToString() + ",";
            }
            s += "\n";
         
            for (int i = 0; i < FD.Count; i++)
            {
                s += FD[i].ToString();
            }
            return s;
        }
        public override void DrawDirection()
        {
            if (FD == null)
                return;
            for (int i = 0; i < FD.Count; i++)
            {
                // _colors must hold at least as many entries as FD, which is four after Init.
                FD[i].Draw(_colors[i]);
            }
        }
    }
}
