/*
 * Static helpers for the cube game with no state of their own. They map face indices to tower
 * positions, turn objects by quarter or half turns about world axes, and build projectile
 * controllers from named JSON parameter sets. They also look up which cell rotations are allowed
 * and how a server-side rotation maps to a client-side one. Most lookups read the shared tables in
 * RubikDefine and Data. The midpoint and rotation-parameter lookups also read the live cube in
 * RubikMgr.Instance, so that cube must exist before they run.
 */
using protobuf;
using System.Collections.Generic;
using UnityEngine;


namespace ELMEREX
{
    public class RubikUtils
    {
        /// <summary>
        /// 获取塔罗牌位置
        /// </summary>
        /// <param name="upface"></param>
        /// <param name="standface"></param>
        /// <returns></returns>
        public static Vector3 GetTowerPosition(int upface, int standface)
        {
            // The (upface, standface) pair selects one of three tower positions, and each upface
            // block is a cyclic shift of the others. For example, upface 1 with standface 2 gives
            // TowerFront, and whenever upface equals standface the result is TowerUp.
            if (upface == 0)
            {
                switch (standface)
                {                   
                    case 0:
                        return RubikDefine.TowerUp;
                    case 1:
                        return RubikDefine.TowerFront;
                    case 2:
                        return RubikDefine.TowerLeft;
                }

            }
            if (upface == 1)
            {
                switch (standface)
                {
                    case 0:
                        return RubikDefine.TowerLeft;
                    case 1:
                        return RubikDefine.TowerUp;
                    case 2:
                        return RubikDefine.TowerFront;
                }

            }
            if (upface == 2)
            {
                switch (standface)
                {
                    case 0:
                        return RubikDefine.TowerFront;
                    case 1:
                        return RubikDefine.TowerLeft;
                    case 2:
                        return RubikDefine.TowerUp;
                }

            }

            // Any value outside 0 to 2 in either argument falls through to here and yields the
            // origin.
            return Vector3.zero;


        }

        /// <summary>
        /// Builds a one-line text dump of a cube message. Each square is written as Layer{id}:
        /// followed by each of its faces as [id:prop], with no separator between squares. The code
        /// reads .Value on every id and prop, so those fields must be set.
        /// </summary>
        public static string DebugItems(pbRubikCube pb)
        {

            string str = string.Empty;

            foreach (var item in pb.square_list)
            {
                int id = item.id.Value;
                str += "Layer{" + id + "}:";
                foreach (var item2 in item.face_list)
                {
                    str += "[" + item2.id.Value + ":" + item2.prop.Value + "]";
                }
            }


            return str;
        }
        /// <summary>
        /// 旋转火炮
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public static Quaternion RotateGameobject(GameObject obj, Vector3 direction)
        {
            // The object turns in place about a world axis chosen by the direction. The else-if
            // chain stops at the first match. Unity's Vector3 == compares approximately, so
            // nearly-unit vectors still match. Vector3.up, or any vector that matches none of the
            // branches, leaves the rotation unchanged.
            if (direction == Vector3.back)
            {
                obj.transform.RotateAround(obj.transform.position, Vector3.right, -90);
            }
            else if (direction == Vector3.forward)
            {
                obj.transform.RotateAround(obj.transform.position, Vector3.left, -90);
            }
            else if (direction == Vector3.left)
            {
                obj.transform.RotateAround(obj.transform.position, Vector3.forward, 90);
            }
            else if (direction == Vector3.right)
            {
                obj.transform.RotateAround(obj.transform.position, Vector3.back, 90);
            }
            else if (direction == Vector3.down)
            {
                obj.transform.RotateAround(obj.transform.position, Vector3.left, 180);
            }

            // The resulting world rotation is returned so callers can keep it.
            return obj.transform.rotation;
        }

