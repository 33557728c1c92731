using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Exposes a public array of Image components and has no behaviour of its own.
/// </summary>
public class CfSpecialMoveIcon : MonoBehaviour
{
    public Image[] specialIcon;
}
