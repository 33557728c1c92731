// Stand-in for the fighting-game engine asset (UFE and its types). A plain engine: it starts a game when its
// object is switched on, runs a move when the host presses a fighter's button, deals a move's damage, fires its
// events in its order and ends the game at zero life. Round 1 begins on its first frame. No physics, animation,
// AI or network.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public enum CollisionType { bodyCollider, hitCollider, noCollider, throwCollider }
public enum ButtonPress { Forward, Back, Up, Down, Button1, Button2, Button3, Button4, Button5, Button6, Button7, Button8 }
public enum HitStrengh { Weak, Medium, Heavy, Crumple, Custom1, Custom2, Custom3 }
public enum DamageType { Percentage, Points }
public enum Gender { Unknown, Male, Female }

[Serializable] public class HitBox { public CollisionType collisionType; public float radius; public bool defaultVisibility; }
[Serializable] public class Hit { public float damageOnHit; public float damageOnBlock; public DamageType damageType; public HitStrengh hitStrength; }
[Serializable] public class HitTypeOptions { public GameObject hitParticle; }
[Serializable] public class Projectile { public float damageOnHit; public float damageOnBlock; public HitTypeOptions hitEffects = new HitTypeOptions(); }
[Serializable] public class ParticleInfo { public GameObject prefab; public float duration; }
[Serializable] public class MoveParticleEffect { public ParticleInfo particleEffect = new ParticleInfo(); }
[Serializable] public class MoveSetData { public MoveInfo[] attackMoves = new MoveInfo[0]; }
[Serializable] public class StageOptions { public string stageName; public AudioClip music; }
[Serializable] public class LanguageOptions { public string round, finalRound, fight, firstHit, perfect, ko, timeOver, victory, combo; }
[Serializable] public class DebugOptions { public bool trainingMode; }

public class MoveInfo : ScriptableObject
{
    public string moveName;
    public Hit[] hits = new Hit[0];
    public Projectile[] projectiles = new Projectile[0];
    public MoveParticleEffect[] particleEffects = new MoveParticleEffect[0];
    public AnimationClip animationClip;
    public ButtonPress[] buttonExecution = new ButtonPress[0];
    public float gaugeRequired;
    public float gaugeGainOnHit;
    public float opGaugeGainOnHit;
}

public class CharacterInfo : ScriptableObject
{
    public string characterName;
    public Texture2D profilePictureSmall;
    public GameObject characterPrefab;
    public int lifePoints;
    public float currentLifePoints;
    public int maxGaugePoints;
    public float currentGaugePoints;
    public int age;
    public Gender gender;
    public float height;
    public MoveSetData[] moves = new MoveSetData[0];
}

public class GlobalInfo : ScriptableObject
{
    public CharacterInfo p1CharStorage, p2CharStorage, player1Character, player2Character;
    public StageOptions[] stages = new StageOptions[0];
    public bool music;
    public float musicVolume;
    public LanguageOptions[] languages = new LanguageOptions[0];
    public DebugOptions debugOptions = new DebugOptions();
    public bool p2CPUControl;
}

public class HitBoxesScript : MonoBehaviour { public HitBox[] hitBoxes = new HitBox[0]; }
public class ControlsScript : MonoBehaviour { public bool isDead; public CharacterInfo myInfo; }
public class LegacyNetworkMultiplayerAPI : MonoBehaviour { }
public class NullMultiplayerAPI : MonoBehaviour { }
public class LocalPlayerController : MonoBehaviour { }
public class RemotePlayerController : MonoBehaviour { }

public class UFE : MonoBehaviour
{
    public delegate void GameBeginHandler(CharacterInfo player1, CharacterInfo player2, StageOptions stage);
    public delegate void MoveHandler(MoveInfo move, CharacterInfo player);
    public delegate void HitHandler(HitBox strokeHitBox, MoveInfo move, CharacterInfo hitter);
    public delegate void EndHandler(CharacterInfo winner, CharacterInfo loser);
    public delegate void RoundBeginsHandler(int roundNumber);

    public static event GameBeginHandler OnGameBegin;
    public static event MoveHandler OnMove;
    public static event HitHandler OnHit;
    public static event EndHandler OnRoundEnds;
    public static event EndHandler OnGameEnds;
    public static event RoundBeginsHandler OnRoundBegins;

    public static GlobalInfo config;
    public static bool gameRunning;
    static ControlsScript player1, player2;
    static bool ended;
    bool roundBegun;

    /// <summary>The engine's settings and its victory screen, as the scene sets them.</summary>
    public GlobalInfo globalInfo;
    public GameObject victoryScreen;
    static GameObject screen;

    public static CharacterInfo GetPlayer1() => player1 ? player1.myInfo : null;
    public static CharacterInfo GetPlayer2() => player2 ? player2.myInfo : null;
    public static ControlsScript GetPlayer1ControlsScript() => player1;
    public static ControlsScript GetPlayer2ControlsScript() => player2;

    void OnEnable()
    {
        config = globalInfo;
        screen = victoryScreen;
        player1 = Spawn(config.p1CharStorage, -2);
        player2 = Spawn(config.p2CharStorage, 2);
        gameRunning = true;
        ended = false;
        roundBegun = false;
        Fire(OnGameBegin, GetPlayer1(), GetPlayer2(), config.stages.FirstOrDefault());
    }

