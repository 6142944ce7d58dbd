/*
 * Matches a screen-space drag against one candidate swipe between two cube positions, to choose
 * how a layer of the cube turns. Each instance pairs a world-space start and end point with the
 * rotate axis and direction that swipe would mean. The owner sets the side with InitSide, then
 * CreateAdjDrection picks two offset end points and projects them once. After that, each Calculate
 * reprojects the main swipe, scores the drag by the smallest of three angles and stores the result
 * in Angle. CompareTo orders instances by that angle, so sorting a list puts the closest match
 * first.
 */
using System;
using UnityEngine;

namespace ELMEREX {
    /// <summary>
    /// face manage a swap direction
    /// </summary> 
    [Serializable]
    public class FaceDirection : IComparable<FaceDirection>
    {
        /// <summary>
        /// Screen-space vector from the start point to the end point, recomputed on every
        /// Calculate.
        /// </summary>
        private Vector3 _direction;
        /// <summary>
        /// Screen-space vectors toward the end point shifted by Offset1 and Offset2. Only
        /// CalculateAdjDrection sets them, and they stay zero vectors until it runs.
        /// </summary>
        private Vector3 _adjDrection1;
        private Vector3 _adjDrection2;
        /// <summary>
        /// Last drag passed to Calculate, kept only for ToString.
        /// </summary>
        private Vector3 _dragDir;
        /// <summary>
        /// Smallest angle in degrees (0 to 180) between the last drag and any of the three swipe
        /// vectors; a lower value means a closer match.
        /// </summary>
        public float Angle;
        //this rotate axis will calculate with drag mouse distance
        public RotateAxis RA;
        //this rotate axis'direction will calculate with drag mouse distance
        public RotateDirection RotateDir;

        //the caculate camera,must be rubik camera
        private Camera _cam;
        /// <summary>
        /// current cube's world position
        /// </summary>
        private Vector3 _posFrom;
        //side cube's world position
        private Vector3 _posTo;
        /// <summary>
        /// World-space shifts added to the end point to make the two extra swipe targets;
        /// CreateAdjDrection chooses them, and they are zero until then.
        /// </summary>
        public Vector3 Offset1;
        public Vector3 Offset2;
        /// <summary>
        /// Face name that selects the offset table in CreateAdjDrection; it must be exactly "Top",
        /// "Left" or "Right" for any offsets to be set.
        /// </summary>
        private string _side;
        LineRenderer _line;
        /// <summary>
        /// Only stores the camera, end points, axis and direction; nothing is projected until
        /// CreateAdjDrection and Calculate run.
        /// </summary>
        public FaceDirection(Camera cam, Vector3 from, Vector3 to, RotateAxis dt, RotateDirection rd)
        {
            _cam = cam;
            _posFrom = from;
            _posTo = to;
            RA = dt;
            RotateDir = rd;
        }

        public void InitSide(string side)
        {
            _side = side;
        }

        /// <summary>
        /// create two adjacency vectors from manul,when current axis and adjacency axis is not parallel to cam screen,only use one side swap vector is unstable
        /// </summary>
        private void CalculateAdjDrection()
        {
            // Both adjacency vectors are projected with the camera as it is at this moment and
            // Calculate does not refresh them, so they reflect the view at the time
            // CreateAdjDrection was called.
            var pFrom = _cam.WorldToScreenPoint(_posFrom);
            var pTo = _cam.WorldToScreenPoint(_posTo + Offset1);
            _adjDrection1 = pTo - pFrom;

            pFrom = _cam.WorldToScreenPoint(_posFrom);
            pTo = _cam.WorldToScreenPoint(_posTo + Offset2);
            _adjDrection2 = pTo - pFrom;
        }

