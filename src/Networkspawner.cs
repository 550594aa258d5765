/*
 * A MonoBehaviour with an empty Start that adds no behaviour.
 */
using UnityEngine;

public class Networkspawner : MonoBehaviour
{
    void Start() {
        
    }
}
