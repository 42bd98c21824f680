/*
 * Exposes the sibling SpriteRenderer's sprite as a property, fetching the renderer on every get
 * and set.
 */
using UnityEngine;

/// <summary>
/// SBlock顶层
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
[ExecuteInEditMode]
public class SBlockTopRenderer : MonoBehaviour
{
    public Sprite sprite
    {
        get { return this.GetComponent<SpriteRenderer>().sprite; }
        set { this.GetComponent<SpriteRenderer>().sprite = value; }
    }
}
