/*
 * Serializable view row: view name, presenter name, bundle and bundle name, sorting layers and
 * orders in layer.
 */
using UnityEngine;
using System;
using ELMEREX;

[System.Serializable]
public class config_view {
	public string view_name;
	public string present;
	public string bundle;
	public string bundle_name;
	public string[] sorting_layer;
	public int[] order_in_layer;
	
}
