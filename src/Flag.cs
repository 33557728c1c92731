using UnityEngine;

/// <summary>
/// One flag shown in the menu; AllFlags gathers them.
/// </summary>
public class Flag : MonoBehaviour
{
}
