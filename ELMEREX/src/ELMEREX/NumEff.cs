/*
 * Sets a number, floats it up 120 units over two seconds, and fades every child graphic after 1.5
 * seconds.
 */
using DG.Tweening;using UnityEngine;using UnityEngine.UI;
namespace ELMEREX{public class NumEff:MonoBehaviour{public ImageFont Num;void Start(){}public void Play(int num){Num.SetNum(num);
            transform.DOLocalMoveY(transform.localPosition.y+120f,2f);
            Invoke("StartFade",1.5f);}
            void StartFade(){Graphic[]childObjs=GetComponentsInChildren<Graphic>();
            // Each fade's callback destroys the object, so the first to finish removes it.
            for (int i = 0; i < childObjs.Length; i++){childObjs[i]
                    .DOFade(0,0.51f).OnComplete(()=>{Destroy(gameObject);});}}}}
