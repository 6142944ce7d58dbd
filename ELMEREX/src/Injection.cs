/*
 * Serializable pair of a name and a GameObject, so Unity can store it in serialized fields.
 */
using UnityEngine;

[System.Serializable]
public class Injection
{
    public string name;
    public GameObject value;
}
