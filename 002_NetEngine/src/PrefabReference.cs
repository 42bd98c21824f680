/*
 * A MonoBehaviour whose only member is an empty Reset.
 */
using UnityEngine;

public class PrefabReference : MonoBehaviour
{
    private void Reset()
    {

    }
}