        /// <summary>
        /// Uses the same axis table as the two-argument overload but pivots about a given world
        /// point, so the object's position orbits that point as well as turning. The checks are
        /// separate ifs, but the listed directions are distinct unit vectors, so at most one branch
        /// applies.
        /// </summary>
        public static void RotateGameobject(Vector3 rotateAroundPoint, GameObject obj, Vector3 direction)
        {
            if (direction == Vector3.back)
            {
                obj.transform.RotateAround(rotateAroundPoint, Vector3.right, -90);
            }
            if (direction == Vector3.forward)
            {
                obj.transform.RotateAround(rotateAroundPoint, Vector3.left, -90);
            }
            if (direction == Vector3.left)
            {
                obj.transform.RotateAround(rotateAroundPoint, Vector3.forward, 90);
            }
            if (direction == Vector3.right)
            {
                obj.transform.RotateAround(rotateAroundPoint, Vector3.back, 90);
            }
            if (direction == Vector3.down)
            {
                // This branch also pivots on rotateAroundPoint.
                obj.transform.RotateAround(rotateAroundPoint, Vector3.left, 180);
            }
        }


        /// <summary>
        /// 旋转火炮
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public static Quaternion RotateGameobject(GameObject obj, Vector3 direction, Vector3 facedirection)
        {
            // A base turn chosen by direction comes first, then a further turn chosen by
            // facedirection. Turns about world axes do not commute, so the order of the calls
            // inside each branch matters. Unlisted pairs get only the base turn, or no turn at
            // all; for example, direction up with facedirection forward changes nothing.
            if (direction == Vector3.up)
            {
                if (facedirection == Vector3.back)
                {
                    obj.transform.RotateAround(obj.transform.position, Vector3.up, 180);
                }
                else if (facedirection == Vector3.left)
                {
                    obj.transform.RotateAround(obj.transform.position, Vector3.up, -90);
                }
                else if (facedirection == Vector3.right)
                {
                    obj.transform.RotateAround(obj.transform.position, Vector3.up, 90);
                }
                else if (facedirection == Vector3.up)
                {
                    //背对我
                    obj.transform.RotateAround(obj.transform.position, Vector3.forward, 90);
                    obj.transform.RotateAround(obj.transform.position, Vector3.right, -90);
                }
            }

            // For back, the base turn is the same -90 about right that the two-argument overload
            // uses, and facedirection then adds a roll about the back axis. With facedirection
            // back, a second -90 about right is applied before a 180 roll, for a total of -180
            // about right.
            if (direction == Vector3.back)
            {
                obj.transform.RotateAround(obj.transform.position, Vector3.right, -90);

                if (facedirection == Vector3.left)
                {
                    obj.transform.RotateAround(obj.transform.position, Vector3.back, -90);
                }
                else if (facedirection == Vector3.right)
                {
                    obj.transform.RotateAround(obj.transform.position, Vector3.back, 90);
                }
                else if (facedirection == Vector3.down)
                {
                    obj.transform.RotateAround(obj.transform.position, Vector3.back, 180);
                }
                else if (facedirection == Vector3.back)
                {
                    //背对我
                    obj.transform.RotateAround(obj.transform.position, Vector3.right, -90);
                    obj.transform.RotateAround(obj.transform.position, Vector3.back, 180);
                }
            }
            if (direction == Vector3.left)
            {
                obj.transform.RotateAround(obj.transform.position, Vector3.forward, 90);
                if (facedirection == Vector3.up)
                {
                    obj.transform.RotateAround(obj.transform.position, Vector3.right, -90);
                }
                else if (facedirection == Vector3.down)
                {
                    obj.transform.RotateAround(obj.transform.position, Vector3.right, 90);
                }
                else if (facedirection == Vector3.back)
                {
                    obj.transform.RotateAround(obj.transform.position, Vector3.right, 180);
                }
                else if (facedirection == Vector3.left)
                {
                    //背对我
                    obj.transform.RotateAround(obj.transform.position, Vector3.up, -90);
                    obj.transform.RotateAround(obj.transform.position, Vector3.left, -90);
                }

            }
            // With facedirection forward the extra -90 about right cancels the +90 base turn, so
            // the rotation ends where it started.
            if (direction == Vector3.forward)
            {
                obj.transform.RotateAround(obj.transform.position, Vector3.right, 90);

                if (facedirection == Vector3.forward)
                {
                    obj.transform.RotateAround(obj.transform.position, Vector3.right, -90);
                }
            }
            if (direction == Vector3.right)
            {
                obj.transform.RotateAround(obj.transform.position, Vector3.forward, -90);
                if (facedirection == Vector3.right)
                {
                    //背对我
                    obj.transform.RotateAround(obj.transform.position, Vector3.up, 90);
                    obj.transform.RotateAround(obj.transform.position, Vector3.right, 90);
                }
            }
            if (direction == Vector3.down)
            {
                // -180 about right is a half turn, giving the same orientation as +180.
                obj.transform.RotateAround(obj.transform.position, Vector3.right, -180);
                if (facedirection == Vector3.right)
                {
                    //背对我
                    obj.transform.RotateAround(obj.transform.position, Vector3.up, -90);
                    obj.transform.RotateAround(obj.transform.position, Vector3.forward, -90);
                }
            }

            return obj.transform.rotation;
        }


