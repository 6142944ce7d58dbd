using UnityEngine;using UnityEngine.UI;
namespace ELMEREX{public class NetTipsRoot:UIViewRoot{public GameObject Win1,Win2,Button;public Text Content;public Transform Loading;float Speed=4.6f;protected override void Awake(){}protected override void Update(){if(Loading!=null&&Loading.gameObject.activeInHierarchy){Loading.Rotate(Vector3.forward,-Speed);}}}}
