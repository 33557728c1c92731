using UnityEngine;

/// <summary>
/// Colours a UI element from StartColor to EndColor.
/// </summary>
public class Gradient : MonoBehaviour
{
    public Color StartColor = Color.white;
    public Color EndColor = Color.white;
}
