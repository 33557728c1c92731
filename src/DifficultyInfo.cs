using UnityEngine;

/// <summary>
/// State of one difficulty's campaign map in the menu.
/// </summary>
public class DifficultyInfo : MonoBehaviour
{
    public bool isOpen;
    public bool isActive;
    public int battleComplited;
    public MainManager.Difficulty difficulty;
    public GameObject lockedImage;
}
