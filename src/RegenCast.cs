using UnityEngine;

/// <summary>
/// Heals its character steadily for timeOfAction seconds, then goes. CardsActiveManager resets the
/// time when the spell is cast again.
/// </summary>
public class RegenCast : MonoBehaviour
{
    public CharacterInfo character;
    public float timeOfAction;

    // Life restored per second while the cast lasts.
    private const float lifePerSecond = 10f;

    void Update()
    {
        character.currentLifePoints += lifePerSecond * Time.deltaTime;
        timeOfAction -= Time.deltaTime;
        if (timeOfAction <= 0)
        {
            Destroy(this);
        }
    }
}
