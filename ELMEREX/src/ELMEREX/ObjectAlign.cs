/*
 * Arranges the active transforms in Objs in one horizontal row, each Width wide with InternalH
 * between them. Inactive entries are skipped and leave no gap, and y and z come from this object's
 * local position.
 */
using UnityEngine;namespace ELMEREX{public class ObjectAlign:MonoBehaviour{public enum AlignStyle{Left,Center,Right}public float InternalH;
/// <summary>
/// Center example with Width 100 and gap 20: four active give len 180 and x -180, -60, 60, 180,
/// while three give -120, 0, 120, centred on zero rather than this object's x.
/// </summary>
public Transform[]Objs;public AlignStyle Style;public float Width,Height;[ContextMenu("Excute")]public void Align(){int numActiveObj=0;for (int i = 0; i < Objs.Length; i++){if (Objs[i].gameObject.activeInHierarchy)numActiveObj++;}if(numActiveObj==0)return;var width=Width;var height=Height;var pos=transform.localPosition;int multiple=numActiveObj%2;switch(Style){case AlignStyle.Center:
if(multiple==0){int halfObj=numActiveObj/2;float len=(halfObj-1)*(InternalH+width)+(InternalH+width)/2f;Vector3 beginPos=new Vector3(-len,pos.y,pos.z);int historyObj=0;for (int i = 0; i < Objs.Length; i++){if(!Objs[i].gameObject.activeInHierarchy)continue;Objs[i].transform.localPosition=beginPos+new Vector3(historyObj*(width+InternalH),0f,0f);historyObj++;}}
else{int halfObj=(numActiveObj-1)/2;float len=halfObj*width+halfObj*InternalH;Vector3 beginPos=new Vector3(-len,pos.y,pos.z);int historyObj=0;for (int i = 0; i < Objs.Length; i++){if(!Objs[i].gameObject.activeInHierarchy)continue;Objs[i].transform.localPosition=beginPos+new Vector3(historyObj*(width+InternalH),0f,0f);historyObj++;}}break;case AlignStyle.Left:{Vector3 beginPos=new Vector3(pos.x+width/2f,pos.y,pos.z);
// Left puts the first centre half a Width right of this object's x. Right moves nothing.
int historyObj=0;for (int i = 0; i < Objs.Length; i++){if(!Objs[i].gameObject.activeInHierarchy)continue;Objs[i].transform.localPosition=beginPos+new Vector3(historyObj*(width+InternalH),0f,0f);historyObj++;}}break;case AlignStyle.Right:break;default:break;}}}}
