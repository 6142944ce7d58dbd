/*
 * Holds an inspector-assigned array of GameObjects for other components.
 */
using UnityEngine;

public class ChildrenObj : MonoBehaviour {

    public GameObject[] objs;
}
