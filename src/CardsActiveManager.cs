/*
 * Applies the effect of a card when a fighter casts the move bound to it. CastSpell finds the card
 * in FightManager's player or enemy spell list by move name and raises an alert with the card
 * name. It then switches on CardLocalCode: damage cards write the card value into the move's hits
 * and projectiles, Heal adds life directly, and the other codes attach cast components to the
 * caster's controls object. A handler on UFE.OnHit, subscribed in Awake and removed in OnDestroy,
 * heals the hitter whenever a "Vampiric" move lands.
 */
using UnityEngine;

public class CardsActiveManager : MonoBehaviour
{
    public CharacterInfo characterCast;
    void Awake()
    {
        // Добавляем вампиризм 
        UFE.OnHit += VempiricHeal;
    }
    void OnDestroy()
    {
        // Unsubscribing from the static event stops it calling into a destroyed manager.
        UFE.OnHit -= VempiricHeal;
    }
    /// <summary>
    /// Drain amount of the last Vampiric cast.
    /// </summary>
    float value;


    #region CARDS 
    public void CastSpell(MoveInfo move,CharacterInfo character)
    {
        // Returns null for moves that are not bound to a card, and such casts are ignored; codes
        // with no case below are ignored as well.
        CardInfo card = CardWithMove(move,character);
        if(card != null)
        {
            UFE.FireAlert(card.cardName, character);
            switch (card.CardLocalCode)
            {
                case "CARD_HEAL":
                    Heal(character,card);
                    break;
                case "CARD_REGEN":
                    Regen(move, character, card);
                    break;
                case "CARD_SHIELD":
                    Shield(move, character, card);
                    break;
                case "CARD_THORNS":
                    Thorns(character, card);
                    break;
                case "CARD_BLOCK":
                    Block(character, card);
                    break;
                case "CARD_VAMPIRIC":
                    Vampiric(character, card, move);
                    break;
                case "CARD_BEAM":
                    Beam(move, card);
                        break;
                case "CARD_BOLT":
                    SetMoveDamage(move, card);
                    break;
                case "CARD_STRIKE":
                    SetMoveDamage(move, card);
                    break;
                case "CARD_WEAPONSTRIKE":
                    SetMoveDamage(move, card);
                    break;
            }
        }
    }
    public void SetMoveDamage(MoveInfo move,CardInfo card)
    {
        // Card value overwrites the move's own damage. For example, value 30 sets every hit and
        // projectile on the move to 30, and that stays on the MoveInfo for later uses.
        if (move.hits.Length > 0)
        {
            foreach (Hit hit in move.hits)
            {
                hit.damageOnHit = card.value;
            }
        }
        if (move.projectiles.Length > 0)
        {
            foreach (Projectile pr in move.projectiles)
            {
                pr.damageOnHit = card.value;
            }
        }
    }
    public CardInfo CardWithMove(MoveInfo move , CharacterInfo character)
    {
        if (move != null)
        {
            // Player 1 is looked up in playerSpells and anyone else in enemySpells. The first card
            // whose moveActiveCard has the same moveName wins, and null slots are skipped.
            if (character == UFE.GetPlayer1())
            {
                // FindObjectOfType searches the scene on every call.
                foreach (CardInfo card in FindObjectOfType<FightManager>().playerSpells)
                {
                    if(card != null)
                    if (card.moveActiveCard.moveName == move.moveName)
                    {
                        return card;
                    }
                }

            }
            else
            {
                foreach (CardInfo card in FindObjectOfType<FightManager>().enemySpells)
                {
                    if (card != null)
                        if (card.moveActiveCard.moveName == move.moveName)
                        {
                            return card;
                        }
                }
            }
        }
        return null;
    }
    void Heal(CharacterInfo character, CardInfo card)
    {
        // Life is raised by the full card value, and no upper limit is applied here.
        character.currentLifePoints += card.value;
    }
    void Thorns(CharacterInfo character, CardInfo card)
    {
        if (character == UFE.GetPlayer1())
        {
            // Each cast adds another ThornsCast without checking for an existing one. The
            // component is given the opponent's controls and character as its enemy.
            ThornsCast castThorns = UFE.GetPlayer1ControlsScript().gameObject.AddComponent<ThornsCast>();
            castThorns.enemy = UFE.GetPlayer2ControlsScript();
            castThorns.enemyChar = UFE.GetPlayer2();
            castThorns.card = card;
        }
        else
        {
            ThornsCast castThorns = UFE.GetPlayer2ControlsScript().gameObject.AddComponent<ThornsCast>();
            castThorns.enemy = UFE.GetPlayer1ControlsScript();
            castThorns.enemyChar = UFE.GetPlayer1();
            castThorns.card = card;
        }
    }
    void Regen(MoveInfo move, CharacterInfo character, CardInfo card)
    {
        // The first particle effect lasts as long as the regeneration, for example 5 for a card
        // value of 5.
        move.particleEffects[0].particleEffect.duration = card.value;
        if (character == UFE.GetPlayer1())
        {
            // Only one RegenCast is kept per fighter: the first cast adds it, and later casts only
            // set timeOfAction back to the card value.
            if (UFE.GetPlayer1ControlsScript().gameObject.GetComponent<RegenCast>() == null)
            {
                var castReg = UFE.GetPlayer1ControlsScript().gameObject.AddComponent<RegenCast>();
                castReg.character = character;
                castReg.timeOfAction = card.value;
            }
            UFE.GetPlayer1ControlsScript().gameObject.GetComponent<RegenCast>().timeOfAction = card.value;
        }
        else
        {
            if (UFE.GetPlayer2ControlsScript().gameObject.GetComponent<RegenCast>() == null)
            {
                var castReg =   UFE.GetPlayer2ControlsScript().gameObject.AddComponent<RegenCast>();
                castReg.character = character;
                castReg.timeOfAction = card.value;
            }
            UFE.GetPlayer2ControlsScript().gameObject.GetComponent<RegenCast>().timeOfAction = card.value;
        }
    }
    void Shield(MoveInfo move, CharacterInfo character, CardInfo card)
    {
        if (character == UFE.GetPlayer1())
        {
            // Like Thorns, every cast adds a new ShieldCast to the caster's controls object.
            ShieldCast castShield = UFE.GetPlayer1ControlsScript().gameObject.AddComponent<ShieldCast>();
            castShield.character = character;
            castShield.card = card;
        }
        else
        { 
            ShieldCast castShield = UFE.GetPlayer2ControlsScript().gameObject.AddComponent<ShieldCast>();
            castShield.character = character;
            castShield.card = card;
        }

    }
    void Block(CharacterInfo character, CardInfo card)
    {
        if (character == UFE.GetPlayer1())
        {
            BlockCast castBlock = UFE.GetPlayer1ControlsScript().gameObject.AddComponent<BlockCast>();
            castBlock.character = character;
            castBlock.card = card;
        }
        else
        {
            BlockCast castBlock = UFE.GetPlayer2ControlsScript().gameObject.AddComponent<BlockCast>();
            castBlock.character = character;
            castBlock.card = card;
        }

    }
    void Beam(MoveInfo move, CardInfo card)
    {
        if (move.hits.Length > 0)
        {
            foreach (Hit hit in move.hits)
            {
                hit.damageOnHit = card.value;
            }
        }
        if (move.projectiles.Length > 0)
        {
            foreach (Projectile pr in move.projectiles)
            {
                pr.damageOnHit = card.value;
            }
        }
    }
    void Vampiric(CharacterInfo character, CardInfo card , MoveInfo move)
    {
        // The move must have at least one projectile, and its hit particle must carry a
        // VampiricCast. Damage is the same whether the hit lands or is blocked.
        move.projectiles[0].damageOnHit = card.value;
        move.projectiles[0].damageOnBlock = card.value;
        characterCast = character;
        value = card.value;
        if (character == UFE.GetPlayer1())
        {
            Transform target = UFE.GetPlayer1ControlsScript().transform;
            // The hit particle is aimed at the caster's own transform.
            move.projectiles[0].hitEffects.hitParticle.GetComponent<VampiricCast>().target = target;
        }
        else
        {
            Transform target = UFE.GetPlayer2ControlsScript().transform;
            move.projectiles[0].hitEffects.hitParticle.GetComponent<VampiricCast>().target = target;
        }

    }
    /// <summary>
    /// Heals the hitter by its Vampiric card's value whenever a move named exactly "Vampiric" hits.
    /// </summary>
    void VempiricHeal(HitBox strokeHitBox,MoveInfo move,CharacterInfo hitter)
    {
        if (move != null)
        {
            if (move.moveName == "Vampiric")
            {
                // The hitter's card must be found, or the .value access throws. Since Vampiric set
                // the projectile damage to the same value, a card of 15 deals 15 and heals the
                // hitter 15 per hit.
                hitter.currentLifePoints += CardWithMove(move, hitter).value;
                
            }
        }
    }
    #endregion
}
