/*
 * Network loading overlay. Awake registers Instance and hides the overlay, Show opens it with the
 * spinner revealed a second later, Hide closes it, and Update spins the spinner.
 */
using UnityEngine;
namespace ELMEREX{public class NetLoading:MonoBehaviour{public GameObject Anim,Collider;public static NetLoading Instance;public static bool isOpen=false;Transform _trans;Vector3 _v=new Vector3(0,0,-8);void Awake(){Anim.SetActive(true);Collider.SetActive(true);Instance=this;gameObject.SetActive(false);_trans=Anim.transform.Find("Loading");}public void Show(){isOpen=true;Anim.SetActive(false);
			// Cancelling first makes repeated Show calls restart the delay instead of stacking.
			gameObject.SetActive(true);CancelInvoke("ShowAnim");Invoke("ShowAnim",1f);}public void Hide(){isOpen=false;gameObject.SetActive(false);}void ShowAnim(){Anim.SetActive(true);}void Update(){if(Anim.activeInHierarchy){_trans.Rotate(_v);}}}}
