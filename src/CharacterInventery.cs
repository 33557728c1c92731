using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Exposes a CharacterInfo and an isPlayer flag as public fields, with no behaviour of its own.
/// </summary>
public class CharacterInventery : MonoBehaviour
{
    public bool isPlayer;
    public CharacterInfo character;
}
