using UnityEngine;
namespace ELMEREX{public class NetLoadingRoot:UIViewRoot{public Transform Loading;float Speed=4.6f;protected override void Awake(){}protected override void Update(){if(Loading!=null&&Loading.gameObject.activeInHierarchy){Loading.Rotate(Vector3.forward,-Speed);}}}}
