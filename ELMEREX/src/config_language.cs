/*
 * One text row: value is found by KeyId, and Comment is carried alongside.
 */
using UnityEngine;
using System;
using ELMEREX;

//多语言
[System.Serializable]
public class config_language {
	public string KeyId;
	public string Comment;
	public string value;
}
