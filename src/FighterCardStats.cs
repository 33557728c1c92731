/*
 * Holds one fighter's card bonuses and applies them during the fight. FightManager adds it to both
 * fighters, fills it through SetStats and links it to the opponent's component. On Start it adds
 * the health bonus to the character and records each hit box's collision type. Each frame it
 * regenerates health up to the maximum, or turns the hit boxes off once this fighter has no health
 * left or the round is over. On every UFE move it restores the hit boxes, then either raises
 * damage on this fighter's own plain moves or may dodge the opponent's.
 */
using UnityEngine;
using BraroLia.Localization;
/// <summary>
/// Скрипт, который будет у каждого игрока. Содержит информацию о параметров в сражениях.
/// </summary>
public class FighterCardStats : MonoBehaviour
{
    /// <summary>
    /// Update compares this with player 1 to decide which side to read, and OnMove compares it with
    /// the character that moved.
    /// </summary>
    public CharacterInfo character;
    public GameObject fighterObject;
    public CharacterInfo opponent;
    /// <summary>
    /// Linked by FightManager. OnMove adds its burst to the opponent-side gauge gain.
    /// </summary>
    public FighterCardStats opponentStats;

    [Header("Stats")]
    public float burst;
    /// <summary>
    /// Percent compared against a 0 to 99 roll for each of this fighter's plain moves.
    /// </summary>
    public float criticalChance; // шанс криты
    /// <summary>
    /// Percent compared against a 0 to 99 roll for each opponent move.
    /// </summary>
    public float dodge; // УКЛОНЕНИЕ
    /// <summary>
    /// Added once to character.lifePoints in Start.
    /// </summary>
    public int health;
    /// <summary>
    /// Added to the base damage of every hit, multiplied by 1.5 on a critical.
    /// </summary>
    public int damage;
    /// <summary>
    /// Health per second, added on top of a base of 0.5.
    /// </summary>
    public float regeneration; //регенирация здоровья

    private FightInventory inventory;


    private HitBoxesScript hitBoxes;
    /// <summary>
    /// The same array object the hit box script holds. OnMove assigns it back to the script before
    /// restoring the entries.
    /// </summary>
    public HitBox[] defaultHitBoxes;
    public CollisionType[] defaulHitType;

    public bool isRoundPlaying;

    private void Awake()
    {
        inventory = FightInventory.Instance;
        // Starts as playing; after this only the round events change it.
        isRoundPlaying = true;
        // Subscribed in Awake and removed in OnDestroy, so the static UFE events stop reaching a
        // destroyed component.
        UFE.OnMove += OnMove;
        UFE.OnRoundEnds += OnRoundEnds;
        UFE.OnRoundBegins += OnRoundBegins;
    }

    private void OnDestroy()
    {
        UFE.OnMove -= OnMove;
        UFE.OnRoundEnds -= OnRoundEnds;
        UFE.OnRoundBegins -= OnRoundBegins;
    }

    private void Start()
    {
        // For a component FightManager has just added, this runs after all cards were applied, so
        // the whole bonus counts. For example, 1000 life points with two +100 health cards becomes
        // 1200.
        character.lifePoints += health;
        hitBoxes = fighterObject.GetComponentInChildren<HitBoxesScript>();
        defaultHitBoxes = hitBoxes.hitBoxes;
        // Turning boxes off changes this shared array's entries, so the collision types are copied
        // here as enum values for OnMove to restore.
        defaulHitType = new CollisionType[defaultHitBoxes.Length];
        for (int i = 0; i < defaulHitType.Length; i++)
        {
            defaulHitType[i] = defaultHitBoxes[i].collisionType;
        }
    }

    private void OnRoundEnds(CharacterInfo winner, CharacterInfo loser)
    {
        isRoundPlaying = false;
    }
    private void OnRoundBegins(int roundNumber)
    {
        isRoundPlaying = true;
    }

