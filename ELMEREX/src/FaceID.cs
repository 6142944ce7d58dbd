/*
 * Unity component that stores one integer id on its GameObject.
 */
using UnityEngine;

public class FaceID : MonoBehaviour
{
    public int id;

}
