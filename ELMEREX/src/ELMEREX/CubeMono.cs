/*
 * A component attached to each block's GameObject that carries its CubeID for clicks.
 * UpdateWhenClickFace fetches the layer path, and this block's index in it, from the rubik
 * instance. It also records the axes of the layers holding the block. GetAxisLayer then reads one
 * coordinate of that path point, so it needs a click update first.
 */
using System.Collections.Generic;
using UnityEngine;
namespace ELMEREX{
public class CubeMono : MonoBehaviour {

        public Vector3[] layerPath;
        public int layerIndex;
        public List<RotateAxis> axises;//它所在的层以哪几个轴旋转


        public int CubeID = 0;


        //更新 面点击信息
        public void UpdateWhenClickFace(int face)
        {
            layerPath = RubikMgr.Instance.RubikInstance.GetLayerPath(face,this,out layerIndex);

            if(axises==null)
            {
                axises = new List<RotateAxis>();
            }

            // The list is cleared so axes from an earlier click don't pile up. Two layers on the
            // same axis add that axis twice.
            axises.Clear();


            List<Layer> ls =  RubikMgr.Instance.RubikInstance.LayerContainsCube(face,this);
            for (int i = 0; i < ls.Count; ++i)
            {
                // A layer axis counts when that component's magnitude is within 0.01 of 1, so (0,
                // -1, 0) gives Y.
                if (Mathf.Abs(Mathf.Abs(ls[i].Axis.x) - 1f) < 0.01f)
                {
                    axises.Add(RotateAxis.X);
                }
                if (Mathf.Abs(Mathf.Abs(ls[i].Axis.y) - 1f) < 0.01f)
                {
                    axises.Add(RotateAxis.Y);
                }
                if (Mathf.Abs(Mathf.Abs(ls[i].Axis.z) - 1f) < 0.01f)
                {
                    axises.Add(RotateAxis.Z);
                }
            }


        }

        public RotateLayer GetAxisLayer(RotateAxis axis)
        {
            // An index outside the path yields None.
            if(layerIndex<0 || layerIndex >= layerPath.Length)
            {
                return RotateLayer.None;
            }
            Vector3 pos = layerPath[layerIndex];
            float value = 0;

            if (axis == RotateAxis.X)
            {
                value = pos.x;
            }

            if (axis == RotateAxis.Y)
            {
                value = pos.y;
            }

            if (axis == RotateAxis.Z)
            {
                value =pos.z;
            }

            // Only the sign matters: positive gives Layer2, while zero or negative gives Layer0.
            // Layer1 never comes from here.
            if (value > 0)
            {
                return RotateLayer.Layer2;
            }

            return RotateLayer.Layer0;
            
        }
	}
}