        /// <summary>
        /// Builds a projectile controller from a named parameter set. The JSON comes from
        /// Data.Fire_Params under the full name, and the name's second underscore-separated token
        /// selects the Fire_Param_Type. The result is then placed relative to fireParent and given
        /// its start, middle and end points. It returns null when the name is null or empty, or not
        /// in the table.
        /// </summary>
        public static FireBase CreateFireScript(string fileName, int fireLayer, int targetLayer, Vector3 targetPos, Transform fireParent = null, FireBase.FinishCallBack callBack = null)
        {
            FireBase firescript = null;
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }
            // The name must contain an underscore, and its second token must parse as an integer;
            // otherwise indexing array[1] or int.Parse throws. Parsing happens only after the
            // table lookup succeeds. For example, a name of the form prefix_1_suffix casts 1 to
            // Fire_Param_Type.
            string[] array = fileName.Split('_');
            string jsonText;
            if (!Data.Fire_Params.TryGetValue(fileName, out jsonText))
            {
                return null;
            }
            // midPoint stays zero for every type except bzier, which is the only type that
            // computes a curve point.
            Vector3 midPoint = Vector3.zero;
            Vector3 firePointPos = Vector3.zero;
            Vector3 firePointRot = Vector3.zero;
            switch ((Fire_Param_Type)int.Parse(array[1]))
            {
                case Fire_Param_Type.bzier:
                    {

                        FireBzierParams bzierParams = JsonUtility.FromJson<FireBzierParams>(jsonText);
                        firePointPos = bzierParams.firePointPos;
                        firePointRot = bzierParams.firePointRot;

                        firescript = new FireBzier(false);
                        ((FireBzier)firescript).param = bzierParams;
                        //targetlayer 就是塔罗牌 1,2,3,4,5,6 
                        //前面6个可以直接对应走了，回合目标有自己的index
                        midPoint = RubikUtils.GetTwoLayerMidPoint(fireLayer, targetLayer, targetPos, ((FireBzier)firescript).param.midPointLength);

                    }
                    break;
                case Fire_Param_Type.line:
                    {
                        FireLineParams lineParams = JsonUtility.FromJson<FireLineParams>(jsonText);
                        firePointPos = lineParams.firePointPos;
                        firePointRot = lineParams.firePointRot;
                        firescript = new FireLine(false);
                        ((FireLine)firescript).param = lineParams;

                    }
                    break;
                case Fire_Param_Type.animation:
                    {
                        FireAnimationParams animationParams = JsonUtility.FromJson<FireAnimationParams>(jsonText);
                        firePointPos = animationParams.firePointPos;
                        firePointRot = animationParams.firePointRot;
                        firescript = new FireAnimation(false);
                        ((FireAnimation)firescript).param = animationParams;

                        if (fireParent != null)
                        {
                            // GetComponentInChildren checks fireParent itself before its children,
                            // and by default only active objects. If no Animator is found, the
                            // animator field is not assigned.
                            Animator anim = fireParent.GetComponentInChildren<Animator>();
                            if (anim != null)
                            {
                                ((FireAnimation)firescript).animator = anim;


                            }

                        }
                    }
                    break;


                default:
                    break;
            }


