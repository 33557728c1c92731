/*
 * Sets up and runs one fight on the UFE engine. Awake takes the ability and spell cards from
 * FightInventory and writes default health and gauge into both character storages. It puts each
 * side's first two spells into the last two attack-move slots, reads the first campaign save cell,
 * additively loads the arena scene and subscribes to UFE events. When the game begins it gives
 * both fighters FighterCardStats filled from their ability cards, and it passes each move to
 * CardsActiveManager. When the game ends it records whether player 1 won and destroys the spell
 * moves. Every frame it loops the stage music and, once a fighter is dead, turns off both
 * fighters' hit boxes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FightManager : MonoBehaviour
{
    [Header("Player")]
    public List<CardInfo> playerSpells = new List<CardInfo>();
    public List<CardInfo> playerAbilities = new List<CardInfo>();
    public GlobalInfo globalInfo;
    public CardsActiveManager activeCardsManager;
    /// <summary>
    /// Set by OnGameEnds: true when player 1 is the winner.
    /// </summary>
    public bool winFight;
    public GameObject ufe;
    private SaveCell saveCell;
    /// <summary>
    /// Rounded gauge cost of player spell 0 and spell 1, written by LoadSpells, so the array needs
    /// at least two entries.
    /// </summary>
    public int[] gaugeCoast;
    /// <summary>
    /// Clip of each player spell, read back after the field copy in LoadSpells; enemyAnimations
    /// does the same for the enemy.
    /// </summary>
    public AnimationClip[] playerAnimations = new AnimationClip[2];
    

    [Header("Enemy")]
    public List<CardInfo> enemySpells = new List<CardInfo>();
    public List<CardInfo> enemyAbilities = new List<CardInfo>();
    public AnimationClip[] enemyAnimations = new AnimationClip[2];

    /// <summary>
    /// Seconds left until the stage music is started again.
    /// </summary>
    public float clipLenght;

    private AudioSource audioSource;

    /// <summary>
    /// Guards OnGameBegin so card stats are applied to the fighters only once.
    /// </summary>
    public bool statsIsAdded;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        LoadStats();
        LoadSpells();
        // Must be assigned before StartGame, which reads the arena name from saveCell; Start and
        // Update also read musicVolume from it.
        saveCell = SaveManager.Instance.saveData.campainSaver[0];
        StartGame();
        // Time.timeScale persists across scene loads, so the fight sets it back to normal speed
        // here.
        Time.timeScale = 1;
        // Subscribed in Awake and removed in OnDestroy, so the static UFE events stop calling this
        // component once it is destroyed.
        UFE.OnGameBegin += OnGameBegin;
        UFE.OnMove += OnMove;
        UFE.OnGameEnds += OnGameEnds;
    }

    private void OnDestroy()
    {
        UFE.OnGameBegin -= OnGameBegin;
        UFE.OnMove -= OnMove;
        UFE.OnGameEnds -= OnGameEnds;
    }

    private void Start()
    {
        // The volume is the saved music volume doubled. PlayOneShot does not loop, so Update
        // starts the clip again when clipLenght runs out.
        audioSource.PlayOneShot(globalInfo.stages[0].music, saveCell.musicVolume*2);
        clipLenght = globalInfo.stages[0].music.length;
    }

    private void Update()
    {
        // Counts down scaled time. For example, with a 90 s clip the countdown reaches 0 after 90
        // s of frames, and the clip is started again and the countdown reset.
        clipLenght -= Time.deltaTime;
        if (clipLenght <= 0)
        {
            audioSource.PlayOneShot(globalInfo.stages[0].music, saveCell.musicVolume*2);
            clipLenght = globalInfo.stages[0].music.length;
        }
        
        
        // Once either fighter is dead, both fighters' hit boxes lose their collider, radius and
        // visibility, so neither side's boxes can collide any more.
        if (UFE.gameRunning)
        {
            if (UFE.GetPlayer1ControlsScript().isDead || UFE.GetPlayer2ControlsScript().isDead)
            {
                foreach (HitBox hitBox in UFE.GetPlayer1ControlsScript().GetComponentInChildren<HitBoxesScript>().hitBoxes)
                {
                    hitBox.collisionType = CollisionType.noCollider;
                    hitBox.radius = 0;
                    hitBox.defaultVisibility = false;
                }
                foreach (HitBox hitBox in UFE.GetPlayer2ControlsScript().GetComponentInChildren<HitBoxesScript>().hitBoxes)
                {
                    hitBox.collisionType = CollisionType.noCollider;
                    hitBox.radius = 0;
                    hitBox.defaultVisibility = false;
                }
            }
        }
    }

    private void FixedUpdate()
    {
        // Repeats the Update teardown on every physics step, including steps that run between two
        // frames.
        if (UFE.gameRunning)
        {
            if (UFE.GetPlayer1ControlsScript().isDead || UFE.GetPlayer2ControlsScript().isDead)
            {
                foreach (HitBox hitBox in UFE.GetPlayer1ControlsScript().GetComponentInChildren<HitBoxesScript>().hitBoxes)
                {
                    hitBox.collisionType = CollisionType.noCollider;
                    hitBox.radius = 0;
                    hitBox.defaultVisibility = false;
                }
                foreach (HitBox hitBox in UFE.GetPlayer2ControlsScript().GetComponentInChildren<HitBoxesScript>().hitBoxes)
                {
                    hitBox.collisionType = CollisionType.noCollider;
                    hitBox.radius = 0;
                    hitBox.defaultVisibility = false;
                }
            }
        }
    }

    private void LateUpdate()
    {
        // LateUpdate runs after every Update of the frame, so hit box changes made by any Update
        // in this frame are cleared again.
        if (UFE.gameRunning)
        {
            if (UFE.GetPlayer1ControlsScript().isDead || UFE.GetPlayer2ControlsScript().isDead)
            {
                foreach (HitBox hitBox in UFE.GetPlayer1ControlsScript().GetComponentInChildren<HitBoxesScript>().hitBoxes)
                {
                    hitBox.collisionType = CollisionType.noCollider;
                    hitBox.radius = 0;
                    hitBox.defaultVisibility = false;
                }
                foreach (HitBox hitBox in UFE.GetPlayer2ControlsScript().GetComponentInChildren<HitBoxesScript>().hitBoxes)
                {
                    hitBox.collisionType = CollisionType.noCollider;
                    hitBox.radius = 0;
                    hitBox.defaultVisibility = false;
                }
            }
        }
    }

    /// <summary>
    /// Additive scene loads finish in a later frame, so the UFE object is activated only after a
    /// frame end. After a second frame end, the tutorial flag calls UFE.FireRoundBegins with round
    /// 0.
    /// </summary>
    IEnumerator LoadLightmaps()
    {
        yield return new WaitForEndOfFrame();
        ufe.SetActive(true);
        yield return new WaitForEndOfFrame();

        if (saveCell.battleTutor)
        {
            UFE.FireRoundBegins(0);
        }

        // The arena is looked up as in StartGame. GetSceneByName only finds the scene once it has
        // loaded, and making it the active scene makes Unity use its lighting settings.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(saveCell.arenas[saveCell.locationsId[saveCell.activeDifficulty, saveCell.idBattle]]));
    }

    IEnumerator UltraOptimization()
    {
        yield return new WaitForEndOfFrame();

        Destroy(FindObjectOfType<LegacyNetworkMultiplayerAPI>());
        Destroy(FindObjectOfType<RemotePlayerController>());
        Destroy(FindObjectOfType<LocalPlayerController>());
        Destroy(FindObjectOfType<NullMultiplayerAPI>());
        Destroy(FindObjectOfType<NetworkView>());
    }

    /// <summary>
    /// Gives each fighter a FighterCardStats component, reusing one that is already present, and
    /// fills it from that side's ability cards. It then links the two components so each can read
    /// the other's stats. SetStats adds onto the stats, so statsIsAdded keeps a later game-begin
    /// event from adding the card bonuses a second time.
    /// </summary>
    void OnGameBegin(CharacterInfo player1, CharacterInfo player2, StageOptions stage)
    {
        if (!statsIsAdded)
        {
            FighterCardStats myStats = null;
            if (UFE.GetPlayer1ControlsScript().gameObject.GetComponent<FighterCardStats>() == null)
            {
                myStats = UFE.GetPlayer1ControlsScript().gameObject.AddComponent<FighterCardStats>();
            }
            else
            {
                myStats = UFE.GetPlayer1ControlsScript().gameObject.GetComponent<FighterCardStats>();
            }

            // These fields are set in the same call as AddComponent. A newly added component runs
            // Start only later, and Start reads character and fighterObject and adds the collected
            // health bonus.
            myStats.character = UFE.GetPlayer1();
            myStats.opponent = UFE.GetPlayer2();
            myStats.fighterObject = UFE.GetPlayer1ControlsScript().gameObject;


            // Null entries are skipped. Each card adds onto the stat it names, so two health cards
            // stack.
            foreach (CardInfo card in playerAbilities)
            {
                if (card != null)
                {
                    myStats.SetStats(card);
                }
            }

            FighterCardStats opponentStats = null;
            if (UFE.GetPlayer2ControlsScript().gameObject.GetComponent<FighterCardStats>() == null)
            {
                opponentStats = UFE.GetPlayer2ControlsScript().gameObject.AddComponent<FighterCardStats>();
            }
            else
            {
                opponentStats = UFE.GetPlayer2ControlsScript().gameObject.GetComponent<FighterCardStats>();
            }
            opponentStats.character = UFE.GetPlayer2();
            opponentStats.opponent = UFE.GetPlayer1();
            opponentStats.fighterObject = UFE.GetPlayer2ControlsScript().gameObject;
            foreach (CardInfo card in enemyAbilities)
            {
                if (card != null)
                {
                    opponentStats.SetStats(card);
                }
            }

            // The cross links let each side's OnMove read the other's burst when it sets the
            // opponent's gauge gain.
            myStats.opponentStats = opponentStats;
            opponentStats.opponentStats = myStats;

            statsIsAdded = true;
        }
    }

    /// <summary>
    /// The additive load keeps this scene, with the manager and the UFE object, alive next to the
    /// arena. The coroutine waits for the arena before activating the UFE object and the arena
    /// scene.
    /// </summary>
    private void StartGame()
    {
        // For example, activeDifficulty 1 and idBattle 3 take locationsId[1, 3] as the index into
        // arenas, and that entry gives the scene name.
        SceneManager.LoadScene(saveCell.arenas[saveCell.locationsId[saveCell.activeDifficulty, saveCell.idBattle]], LoadSceneMode.Additive);
        StartCoroutine(LoadLightmaps());
    }

    void OnGameEnds(CharacterInfo winner, CharacterInfo loser)
    {
        // Only player 1 can count as a win.
        winFight = winner == UFE.GetPlayer1();
        Clean();
    }

    /// <summary>
    /// Both characters start from the same default health and gauge from GoogleSheetVariables, so
    /// differences between the fighters come only from their cards.
    /// </summary>
    public void LoadStats()
    {
        playerAbilities = FightInventory.Instance.playerAbilities;
        enemyAbilities = FightInventory.Instance.enemyAbilities;
        globalInfo.p1CharStorage.lifePoints = GoogleSheetVariables.Instance._googleSheetCharacterDefault.HEALTH;
        globalInfo.p2CharStorage.lifePoints = GoogleSheetVariables.Instance._googleSheetCharacterDefault.HEALTH;
        globalInfo.p1CharStorage.maxGaugePoints = GoogleSheetVariables.Instance._googleSheetCharacterDefault.GAUGE;
        globalInfo.p2CharStorage.maxGaugePoints = GoogleSheetVariables.Instance._googleSheetCharacterDefault.GAUGE;
    }

    /// <summary>
    /// Destroys the last two attack moves of each side, which are the slots LoadSpells filled.
    /// lastSize comes from player 1's array and is also used for player 2, so both arrays must have
    /// the same length and at least two entries.
    /// </summary>
    public void Clean()
    {
        int lastSize = globalInfo.p1CharStorage.moves[0].attackMoves.Length;
        Destroy(globalInfo.p1CharStorage.moves[0].attackMoves[lastSize - 1]);
        Destroy(globalInfo.p1CharStorage.moves[0].attackMoves[lastSize - 2]);
        Destroy(globalInfo.p2CharStorage.moves[0].attackMoves[lastSize - 1]);
        Destroy(globalInfo.p2CharStorage.moves[0].attackMoves[lastSize - 2]);
    }


    /// <summary>
    /// Player spells 0 and 1 go into the second-to-last and last attack-move slots of move set 0,
    /// bound to Button5 and Button6. The enemy gets the same layout. A missing or null spell leaves
    /// an empty MoveInfo in its slot.
    /// </summary>
    public void LoadSpells()
    {
        playerSpells = FightInventory.Instance.playerSpells;
        enemySpells = FightInventory.Instance.enemySpells;
        // lastSize is taken from player 1 only. For example, with 10 attack moves, slots 8 and 9
        // receive the spells for both sides.
        int lastSize = globalInfo.p1CharStorage.moves[0].attackMoves.Length;

        // Fresh containers take the card's values, so renaming and rebinding buttons below leaves
        // the card's own MoveInfo untouched. Reference fields are still shared with it.
        MoveInfo[] movesInfo = new MoveInfo[2] { new MoveInfo(), new MoveInfo() };

        if (playerSpells.Count >= 1)
        {
            // A null card takes the else branch and leaves an empty move in the slot.
            if (playerSpells[0])
            {
                // The clip is also kept in playerAnimations and assigned again after the field
                // copy, so the final slot entry carries the card's clip.
                movesInfo[0].animationClip = playerAnimations[0] = playerSpells[0].moveActiveCard.animationClip;
                movesInfo[0] = CopyComponent(playerSpells[0].moveActiveCard, movesInfo[0]);
                // Player clones get the _Copy suffix; enemy clones below keep the name the copy
                // already has.
                movesInfo[0].name = playerSpells[0].moveActiveCard.name + "_Copy";
                movesInfo[0].buttonExecution = new ButtonPress[] { ButtonPress.Button5 };
                globalInfo.p1CharStorage.moves[0].attackMoves[lastSize - 2] = movesInfo[0];
                // The cost is rounded to the nearest whole gauge point, for example 24.6 becomes
                // 25. Only player spells record a cost.
                gaugeCoast[0] = Mathf.RoundToInt(playerSpells[0].moveActiveCard.gaugeRequired);
                globalInfo.p1CharStorage.moves[0].attackMoves[lastSize - 2].animationClip = playerAnimations[0];
                Debug.Log(globalInfo.p1CharStorage.moves[0].attackMoves[lastSize - 2].animationClip);
            }
            else
            {
                globalInfo.p1CharStorage.moves[0].attackMoves[lastSize - 2] = new MoveInfo();
            }
        }
        else
        {
            globalInfo.p1CharStorage.moves[0].attackMoves[lastSize - 2] = new MoveInfo();
        }

        if (playerSpells.Count >= 2)
        {
            if (playerSpells[1])
            {
                movesInfo[1].animationClip = playerAnimations[1] = playerSpells[1].moveActiveCard.animationClip;
                movesInfo[1] = CopyComponent(playerSpells[1].moveActiveCard, movesInfo[1]);
                movesInfo[1].name = playerSpells[1].moveActiveCard.name + "_Copy";
                movesInfo[1].buttonExecution = new ButtonPress[] { ButtonPress.Button6 };
                globalInfo.p1CharStorage.moves[0].attackMoves[lastSize - 1] = movesInfo[1];
                gaugeCoast[1] = Mathf.RoundToInt(playerSpells[1].moveActiveCard.gaugeRequired);
                globalInfo.p1CharStorage.moves[0].attackMoves[lastSize - 1].animationClip = playerAnimations[1];
                Debug.Log(globalInfo.p1CharStorage.moves[0].attackMoves[lastSize - 1].animationClip);
            }
            else
            {
                globalInfo.p1CharStorage.moves[0].attackMoves[lastSize - 1] = new MoveInfo();
            }
        }
        else
        {
            globalInfo.p1CharStorage.moves[0].attackMoves[lastSize - 1] = new MoveInfo();
        }


        // инициализация - инфа о ударах



        MoveInfo[] enemyMovesInfo = new MoveInfo[2] { new MoveInfo(), new MoveInfo() };

        // Enemy spells follow the player layout, with Button5 and Button6 on the last two slots,
        // but record no gauge cost and get no name suffix.
        if (enemySpells.Count >= 1)
        {
            if (enemySpells[0])
            {
                enemyMovesInfo[0].animationClip = enemyAnimations[0] = enemySpells[0].moveActiveCard.animationClip;
                enemyMovesInfo[0] = CopyComponent(enemySpells[0].moveActiveCard, enemyMovesInfo[0]);
                enemyMovesInfo[0].buttonExecution = new ButtonPress[] { ButtonPress.Button5 };
                globalInfo.p2CharStorage.moves[0].attackMoves[lastSize - 2] = enemyMovesInfo[0];
                globalInfo.p2CharStorage.moves[0].attackMoves[lastSize - 2].animationClip = enemyAnimations[0];
            }
            else
            {
                globalInfo.p2CharStorage.moves[0].attackMoves[lastSize - 2] = new MoveInfo();
            }
        }
        else
        {
            globalInfo.p2CharStorage.moves[0].attackMoves[lastSize - 2] = new MoveInfo();
        }

        if (enemySpells.Count >= 2)
        {
            if (enemySpells[1])
            {
                enemyMovesInfo[1].animationClip = enemyAnimations[1] = enemySpells[1].moveActiveCard.animationClip;
                enemyMovesInfo[1] = CopyComponent(enemySpells[1].moveActiveCard, enemyMovesInfo[1]);
                enemyMovesInfo[1].buttonExecution = new ButtonPress[] { ButtonPress.Button6 };
                globalInfo.p2CharStorage.moves[0].attackMoves[lastSize - 1] = enemyMovesInfo[1];
                globalInfo.p2CharStorage.moves[0].attackMoves[lastSize - 1].animationClip = enemyAnimations[1];
            }
            else
            {
                globalInfo.p2CharStorage.moves[0].attackMoves[lastSize - 1] = new MoveInfo();
            }
        }
        else
        {
            globalInfo.p2CharStorage.moves[0].attackMoves[lastSize - 1] = new MoveInfo();
        }
    }

    /// <summary>
    /// Every UFE move by either fighter is handed to CardsActiveManager together with the character
    /// that made it.
    /// </summary>
    private void OnMove(MoveInfo move, CharacterInfo player)
    {
        activeCardsManager.CastSpell(move, player);
    }


    /// <summary>
    /// Uses reflection to copy each public field of original onto copy and returns copy. Properties
    /// such as name and non-public fields are not copied. The copy is shallow, so arrays and
    /// objects such as hits stay shared with the original.
    /// </summary>
    private MoveInfo CopyComponent(MoveInfo original, MoveInfo copy)
    {
        FieldInfo[] fields = original.GetType().GetFields();
        foreach (FieldInfo field in fields)
        {
            field.SetValue(copy, field.GetValue(original)); // копируем новый объект в данные
        }
        return copy;
    }
}