    static ControlsScript Spawn(CharacterInfo info, float x)
    {
        GameObject fighter = Instantiate(info.characterPrefab);
        fighter.transform.position = new Vector3(x, 0, 0);
        ControlsScript controls = fighter.GetComponent<ControlsScript>() ?? fighter.AddComponent<ControlsScript>();
        controls.myInfo = info;
        info.currentLifePoints = info.lifePoints;
        info.currentGaugePoints = 0;
        return controls;
    }

    /// <summary>Round 1 begins on the engine's first frame, once the fighters' scripts have started.</summary>
    void Update()
    {
        if (!roundBegun) { roundBegun = true; FireRoundBegins(1); }
        CheckEnd();
    }

    void OnDestroy() => gameRunning = false;

    /// <summary>The host's input: the fighter (1 or 2) presses a button and the move bound to it runs.</summary>
    public static void PressButton(int player, ButtonPress button)
    {
        if (!gameRunning || ended) return;
        ControlsScript me = player == 1 ? player1 : player2, opponent = player == 1 ? player2 : player1;
        // Only the first move set is searched, and the first move whose buttonExecution holds this
        // one button is taken.
        MoveInfo move = me.myInfo.moves[0].attackMoves.FirstOrDefault(m => m && m.buttonExecution != null && m.buttonExecution.Contains(button));
        if (move == null || move.gaugeRequired > me.myInfo.currentGaugePoints) return;
        me.myInfo.currentGaugePoints -= move.gaugeRequired;
        Fire(OnMove, move, me.myInfo);
        foreach (MoveParticleEffect effect in move.particleEffects ?? new MoveParticleEffect[0])
            if (effect.particleEffect.prefab) Destroy(Instantiate(effect.particleEffect.prefab, me.transform), effect.particleEffect.duration);
        // Every hit and projectile lands at once on the opponent's first collider that isn't
        // noCollider, with no distance, timing or blocking check, so damageOnBlock is never used,
        // unlike UFE, which has blocking.
        foreach (Hit hit in move.hits ?? new Hit[0]) Land(me, opponent, move, hit.damageOnHit, null);
        foreach (Projectile projectile in move.projectiles ?? new Projectile[0]) Land(me, opponent, move, projectile.damageOnHit, projectile.hitEffects?.hitParticle);
    }

    static void Land(ControlsScript me, ControlsScript opponent, MoveInfo move, float damage, GameObject particle)
    {
        if (ended) return;
        HitBox box = opponent.GetComponentInChildren<HitBoxesScript>().hitBoxes.FirstOrDefault(b => b.collisionType != CollisionType.noCollider);
        if (box == null) return;
        // Damage is always taken as points, whatever the hit's damageType says, where UFE reads
        // the Percentage type as a share of the fighter's life.
        opponent.myInfo.currentLifePoints -= damage;
        me.myInfo.currentGaugePoints += move.gaugeGainOnHit;
        opponent.myInfo.currentGaugePoints += move.opGaugeGainOnHit;
        if (particle) Instantiate(particle).transform.position = opponent.transform.position;
        Fire(OnHit, box, move, me.myInfo);
        CheckEnd();
    }

    static void CheckEnd()
    {
        if (!gameRunning || ended || !player1 || !player2) return;
        ControlsScript loser = player1.myInfo.currentLifePoints <= 0 ? player1 : player2.myInfo.currentLifePoints <= 0 ? player2 : null;
        if (loser == null) return;
        // The first knockout ends the whole game: OnRoundEnds and OnGameEnds fire together and no
        // later round starts, where UFE plays rounds up to its configured count.
        ended = true;
        loser.isDead = true;
        CharacterInfo winner = loser == player1 ? GetPlayer2() : GetPlayer1();
        Fire(OnRoundEnds, winner, loser.myInfo);
        Fire(OnGameEnds, winner, loser.myInfo);
        if (screen) screen.SetActive(true);
    }

    public static void FireAlert(string alertMessage, CharacterInfo player) => Engine.Report("alert: " + alertMessage + " (" + player?.characterName + ")");
    /// <summary>A round's start fills each fighter's life to its lifePoints.</summary>
    public static void FireRoundBegins(int roundNumber)
    {
        foreach (ControlsScript player in new[] { player1, player2 }) if (player) player.myInfo.currentLifePoints = player.myInfo.lifePoints;
        Fire(OnRoundBegins, roundNumber);
    }
    public static void EndGame() => gameRunning = false;

    /// <summary>Calls each handler in the order they were added, but none of an object already destroyed.</summary>
    static void Fire(Delegate handlers, params object[] args)
    {
        if (handlers == null) return;
        foreach (Delegate handler in handlers.GetInvocationList())
        {
            // Unlike a plain C# event, a handler whose target is a destroyed UnityEngine.Object is
            // skipped rather than called, so a component destroyed without unsubscribing hears
            // nothing more.
            if (handler.Target is UnityEngine.Object target && !target) continue;
            try { handler.DynamicInvoke(args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }
}