            // Without a parent, the JSON offsets are used directly as the world position and Euler
            // angles. With a parent, the position is mapped out of the parent's local space and
            // the angle offset is added component-wise. For example, a parent yaw of 90 plus an
            // offset yaw of 15 gives 105.
            if (fireParent != null)
            {
                //坐标跟着父物体塔罗牌走
                firePointPos = fireParent.TransformPoint(firePointPos);
                firePointRot = fireParent.rotation.eulerAngles + firePointRot;
            }
            //设置坐标和行走中点 和结束位置
            firescript.ParamToScprit(firePointPos, midPoint, targetPos, firePointRot);
            // callBack is optional, and only a non-null one is assigned.
            if (callBack != null)
            {
                firescript.finishCallBack = callBack;
            }


            return firescript;
        }

        /// <summary>
        /// The bend point lies along the normalized sum of the two layers' axes, with those two
        /// components scaled by hight. The remaining component comes from half the target's
        /// coordinate and is normalized with the others but not scaled. Example: fire axis up
        /// (0,1,0) and target axis right (1,0,0) with targetPos.z 0 give TempVec ≈ (0.707,0.707,0);
        /// with hight 2 the midpoint is ≈ (1.414,1.414,0).
        /// </summary>
        private static Vector3 GetTwoLayerMidPoint(int fireLayer, int targetLayer, Vector3 targetPos, float hight)
        {
            // RubikMgr.Instance.RubikInstance must exist and GetLayer must accept both indices
            // before a bzier shot can be built.
            Vector3 fireLayerObj = RubikMgr.Instance.RubikInstance.GetLayer(fireLayer).Axis;
            Vector3 targetLayerObj = RubikMgr.Instance.RubikInstance.GetLayer(targetLayer).Axis;
            //中点的坐标取决于 最终目标在 同一个维度 可以确定一个中间点的位置 进攻开始点和最终目标点减去这个点 就是最中间的那一点了
            Vector3 SumAxis = fireLayerObj + targetLayerObj;

            Vector3 midPoint = Vector3.zero;
            Vector3 TempVec = Vector3.zero;

            //假设开始点是上面，结束点是右侧，那么中点就应该出现在上面和右侧的中间，也就是向量x+向量y的位置，这样才不会冲突
            if (fireLayerObj == Vector3.up || fireLayerObj == Vector3.down)
            {
                if (targetLayerObj == Vector3.left || targetLayerObj == Vector3.right)
                {
                    TempVec = Vector3.Normalize(new Vector3(SumAxis.x, SumAxis.y, targetPos.z * 0.5f));
                    midPoint = new Vector3(TempVec.x * hight, TempVec.y * hight, TempVec.z);
                }
                else if (targetLayerObj == Vector3.forward || targetLayerObj == Vector3.back)
                {
                    TempVec = Vector3.Normalize(new Vector3(targetPos.x * 0.5f, SumAxis.y, SumAxis.z));
                    midPoint = new Vector3(TempVec.x, TempVec.y * hight, TempVec.z * hight);
                }
            }
            else if (fireLayerObj == Vector3.left || fireLayerObj == Vector3.right)
            {
                if (targetLayerObj == Vector3.up || targetLayerObj == Vector3.down)
                {
                    TempVec = Vector3.Normalize(new Vector3(SumAxis.x, SumAxis.y, targetPos.z * 0.5f));
                    midPoint = new Vector3(TempVec.x * hight, TempVec.y * hight, TempVec.z);
                }
                else if (targetLayerObj == Vector3.forward || targetLayerObj == Vector3.back)
                {
                    TempVec = Vector3.Normalize(new Vector3(SumAxis.x, targetPos.y * 0.5f, SumAxis.z));
                    midPoint = new Vector3(TempVec.x * hight, TempVec.y, TempVec.z * hight);
                }
            }
            else if (fireLayerObj == Vector3.forward || fireLayerObj == Vector3.back)
            {
                if (targetLayerObj == Vector3.up || targetLayerObj == Vector3.down)
                {

                    TempVec = Vector3.Normalize(new Vector3(targetPos.x * 0.5f, SumAxis.y, SumAxis.z));
                    midPoint = new Vector3(TempVec.x, TempVec.y * hight, TempVec.z * hight);
                }
                else if (targetLayerObj == Vector3.left || targetLayerObj == Vector3.right)
                {
                    TempVec = Vector3.Normalize(new Vector3(SumAxis.x, targetPos.y * 0.5f, SumAxis.z));
                    midPoint = new Vector3(TempVec.x * hight, TempVec.y, TempVec.z * hight);
                }
            }


            // Pairs on the same axis, such as up and down, and any axis that is not a unit axis
            // vector match no branch, so the origin is returned.
            return midPoint;

        }

