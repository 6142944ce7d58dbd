using UnityEngine;
namespace ELMEREX{public class NewMonoBehaviour:MonoBehaviour{void Start(){}}}
