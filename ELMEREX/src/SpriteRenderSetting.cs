/*
 * Applies the configured size to this object's SpriteRenderer on start and adds a BoxCollider;
 * every Set call adds another collider.
 */
using UnityEngine;

public class SpriteRenderSetting : MonoBehaviour
{
    public Vector2 size;

    void Start()
    {
        Set();
    }

    public void Set()
    {
        var spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        spriteRenderer.size = size;
        spriteRenderer.gameObject.AddComponent<BoxCollider>();
    }
}
