/*
 * Awake fills flags with every Flag found on this object and its children, replacing any list set
 * in the inspector.
 */
using UnityEngine;

public class AllFlags : MonoBehaviour {

    public Flag[] flags;

    private void Awake()
    {
        flags = GetComponentsInChildren<Flag>();
    }
}
