/*
 * Builds in memory all the data that the scene builders in Scenes read. The constructor fills one
 * GlobalInfo with one stage and one language, makes the placeholder effect objects, expands the
 * sixteen card codes into one CardInfo per code and level, makes eleven fighters and builds the
 * card prefab. The effect objects must exist before the cards are built, because Spell puts them
 * into the active cards' moves. The spells cache is a field initializer, so it is ready before the
 * constructor body calls Card.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's assets as the host holds them: one GlobalInfo, the card catalogue (every card code at
/// every level), the fighters with their moves and prefabs, and blank placeholders for art and sound.
/// </summary>
public class GameAssets
{
    /// <summary>
    /// The position of a code in its array becomes its ability enum value in Card. For example,
    /// CARD_BURST at index 2 becomes PassiveAbilityAttack value 2, so reordering these arrays
    /// changes which ability a card has.
    /// </summary>
    public static readonly string[] PassiveAttack = { "CARD_DAMAGE", "CARD_CRITICALCHANCE", "CARD_BURST" };
    public static readonly string[] PassiveDefense = { "CARD_HEALTH", "CARD_DODGE", "CARD_REGENERATION" };
    public static readonly string[] ActiveAttack = { "CARD_STRIKE", "CARD_WEAPONSTRIKE", "CARD_BOLT", "CARD_BEAM", "CARD_VAMPIRIC" };
    public static readonly string[] ActiveDefense = { "CARD_HEAL", "CARD_REGEN", "CARD_SHIELD", "CARD_THORNS", "CARD_BLOCK" };
    /// <summary>
    /// Fighter passes each name's index modulo 3 as the class. KAI, RUNA, BRAN and ZANE get class
    /// 0, MIRA, TARO, LENA and IVOR get class 1, and ODIN, VERA and NIKA get class 2.
    /// </summary>
    public static readonly string[] FighterNames = { "KAI", "MIRA", "ODIN", "RUNA", "TARO", "VERA", "BRAN", "LENA", "ZANE", "IVOR", "NIKA" };

    public GlobalInfo globalInfo = new GlobalInfo { name = "GlobalInfo" };
    public CardInfo[] cards;
    public FighterManager[] fighters;
    public GameObject cardPrefab, blockEffect, regenEffect, vampiricParticle, particle;
    /// <summary>
    /// Eight 60-second clips named theme0 to theme7; MainScene hands them to MainManager as the
    /// arena themes.
    /// </summary>
    public AudioClip[] clips = Enumerable.Range(0, 8).Select(i => Clip("theme" + i, 60)).ToArray();

    public GameAssets()
    {
        globalInfo.stages = new[] { new StageOptions { stageName = "Arena" } };
        globalInfo.languages = new[] { new LanguageOptions() };
        particle = Engine.Asset(new GameObject("particle"));
        particle.AddComponent<ParticleSystem>();
        blockEffect = Engine.Asset(new GameObject("blockEffect"));
        blockEffect.AddComponent<BlockEffect>();
        regenEffect = Engine.Asset(new GameObject("regenEffect"));
        regenEffect.AddComponent<ParticleSystem>();
        vampiricParticle = Engine.Asset(new GameObject("vampiricParticle"));
        vampiricParticle.AddComponent<VampiricCast>();
        cards = PassiveAttack.Concat(PassiveDefense).Concat(ActiveAttack).Concat(ActiveDefense)
            .SelectMany(code => Enum.GetValues(typeof(CardInfo.Level)).Cast<CardInfo.Level>().Select(level => Card(code, level))).ToArray();
        // Index i picks class i % 3, so the classes repeat in the order 0, 1, 2 along
        // FighterNames.
        fighters = FighterNames.Select((n, i) => Fighter(n, (FighterManager.FighterClass)(i % 3))).ToArray();
        // Runs while Scenes.assets may still be unset, since Register receives this object only
        // after the constructor returns.
        cardPrefab = Scenes.CardPrefab();
    }

    public static AudioClip Clip(string name, float length = 1) => new AudioClip { name = name, length = length };
    public static Texture2D Blank(string name) => new Texture2D(64, 64) { name = name };
    /// <summary>
    /// A 64 by 64 blank texture used whole, with its pivot at the centre and 100 pixels per unit.
    /// </summary>
    public static Sprite Sprite(string name) => UnityEngine.Sprite.Create(Blank(name), new Rect(0, 0, 64, 64), Vector2.one * 0.5f, 100);

    readonly System.Collections.Generic.Dictionary<string, MoveInfo> spells = new System.Collections.Generic.Dictionary<string, MoveInfo>();

    /// <summary>
    /// Derives every card property from which of the four code arrays holds the code, and uses the
    /// level only for the name and the level field. For example, CARD_BOLT at one level is named
    /// "CARD_BOLT_" plus the level name and is an active attack card whose move is the shared Bolt
    /// spell.
    /// </summary>
    CardInfo Card(string code, CardInfo.Level level)
    {
        // A code is passive if it is in either passive array and attack if it is in either attack
        // array, so the two flags pick exactly one of the four arrays.
        bool passive = PassiveAttack.Contains(code) || PassiveDefense.Contains(code);
        bool attack = PassiveAttack.Contains(code) || ActiveAttack.Contains(code);
        CardInfo card = new CardInfo
        {
            name = code + "_" + level,
            CardLocalCode = code,
            cardIcon = Blank(code),
            level = level,
            usingType = passive ? CardInfo.UsingType.Passive : CardInfo.UsingType.Active,
            abilityType = attack ? CardInfo.AbilityType.Attack : CardInfo.AbilityType.Defense,
            descriptionShort = "", description = ""
        };
        string title = code.Substring(5);
        // Only the ability field matching the card's kind is set, from the code's index in its own
        // array.
        if (passive && attack) card.passiveAbilityAttack = (CardInfo.PassiveAbilityAttack)Array.IndexOf(PassiveAttack, code);
        if (passive && !attack) card.passiveAbilityDefense = (CardInfo.PassiveAbilityDefense)Array.IndexOf(PassiveDefense, code);
        if (!passive && attack) card.activeAbilityAttack = (CardInfo.ActiveAbilityAttack)Array.IndexOf(ActiveAttack, code);
        if (!passive && !attack) card.activeAbilityDefense = (CardInfo.ActiveAbilityDefense)Array.IndexOf(ActiveDefense, code);
        // Passive cards get no move; active cards at every level point to the same cached
        // MoveInfo.
        if (!passive) card.moveActiveCard = Spell(code, attack);
        return card;
    }

    /// <summary>One spell move per card code, shared by its levels; its name is the card's ability.</summary>
    MoveInfo Spell(string code, bool attack)
    {
        // The first level of a code builds the move; later levels reuse it.
        if (spells.TryGetValue(code, out MoveInfo move)) return move;
        // Turns the code into a title-case name: CARD_BEAM gives "B" plus "eam", that is "Beam".
        // CARD_WEAPONSTRIKE is spelled out so that it keeps its inner capital.
        string moveName = code == "CARD_WEAPONSTRIKE" ? "WeaponStrike" : code.Substring(5, 1) + code.Substring(6).ToLower();
        move = new MoveInfo { name = moveName, moveName = moveName, gaugeRequired = 30, animationClip = new AnimationClip { name = moveName } };
        // Strike moves carry a heavy hit, and bolt, beam and vampiric moves carry projectiles.
        // Regen and block moves carry a particle effect lasting 1 and 10 respectively. Heal,
        // shield and thorns keep only the base move.
        if (code == "CARD_STRIKE" || code == "CARD_WEAPONSTRIKE") move.hits = new[] { new Hit { hitStrength = HitStrengh.Heavy } };
        if (code == "CARD_BOLT" || code == "CARD_BEAM") move.projectiles = new[] { new Projectile { hitEffects = new HitTypeOptions { hitParticle = particle } } };
        if (code == "CARD_VAMPIRIC") move.projectiles = new[] { new Projectile { hitEffects = new HitTypeOptions { hitParticle = vampiricParticle } } };
        if (code == "CARD_REGEN") move.particleEffects = new[] { new MoveParticleEffect { particleEffect = new ParticleInfo { prefab = regenEffect, duration = 1 } } };
        if (code == "CARD_BLOCK") move.particleEffects = new[] { new MoveParticleEffect { particleEffect = new ParticleInfo { prefab = blockEffect, duration = 10 } } };
        // Stores the move in the cache and returns it in one expression.
        return spells[code] = move;
    }

    FighterManager Fighter(string nameModel, FighterManager.FighterClass fighterClass)
    {
        // Age is 20 plus the name's length, so KAI gets 23, except ODIN, who gets -1. A name of
        // even length makes the fighter female: MIRA, with four letters, is female and KAI is
        // male. Each fighter has a weak Punch on Button1, a heavy Kick on Button2 and two default
        // moves.
        CharacterInfo character = new CharacterInfo
        {
            name = nameModel, characterName = nameModel, profilePictureSmall = Blank(nameModel), age = nameModel == "ODIN" ? -1 : 20 + nameModel.Length,
            gender = nameModel.Length % 2 == 0 ? Gender.Female : Gender.Male, height = 180,
            moves = new[] { new MoveSetData { attackMoves = new[] {
                new MoveInfo { name = "Punch", moveName = "Punch", buttonExecution = new[] { ButtonPress.Button1 }, hits = new[] { new Hit { hitStrength = HitStrengh.Weak } } },
                new MoveInfo { name = "Kick", moveName = "Kick", buttonExecution = new[] { ButtonPress.Button2 }, hits = new[] { new Hit { hitStrength = HitStrengh.Heavy } } },
                new MoveInfo(), new MoveInfo() } } }
        };
        // Runs after the character's name is set, because FighterPrefab names the model after it
        // and links it back to this character.
        character.characterPrefab = Scenes.FighterPrefab(character);
        // Card slot arrays start empty: two passive attack, two passive defense, one active attack
        // and one active defense slot.
        return new FighterManager
        {
            name = nameModel, nameModel = nameModel, character = character, fighterClass = fighterClass,
            passiveCards = new FighterManager.CardSlots { attackCards = new CardInfo[2], defenseCards = new CardInfo[2] },
            activeCards = new FighterManager.CardSlots { attackCards = new CardInfo[1], defenseCards = new CardInfo[1] }
        };
    }
}
