/*
 * Plain serializable containers with public fields only, so a serializer can fill them by field
 * name. CARD_BEAM through CARD_WEAPONSTRIKE match the CardLocalCode strings that CastSpell
 * switches on.
 */
using System;
using UnityEngine;

[Serializable]
public class GoogleSheetCardValues
{
    /// <summary>
    /// None of these six card names has a case in CastSpell.
    /// </summary>
    public float CARD_BURST;
    public float CARD_CRITICALCHANCE;
    public float CARD_DAMAGE;
    public float CARD_DODGE;
    public float CARD_HEALTH;
    public float CARD_REGENERATION;

    public float CARD_BEAM;
    public float CARD_BLOCK;
    public float CARD_BOLT;
    public float CARD_HEAL;
    public float CARD_REGEN;
    public float CARD_SHIELD;
    public float CARD_STRIKE;
    public float CARD_THORNS;
    public float CARD_VAMPIRIC;
    public float CARD_WEAPONSTRIKE;

    
}

[Serializable]
public class GoogleSheetShopItems
{
    public int[] PASSIVE;
    public int[] ACTIVE;
    public int levelPricePassive;
    public int levelPriceActive;
}

[Serializable]
public class GoogleSheetCharacterDefault {

    public int HEALTH;
    public int GAUGE;
    public int DAMAGE_WEAK;
    public int DAMAGE_MEDIUM;
    public int DAMAGE_HEAVY;
    public int DAMAGE_CRUMPLE;
    public int DAMAGE_CUSTOM1;
    public int DAMAGE_CUSTOM2;
    public int DAMAGE_CUSTOM3;
    public int DODGE;
    public int CRIT;
    public int BURST_IN;
    public int BURST_OUT;
    /// <summary>
    /// REGEN is the only non-integer character default.
    /// </summary>
    public float REGEN;

}
[Serializable]
public class GoogleSheetShopCharacter
{
    public int CHARACTER;
}
