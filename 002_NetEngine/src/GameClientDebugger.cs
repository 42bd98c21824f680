/*
 * Keeps its GameObject alive across scene loads and does nothing else.
 */
using UnityEngine;

public class GameClientDebugger : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }

}