    private void Update()
    {
        // Any character other than player 1 is treated as player 2.
        if (character == UFE.GetPlayer1())
        {
            if (UFE.GetPlayer1().currentLifePoints <= 0 || !isRoundPlaying)
            {
                foreach (HitBox hitBox in hitBoxes.hitBoxes)
                {
                    hitBox.collisionType = CollisionType.noCollider;
                    hitBox.radius = 0;
                    hitBox.defaultVisibility = false;
                }

                // The hit box script is also disabled. OnMove enables it again only while both
                // fighters live and the round is on.
                fighterObject.GetComponentInChildren<HitBoxesScript>().enabled = false;
            }
            else if (!UFE.GetPlayer1ControlsScript().isDead)
            {
                // Heals regeneration + 0.5 per second while below maximum, then clamps to the
                // maximum. For example, regeneration 1.5 at 60 fps adds 2/60, about 0.033, per
                // frame.
                if(UFE.GetPlayer1().currentLifePoints < UFE.GetPlayer1().lifePoints) UFE.GetPlayer1().currentLifePoints += (regeneration + 0.5f) * Time.deltaTime;
                if (UFE.GetPlayer1().currentLifePoints > UFE.GetPlayer1().lifePoints) UFE.GetPlayer1().currentLifePoints = UFE.GetPlayer1().lifePoints;
            } 
        }
        else
        {
            if (UFE.GetPlayer2().currentLifePoints <= 0 || !isRoundPlaying)
            {
                foreach (HitBox hitBox in hitBoxes.hitBoxes)
                {
                    hitBox.collisionType = CollisionType.noCollider;
                    hitBox.radius = 0;
                    hitBox.defaultVisibility = false;
                }
                fighterObject.GetComponentInChildren<HitBoxesScript>().enabled = false;
            }
            else if (!UFE.GetPlayer2ControlsScript().isDead)
            {
                if (UFE.GetPlayer2().currentLifePoints < UFE.GetPlayer2().lifePoints) UFE.GetPlayer2().currentLifePoints += (regeneration + 0.5f) * Time.deltaTime;
                if (UFE.GetPlayer2().currentLifePoints > UFE.GetPlayer2().lifePoints) UFE.GetPlayer2().currentLifePoints = UFE.GetPlayer2().lifePoints;
            }
        }
    }

