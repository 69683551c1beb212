/*
 * Component with an empty Awake; it does nothing at runtime.
 */
using UnityEngine;

public class LoopManager : MonoBehaviour
{

    void Awake()
    {
    }
}