        /// <summary>
        /// 获取小立方体的可用旋转方向
        /// </summary>
        /// <param name="layer">层数</param>
        /// <param name="index">层的下标(0-8)，可能是1，2，3，4，5，6，7，8</param>
        /// <returns>可用的旋转方向</returns>
        public static List<FaceRotateParam> GetFaceAvaliableRotate(int layer, int index)
        {
            // AllFaceParams is indexed directly, so a (layer, index) pair with no entry throws
            // KeyNotFoundException instead of returning an empty list.
            FaceParam param = new FaceParam(layer, index);
            return RubikDefine.AllFaceParams[param];
        }

        /// <summary>
        /// 获取小立方体可用的旋转方向对于的客户端视角的配置
        /// </summary>
        /// <param name="sourcelayer"></param>
        /// <param name="sourceindex"></param>
        /// <param name="targetlayer"></param>
        /// <param name="targetindex"></param>
        /// <returns></returns>
        public static ClientRotateParam GetRotateParam(int sourcelayer, int sourceindex, int targetlayer, int targetindex)
        {
            // Scans the source cell's allowed rotations for the one whose target is (targetlayer,
            // targetindex). The match becomes a server-side description carrying the player's
            // current standing face. The method returns the first client key whose server value
            // Compare reports as equal.
            FaceParam param = new FaceParam(sourcelayer, sourceindex);
            List<FaceRotateParam> faceparams = RubikDefine.AllFaceParams[param];
            for (int i = 0; i < faceparams.Count; i++)
            {
                FaceRotateParam item = faceparams[i];
                if (item.layertype == targetlayer && item.faceindex == targetindex)
                {
                    ServerRotateParam targetserverparam = new ServerRotateParam();
                    targetserverparam.layertype = item.rotatelayer;
                    targetserverparam.clockwise = item.clockwise;
                    targetserverparam.playerstandface = RubikMgr.Instance.RubikInstance.PlayerStand;
                    foreach (var server in RubikDefine.RotateParams)
                    {
                        if (server.Value.Compare(targetserverparam))
                        {
                            return server.Key;
                        }
                    }
                }
            }
            // When there is no matching target, or no client entry for it, the result is all None
            // values but still carries the current standing face.
            return new ClientRotateParam(RotateAxis.None, RotateDirection.None, RotateLayer.None, RubikMgr.Instance.RubikInstance.PlayerStand);
        }

        /// <summary>
        /// Pairs face types 0 to 5 into opposites: 0 with 5, 1 with 3, and 2 with 4. Each mapping
        /// is its own inverse, so 2 gives 4 and 4 gives 2. Any other input returns -1.
        /// </summary>
        public static int GetOppositeLayerType(int layer)
        {
            int oppositelayer = -1;
            switch (layer)
            {
                case 0:
                    {
                        oppositelayer = 5;
                    }
                    break;
                case 1:
                    {
                        oppositelayer = 3;
                    }
                    break;
                case 2:
                    {
                        oppositelayer = 4;
                    }
                    break;
                case 3:
                    {
                        oppositelayer = 1;
                    }
                    break;
                case 4:
                    {
                        oppositelayer = 2;
                    }
                    break;
                case 5:
                    {
                        oppositelayer = 0;
                    }
                    break;
            }
            return oppositelayer;
        }
    }
}
