/*
 * On start this instantiates the cube scene prefab from Resources and registers a cube with
 * RubikMgr under the same name. Each frame it then advances the manager's logic by the frame time.
 * Pressing T resets the prefab to identity rotation and turns it 90 degrees about the world up
 * axis through the origin.
 */
using UnityEngine;
using protobuf;
/// <summary>
/// 测试类，临时用
/// </summary>
namespace ELMEREX
{
    public class TestRubik : MonoBehaviour
    {
        GameObject rubik;

        // Use this for initialization
        void Start()
        {
            var go = Resources.Load("scenes_1001_magiccube", typeof(GameObject));
            var asset = GameObject.Instantiate(go) as GameObject;
            asset.name = "scenes_1001_magiccube";
            rubik = asset;
            RubikMgr.Instance.CreateRubik(1, "scenes_1001_magiccube");
        }

        // Update is called once per frame
        void Update()
        {
            RubikMgr.Instance.UpdateLogic(Time.deltaTime);
        
            if (Input.GetKeyDown(KeyCode.T))
            {
                rubik.transform.rotation = new Quaternion(0, 0, 0, 1);
                rubik.transform.RotateAround(Vector3.zero, Vector3.up, 90);
                
            }
        }
    }
}
