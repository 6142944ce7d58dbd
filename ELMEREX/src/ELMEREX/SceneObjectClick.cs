/*
 * Turns left mouse presses into click callbacks for a 3D object. Get attaches or reuses the
 * component and sets the camera, layer mask and handler. Update then raycasts from the pointer on
 * each frame in which a press begins.
 */
using System;
using UnityEngine;

namespace ELMEREX
{
    public class SceneObjectClick : MonoBehaviour
    {
        public Camera Cam;
        public LayerMask Mask;



        public Action<GameObject> OnClick;

        public object param;

        public static SceneObjectClick Get(GameObject go, Camera cam,LayerMask mask,Action<GameObject> onClick = null)
        {
            var com = Util.AddMissingComponent<SceneObjectClick>(go);
            com.Cam = cam;
            com.Mask = mask;
            com.OnClick = onClick;

            return com;
        }

        void Update()
        {
            // Presses over UI are ignored, and nothing runs until both a camera and a handler are
            // set.
            if(Cam!=null&&OnClick!=null&&Input.GetMouseButtonDown(0)&&!GameUtil.IsPointerOverUIObject())
            {
                RaycastHit hit;
                var ray = Cam.ScreenPointToRay(Input.mousePosition);
                if(Physics.Raycast(ray,out hit,2000,Mask))
                {
                    var collider = GetComponentInChildren<BoxCollider>();
                    // Only a hit on the first BoxCollider found on this object or its children
                    // counts, so other colliders in the mask never fire OnClick.
                    if(collider!=null&&collider.gameObject==hit.collider.gameObject)
                    {
                        OnClick(hit.collider.gameObject);
                    }
                }
            }
        }
    }
}
