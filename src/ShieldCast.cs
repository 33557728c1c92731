/*
 * Refunds hit damage to one character up to card.value in all: LateUpdate records its life each
 * frame, and each UFE.OnHit adds back the drop since then, clamped to the cap's remainder.
 */
using UnityEngine;

/// <summary>
/// Gives back the life its character loses to hits, up to card.value in all, then goes.
/// </summary>
public class ShieldCast : MonoBehaviour
{
    public CharacterInfo character;
    public CardInfo card;

    private float absorbed;
    private float lifeBefore;

    void Awake()
    {
        UFE.OnHit += OnHit;
    }

    void OnDestroy()
    {
        UFE.OnHit -= OnHit;
    }

    void LateUpdate()
    {
        lifeBefore = character.currentLifePoints;
    }

    void OnHit(HitBox strokeHitBox, MoveInfo move, CharacterInfo hitter)
    {
        if (hitter == character)
        {
            return;
        }
        // With card.value 30 and 25 absorbed, a 10-point drop refunds 5 and the shield goes.
        float taken = Mathf.Min(lifeBefore - character.currentLifePoints, card.value - absorbed);
        if (taken > 0)
        {
            character.currentLifePoints += taken;
            absorbed += taken;
        }
        lifeBefore = character.currentLifePoints;
        if (absorbed >= card.value)
        {
            Destroy(this);
        }
    }
}
