/*
 * Moves a player's model to a new face along a 1.5-second linear DOTween path, turning it at each
 * waypoint, and finishes when the tween completes. Exec builds the waypoints from the player's
 * face path, raising the inner points by half the layer axis. The new face id is written to the
 * role data at once, before the tween ends. On completion, a child named "540401", if present,
 * plays its end animation and is destroyed one second later.
 */
using UnityEngine;
using DG.Tweening;
namespace ELMEREX
{
    /// <summary>
    /// 玩家位移效果，及相应模型和动画播放，特效展示。
    /// </summary>
    public class MovePlayerCommandEffect : CommandEffectBase
    {
        Tweener tween;
        /// <summary>
        /// Face index for each waypoint. OnPathChangePoint reads it to aim the model.
        /// </summary>
        int[] realpathIndex;
        public MovePlayerCommandEffect(CommandEffType type) : base(type)
        {

        }
        Vector3 offset;
        public override void Exec(protobuf.pbFightEffect data)
        {
           
            int uid = data.target_id.Value;
            int faceid = data.args[0];
            player = BattleManager.Instance.CurrentBattle.GetPlayer(uid);
            // If the player is missing or already on the target face, nothing moves and the
            // command finishes.
            if(player == null || player.FaceId == faceid)
            {
                isFinish = true;
                return;
            }
            if (player != null)
            {
                int[] realpath = player.GetDestinationPath(faceid);
                // Two extra waypoints are added, so the start and the end each appear twice: once
                // on the face and once raised by offset. A three-point path p0, p1, p2 becomes p0,
                // p0+o, p1+o, p2+o, p2.
                realpathIndex = new int[realpath.Length+2];
                Vector3[] paths = player.GetMoveDirectPos(realpath);
                Vector3[] realPaths = new Vector3[paths.Length + 2];
                // Half of the layer's axis vector, for example (0, 0.5, 0) for an up layer.
                offset = RubikMgr.Instance.RubikInstance.GetLayer(player.SquareId).Axis * 0.5f;
                realPaths[0] = paths[0];
                
                realpathIndex[0] = realpath[0];
                realPaths[1] = realPaths[0] + offset;
                realpathIndex[1] = realpath[0];
                realPaths[realPaths.Length - 1] = paths[paths.Length-1];
                realpathIndex[realpathIndex.Length - 1] = realpath[realpath.Length - 1];
                realPaths[realPaths.Length - 2] = paths[paths.Length-1] + offset;
                realpathIndex[realpathIndex.Length - 2] = realpath[realpath.Length - 1];
                for (int i = 1; i < paths.Length - 1; i++)
                {
                    realPaths[i + 1] = paths[i] + offset;
                }
                // Runs over 1.5 s with linear segments, full 3D and resolution 10. Each reached
                // waypoint index is passed to OnPathChangePoint.
                player.Model.transform.DOPath(realPaths, 1.5f, PathType.Linear, PathMode.Full3D, 10).OnWaypointChange(OnPathChangePoint).OnComplete(()=> {
                    Transform effTransform = player.Model.transform.Find("540401");
                    if (effTransform != null)
                    {
                        Animator ani = effTransform.GetComponentInChildren<Animator>();
                        if(ani!=null)
                        {
                            ani.Play("end",0,0);
                            TimeManager.Instance.GetTimer("540401").RegistCallBack(1.0f, 1, DestroyEffect, effTransform.gameObject);
                        }
                    }
                    isFinish = true;
                });
            }
            // Set immediately, so anything reading face_id sees the destination while the tween is
            // still running.
            player.RoleData.face_id = faceid;
        }

        void DestroyEffect(object o)
        {
            ResourceManager.Instance.DestroyGameObject(o as GameObject);
        }

        /// <summary>
        /// Turns the model toward the position for the waypoint's face index, using the layer axis
        /// as up. Inner indices add the same offset, so the look target matches the raised path.
        /// </summary>
        void OnPathChangePoint(int index)
        {
            if(realpathIndex == null || realpathIndex.Length == 0)
            {
                return;
            }
            Vector3 axis = RubikMgr.Instance.RubikInstance.GetLayerAxis(player.SquareId);
            Vector3 targetPath = player.GetMoveDirectNextPos(realpathIndex[index]);
            if (index > 0 && index < realpathIndex.Length - 1)
            {
                targetPath += offset;
            }

            player.Model.transform.LookAt(targetPath, axis);
        }

        /// <summary>
        /// Fixed orientations for left and back layers. Other axes keep identity.
        /// </summary>
        public Quaternion GetObjectRotation(Player p)
        {
            Quaternion rotation = Quaternion.identity;
            Vector3 layerAxis = RubikMgr.Instance.RubikInstance.GetLayer(p.SquareId).Axis;
            if (layerAxis == Vector3.left)//left layer
            {
                rotation = Quaternion.Euler(new Vector3(90f, 0, 90f));
            }
            else if (layerAxis == Vector3.back)//back layer
            {
                rotation = Quaternion.Euler(new Vector3(0, 90, -90));
            }
            return rotation;
        }

    }

}