        /// <summary>
        /// calculate is dragDir is equal with current swap vector
        /// </summary>
        /// <param name="dragDir"></param>
        public void Calculate(Vector3 dragDir)
        {

            _dragDir = dragDir;
            // The main swipe is reprojected on each call, so it follows camera moves. The z of
            // WorldToScreenPoint is the distance from the camera in world units, so the difference
            // also carries a depth term that enters the angle.
            var pFrom = _cam.WorldToScreenPoint(_posFrom);
            var pTo = _cam.WorldToScreenPoint(_posTo);
            _direction = pTo - pFrom;

            float angle = Vector3.Angle(dragDir, _direction);

            float angle1 = Vector3.Angle(dragDir, _adjDrection1);
            float angle2 = Vector3.Angle(dragDir, _adjDrection2);

            // Taking the minimum lets either adjacency vector stand in for the main one. Example:
            // drag (1,0,0) against direction (0,1,0) gives 90, against (1,1,0) gives 45 and
            // against (-1,1,0) gives 135, so Angle is 45.
            Angle = Mathf.Min(angle, angle1);
            Angle = Mathf.Min(Angle, angle2);
        }

        /// <summary>
        /// Orders ascending by Angle, so List.Sort places the best-matching direction at index 0.
        /// </summary>
        public int CompareTo(FaceDirection other)
        {
            return Angle.CompareTo(other.Angle);
        }

        /// <summary>
        /// Builds multi-line debug text with the angle, axis, direction and last drag.
        /// </summary>
        public override string ToString()
        {
            string details = string.Empty;
            string ss = details;
            details = ss + "Angle:" + Angle + "\n";
            ss = details;
            details = ss + "RotateAxis:" + RA + "\n";
            ss = details;
            details = ss + "RotateDirection:" + RotateDir + "\n";
            ss = details;
            details = ss + "DragDir:" + _dragDir + "\n";
            return details;
        }

        /// <summary>
        /// Draws, for the Scene view, the main swipe and the two offset swipes as world-space lines
        /// from the start point. Each line gets a 0.1-unit extension past its end to mark the head;
        /// for the main swipe, when start and end coincide, Normalize yields a zero vector and the
        /// extension has no length.
        /// </summary>
        public void Draw(Color c)
        {
            Debug.DrawLine(_posFrom, _posTo, c);
            var dir = _posTo - _posFrom;
            dir.Normalize();
            dir *= 0.1f;
            var ttPointTo = _posTo + dir;
            Debug.DrawLine(_posTo, ttPointTo, Color.red);


            var pTo = _posTo + Offset1;
            Debug.DrawLine(_posFrom, pTo, c);
            dir = pTo - _posFrom;
            dir.Normalize();
            dir *= 0.1f;
            ttPointTo = pTo + dir;
            Debug.DrawLine(pTo, ttPointTo, Color.red);

            pTo = _posTo + Offset2;
            Debug.DrawLine(_posFrom, pTo, c);
            dir = pTo - _posFrom;
            dir.Normalize();
            dir *= 0.1f;
            ttPointTo = pTo + dir;
            Debug.DrawLine(pTo, ttPointTo, c);
        }

