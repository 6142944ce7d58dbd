/*
 * Invisible UI graphic: it fills an empty mesh, so it draws nothing yet still has a rect for
 * raycasts.
 */
using UnityEngine;
using UnityEngine.UI;

public class Empty4Raycast : MaskableGraphic
{
	
	protected Empty4Raycast() {
		useLegacyMeshGeneration = false;
	}
	
	protected override void OnPopulateMesh(VertexHelper toFill) {
		toFill.Clear();
	}
	
}