    /// <summary>
    /// Adds the card's value to the stat named by its code, so values accumulate over calls. Health
    /// and damage are truncated to int, so a value of 12.7 adds 12. Unknown codes are ignored.
    /// </summary>
    public void SetStats(CardInfo card)
    {
        switch (card.CardLocalCode)
        {
            case "CARD_HEALTH":
                health += (int)card.value;
                break;
            case "CARD_DAMAGE":
                damage += (int)card.value;
                break;
            case "CARD_DODGE":
                dodge += card.value;
                break;
            case "CARD_REGENERATION":
                regeneration += card.value;
                break;
            case "CARD_BURST":
                burst += card.value;
                break;
            case "CARD_CRITICALCHANCE":
                criticalChance += card.value;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Both fighters' components receive every move; player tells who made it. Each move first
    /// restores this fighter's hit boxes and their script from the last dodge or disable. Radius
    /// is 0.5, or 0.8 for body colliders, and only the first 16 boxes are visible.
    /// </summary>
    private void OnMove(MoveInfo move, CharacterInfo player)
    {
        // Restoring the boxes and applying cards happens only while both fighters are alive and
        // the round is on; otherwise this fighter's hit boxes are switched off.
        if (UFE.GetPlayer1().currentLifePoints > 0 && UFE.GetPlayer2().currentLifePoints > 0 && isRoundPlaying)
        {
            hitBoxes.hitBoxes = defaultHitBoxes;
            hitBoxes.enabled = true;
            for (int i = 0; i < defaulHitType.Length; i++)
            {
                hitBoxes.hitBoxes[i].collisionType = defaulHitType[i];
                if (hitBoxes.hitBoxes[i].collisionType != CollisionType.bodyCollider)
                {
                    hitBoxes.hitBoxes[i].radius = 0.5f;
                }
                else
                {
                    hitBoxes.hitBoxes[i].radius = 0.8f;
                }
                if (i < 16)
                {
                    hitBoxes.hitBoxes[i].defaultVisibility = true;
                }
                else
                {
                    hitBoxes.hitBoxes[i].defaultVisibility = false;
                }
            }
            // Moves for which CardWithMove returns a card skip the damage and dodge logic below.
            CardInfo card = FindObjectOfType<CardsActiveManager>().CardWithMove(move, player);
            if (card == null)
            {
                if (player == character)
                {
                    if (move != null && move.hits.Length > 0)
                    {
                        // One roll per move, so all its hits share the result. The int bounds give
                        // 0 to 99, so criticalChance 25 succeeds on rolls 0 to 25, which is 26 of
                        // 100.
                        float chance = Random.Range(0, 100);
                        bool critSuccess = criticalChance >= chance;
                        foreach (Hit hit in move.hits)
                        {
                            // Each strength has a fixed base plus the damage bonus, and blocking
                            // takes a third. For example, Medium with damage 10 on a critical
                            // gives 75 + 15 = 90 on hit and 30 on block. Strengths not listed keep
                            // their existing values.
                            hit.damageType = DamageType.Points;
                            switch (hit.hitStrength)
                            {
                                case HitStrengh.Weak:
                                    hit.damageOnHit = 65 + (damage * (critSuccess ? 1.5f : 1.0f));
                                    hit.damageOnBlock = hit.damageOnHit / 3;
                                    break;
                                case HitStrengh.Medium:
                                    hit.damageOnHit = 75 + (damage * (critSuccess ? 1.5f : 1.0f));
                                    hit.damageOnBlock = hit.damageOnHit / 3;
                                    break;
                                case HitStrengh.Heavy:
                                    hit.damageOnHit = 80 + (damage * (critSuccess ? 1.5f : 1.0f));
                                    hit.damageOnBlock = hit.damageOnHit / 3;
                                    break;
                                case HitStrengh.Crumple:
                                    hit.damageOnHit = 60 + (damage * (critSuccess ? 1.5f : 1.0f));
                                    hit.damageOnBlock = hit.damageOnHit / 3;
                                    break;
                                case HitStrengh.Custom1:
                                    hit.damageOnHit = 60 + (damage * (critSuccess ? 1.5f : 1.0f));
                                    hit.damageOnBlock = hit.damageOnHit / 3;
                                    break;
                                case HitStrengh.Custom2:
                                    hit.damageOnHit = 70 + (damage * (critSuccess ? 1.5f : 1.0f));
                                    hit.damageOnBlock = hit.damageOnHit / 3;
                                    break;
                                case HitStrengh.Custom3:
                                    hit.damageOnHit = 80 + (damage * (critSuccess ? 1.5f : 1.0f));
                                    hit.damageOnBlock = hit.damageOnHit / 3;
                                    break;
                            }
                            // The alert is raised once for each hit of the move.
                            if (critSuccess)
                            {
                                UFE.FireAlert(LANRIDORLocalization.Instance.GetText("DOUBLEDAMAGE"), player);
                            }
                            // Recomputed for each hit, so the last hit decides the gauge gains.
                            // For example, 90 damage with burst 2 gives 90/20 + 2 = 6.5 to the
                            // mover, and 9 plus opponentStats.burst to the opponent.
                            move.gaugeGainOnHit = (hit.damageOnHit / 20) + burst;
                            move.opGaugeGainOnHit = (hit.damageOnHit / 10) + opponentStats.burst;
                        }
                    }
                }
                else
                {
                    // Here this fighter is the target: one dodge roll per opponent move, on the
                    // same 0 to 99 scale as the critical roll.
                    if (move != null && move.hits.Length > 0)
                    {
                        float chance = Random.Range(0, 100);
                        bool dodgeSuccess = dodge >= chance;
                        if (dodgeSuccess)
                        {
                            UFE.FireAlert(LANRIDORLocalization.Instance.GetText("MISS"), player);
                            // Only the collision type is cleared; radius and visibility stay. The
                            // next move handled here while both fighters live restores the boxes.
                            foreach (HitBox hitBox in hitBoxes.hitBoxes)
                            {
                                hitBox.collisionType = CollisionType.noCollider;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            foreach (HitBox hitBox in hitBoxes.hitBoxes)
            {
                hitBox.collisionType = CollisionType.noCollider;
                hitBox.radius = 0;
                hitBox.defaultVisibility = false;
            }
        }
    }
}