        /// <summary>
        /// Each offset is 0.3 units along the world axis named by RA, once positive and once
        /// negative: Top with RotateAxis.X gives end + (0.3,0,0) and end + (-0.3,0,0). The one
        /// Left, Y, non-Right case uses +0.12 and -0.30 on y. An unmatched side or axis leaves the
        /// offsets as they were; on a new instance they are zero, which makes both adjacency
        /// vectors equal the main one.
        /// </summary>
        public void CreateAdjDrection()
        {
            switch (_side)
            {
                case "Top":
                    switch (RA)
                    {
                        case RotateAxis.X:
                            {
                                if (RotateDir == RotateDirection.Right)
                                {
                                    Offset1 = new Vector3(0.3f, 0, 0);
                                    Offset2 = new Vector3(-0.3f, 0f, 0);
                                }
                                else
                                {
                                    Offset1 = new Vector3(0.3f, 0f, 0);
                                    Offset2 = new Vector3(-0.3f, 0, 0);
                                }
                            }
                            break;
                        case RotateAxis.Y:
                            {
                                if (RotateDir == RotateDirection.Right)
                                {
                                    Offset1 = new Vector3(0f, 0.3f, 0);
                                    Offset2 = new Vector3(0f, -0.3f, 0);
                                }
                                else
                                {
                                    Offset1 = new Vector3(0f, 0.3f, 0);
                                    Offset2 = new Vector3(0f, -0.3f, 0);
                                }
                            }
                            break;
                        case RotateAxis.Z:
                            {
                                if (RotateDir == RotateDirection.Right)
                                {
                                    Offset1 = new Vector3(0f, 0, 0.3f);
                                    Offset2 = new Vector3(0f, 0, -0.3f);
                                }
                                else
                                {
                                    Offset1 = new Vector3(0f, 0, 0.3f);
                                    Offset2 = new Vector3(0f, 0, -0.3f);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case "Left":
                    switch (RA)
                    {
                        case RotateAxis.X:
                            {
                                if (RotateDir == RotateDirection.Right)
                                {
                                    Offset1 = new Vector3(0.3f, 0, 0);
                                    Offset2 = new Vector3(-0.3f, 0f, 0);
                                }
                                else
                                {
                                    Offset1 = new Vector3(0.3f, 0f, 0);
                                    Offset2 = new Vector3(-0.3f, 0, 0);
                                }
                            }
                            break;
                        case RotateAxis.Y:
                            {
                                if (RotateDir == RotateDirection.Right)
                                {
                                    Offset1 = new Vector3(0f, 0.3f, 0);
                                    Offset2 = new Vector3(0f, -0.3f, 0);
                                }
                                else
                                {
                                    Offset1 = new Vector3(0f, 0.12f, 0);
                                    Offset2 = new Vector3(0f, -0.30f, 0);
                                }
                            }
                            break;
                        case RotateAxis.Z:
                            {
                                if (RotateDir == RotateDirection.Right)
                                {
                                    Offset1 = new Vector3(0f, 0, 0.3f);
                                    Offset2 = new Vector3(0f, 0, -0.3f);
                                }
                                else
                                {
                                    Offset1 = new Vector3(0f, 0, 0.3f);
                                    Offset2 = new Vector3(0f, 0, -0.3f);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case "Right":
                    switch (RA)
                    {
                        case RotateAxis.X:
                            {
                                if (RotateDir == RotateDirection.Right)
                                {
                                    Offset1 = new Vector3(0.3f, 0, 0);
                                    Offset2 = new Vector3(-0.3f, 0f, 0);
                                }
                                else
                                {
                                    Offset1 = new Vector3(0.3f, 0f, 0);
                                    Offset2 = new Vector3(-0.3f, 0, 0);
                                }
                            }
                            break;
                        case RotateAxis.Y:
                            {
                                if (RotateDir == RotateDirection.Right)
                                {
                                    Offset1 = new Vector3(0f, 0.3f, 0);
                                    Offset2 = new Vector3(0f, -0.3f, 0);
                                }
                                else
                                {
                                    Offset1 = new Vector3(0f, 0.3f, 0);
                                    Offset2 = new Vector3(0f, -0.3f, 0);
                                }
                            }
                            break;
                        case RotateAxis.Z:
                            {
                                if (RotateDir == RotateDirection.Right)
                                {
                                    Offset1 = new Vector3(0f, 0, 0.3f);
                                    Offset2 = new Vector3(0f, 0, -0.3f);
                                }
                                else
                                {
                                    Offset1 = new Vector3(0f, 0, 0.3f);
                                    Offset2 = new Vector3(0f, 0, -0.3f);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }

            // Projection runs after the offsets are chosen, so it must stay last; Calculate reads
            // the vectors it produces.
            CalculateAdjDrection();
        }
    }

}
