/*
 * Turns drags on the cube's right face into a rotate axis and direction. Init builds four
 * FaceDirection candidates along two edges of the layer path. LockAxis then fixes the axis from a
 * set of sampled drag points, and Caculate picks the direction for that locked axis from later
 * drags. Both sort FD in place by angle, so its order changes after each call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ELMEREX
{
    [System.Serializable]
    public class RightRubikFace : RubikFace
    {

        RotateAxis _lockedAxis;

        public override RotateAxis LockedRotateAxis { get { return _lockedAxis; } }

        RotateDirection _rd;
        /// <summary>
        /// Needs at least eight layer path points and two right-side layer UI entries. Each edge,
        /// points 0→1 and 0→7, gets a forward candidate with the UI direction and a reverse one
        /// with the other direction. The direction value is raised by 1 and wrapped when it goes
        /// above 1, so 0 becomes 1 and 1 becomes 0.
        /// </summary>
        public void Init(CubeMono cm, Camera cam)
        {
            Positions = new List<Vector3>(cm.layerPath);
            var LayerUIDirection = RubikMgr.Instance.RubikInstance.LayerUIInfo[UIDirection.Right];
            CandidateAxis = new List<RotateAxis>(cm.axises);
            FD = new List<FaceDirection>();

            FaceDirection fd = new FaceDirection(cam, Positions[0], Positions[1], LayerUIDirection[0].axis, LayerUIDirection[0].direction);
            FD.Add(fd);
            int direction = (int)LayerUIDirection[0].direction;
            direction += 1;
            if (direction > 1)
            {
                direction = 0;
            }
            fd = new FaceDirection(cam, Positions[1], Positions[0], LayerUIDirection[0].axis, (RotateDirection)direction);
            FD.Add(fd);

            fd = new FaceDirection(cam, Positions[0], Positions[7], LayerUIDirection[1].axis, LayerUIDirection[1].direction);
            FD.Add(fd);
            direction = (int)LayerUIDirection[1].direction;
            direction += 1;
            if (direction > 1)
            {
                direction = 0;
            }
            fd = new FaceDirection(cam, Positions[7], Positions[0], LayerUIDirection[1].axis, (RotateDirection)direction);
            FD.Add(fd);
            // Tags every candidate as "Right" so that CreateAdjDrection picks the right-face
            // offsets.
            InitAdjacencySide();
        }

        private void InitAdjacencySide()
        {
            for (int i = 0; i < FD.Count; i++)
            {
                FD[i].InitSide("Right");
            }
        }

        /// <summary>
        /// The axis comes from the earlier LockAxis call and is not recomputed here. The direction
        /// comes from the FaceDirection of that axis that lies closest in angle to the drag.
        /// </summary>
        public override int[] Caculate(Vector3 dragDir)
        {
            int[] result = new int[2] { -1, -1 };
            for (int i = 0; i < FD.Count; i++)
            {
                FD[i].Calculate(dragDir);
            }
            FD.Sort();
            FaceDirection best = LockedAxisDirection();
            // The result is [axis, direction] as ints; _rd keeps the direction for ToString.
            result[0] = (int)_lockedAxis;
            result[1] = (int)best.RotateDir;
            _rd = best.RotateDir;
            return result;
        }

        /// <summary>
        /// Scores the whole stroke from the first sample to the last, ignoring the points between;
        /// fewer than two samples return false. The axis of the best-matching candidate found in
        /// CandidateAxis wins. If no candidate's axis is listed, it returns false and _lockedAxis
        /// keeps its previous value.
        /// </summary>
        public override bool LockAxis(List<Vector3> samplePs)
        {
            if (samplePs.Count < 2)
            {
                return false;
            }
            int cnt = samplePs.Count;
            Vector3 dir = samplePs[cnt - 1] - samplePs[0];
            for (int i = 0; i < FD.Count; i++)
            {
                FD[i].Calculate(dir);
            }
            FD.Sort();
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
            string result = string.Empty;
            string ss = result;
            result = ss + "锁定的轴:\n" + _lockedAxis + "\n";
            ss = result;
            result = ss + "方向:\n" + _rd + "\n";
            result += "Candidate:\n";
            for (int i = 0; i < CandidateAxis.Count; i++)
            {
                result += CandidateAxis[i].ToString() + ",";
            }
            result += "\n";

            for (int i = 0; i < FD.Count; i++)
            {
                result += FD[i].ToString();
            }
            return result;
        }

        public override void DrawDirection()
        {
            if (FD == null)
            {
                return;
            }

            for (int i = 0; i < FD.Count; i++)
            {
                // _colors has four entries, matching the four candidates Init builds.
                FD[i].Draw(_colors[i]);
            }
        }
    }
}
