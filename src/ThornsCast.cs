using UnityEngine;

/// <summary>
/// Each hit the enemy lands on this fighter costs the enemy card.value life; casts stack.
/// </summary>
public class ThornsCast : MonoBehaviour
{
    public ControlsScript enemy;
    public CharacterInfo enemyChar;
    public CardInfo card;

    void Awake()
    {
        UFE.OnHit += OnHit;
    }

    void OnDestroy()
    {
        UFE.OnHit -= OnHit;
    }

    void OnHit(HitBox strokeHitBox, MoveInfo move, CharacterInfo hitter)
    {
        if (hitter == enemyChar)
        {
            enemyChar.currentLifePoints -= card.value;
        }
    }
}
