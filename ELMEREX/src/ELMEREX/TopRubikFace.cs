/*
 * Turns a drag on the cube's top face into a rotation axis and direction. Init builds four
 * FaceDirection candidates from the layer path positions and the Top entry of the rubik's layer UI
 * info. Positions 0 to 1 and back serve the first UI entry's axis, and 0 to 7 and back serve the
 * second; each reverse gets the opposite direction. LockAxis fixes the axis from the overall drag,
 * then Caculate rescores the candidates and returns that locked axis with the best direction. Both
 * methods re-sort FD in place before reading it.
 */
using protobuf;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ELMEREX
{
    [Serializable]
    public class TopRubikFace : RubikFace
    {
        /// <summary>
        /// Set only by a successful LockAxis. Until then it holds the enum's default.
        /// </summary>
        private RotateAxis _lockedAxis;//锁定的旋转轴
        private RotateDirection _rd;

        // 锁定的旋转轴
        public override RotateAxis LockedRotateAxis
        {
            get
            {
                return _lockedAxis;
            }
        }

        /// <summary>
        /// Needs at least eight layer path positions, since index 7 is read, and at least two Top
        /// UI entries.
        /// </summary>
        public void Init(CubeMono cm, Camera cam)
        {
            Positions = new List<Vector3>(cm.layerPath);
            List<InteractInfo> uiInfo = RubikMgr.Instance.RubikInstance.LayerUIInfo[UIDirection.Top];

            CandidateAxis = new List<RotateAxis>(cm.axises);
            FD = new List<FaceDirection>();

            FaceDirection fd = new FaceDirection(cam, Positions[0], Positions[1], uiInfo[0].axis, uiInfo[0].direction);
            FD.Add(fd);

            // Flips the direction: 0 becomes 1, while 1 becomes 2 and wraps to 0. Any value above
            // 1 also wraps to 0.
            int opposite = (int)uiInfo[0].direction;
            opposite += 1;
            if (opposite > 1)
            {
                opposite = 0;
            }
            fd = new FaceDirection(cam, Positions[1], Positions[0], uiInfo[0].axis, (RotateDirection)opposite);
            FD.Add(fd);

            fd = new FaceDirection(cam, Positions[0], Positions[7], uiInfo[1].axis, uiInfo[1].direction);
            FD.Add(fd);

            opposite = (int)uiInfo[1].direction;
            opposite += 1;
            if (opposite > 1)
            {
                opposite = 0;
            }
            fd = new FaceDirection(cam, Positions[7], Positions[0], uiInfo[1].axis, (RotateDirection)opposite);
            FD.Add(fd);

            InitAdjacencySide();
        }

        private void InitAdjacencySide()
        {
            for (int i = 0; i < FD.Count; i++)
            {
                FD[i].InitSide("Top");
            }
        }

        public override int[] Caculate(Vector3 dragDir)
        {
            int[] res = new int[] { -1, -1 };

            for (int i = 0; i < FD.Count; i++)
            {
                FD[i].Calculate(dragDir);
            }

            // Sorting reorders FD itself, so DrawDirection later pairs colors with the sorted
            // order rather than the build order.
            FD.Sort();

            FaceDirection best = LockedAxisDirection();

            // The axis comes from LockAxis, not from this drag. Only the direction depends on
            // dragDir.
            res[0] = (int)_lockedAxis;
            res[1] = (int)best.RotateDir;

            _rd = best.RotateDir;

            return res;
        }

        public override bool LockAxis(List<Vector3> samplePs)
        {
            // Fewer than two samples give no direction, so the lock stays as it was.
            if (samplePs.Count < 2)
            {
                return false;
            }
            int last = samplePs.Count;

            //用总体的方向来判断应该锁定的方向
            Vector3 dragDir = samplePs[last - 1] - samplePs[0];
            for (int i = 0; i < FD.Count; i++)
            {
                FD[i].Calculate(dragDir);
            }

            FD.Sort();
            for (int i = 0; i < FD.Count; i++)
            {
                // The first sorted candidate whose axis is in CandidateAxis wins. If none matches,
                // the previous lock is kept and false is returned.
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
            string str = string.Empty;
            str = str + "锁定的轴:\n" + _lockedAxis + "\n";
            str = str + "方向:\n" + _rd + "\n";

            str += "Candidate:\n";
            for (int i = 0; i < CandidateAxis.Count; i++)
            {
                str = str + CandidateAxis[i].ToString() + ",";
            }
            str += "\n";
            for (int i = 0; i < FD.Count; i++)
            {
                str += FD[i].ToString();
            }

            return str;
        }

        public override void DrawDirection()
        {
            if (FD == null)
            {
                return;
            }

            for (int i = 0; i < FD.Count; i++)
            {
                FD[i].Draw(_colors[i]);
            }
        }
    }
}
