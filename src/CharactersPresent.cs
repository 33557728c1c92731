/*
 * Runs a short versus screen before a fight. Awake spawns posed copies of both fighters from
 * globalInfo at two anchors, with the enemy mirrored, and reads the enemy type from the first
 * campaign save slot into FightInventory. It also fills the name and class labels, tinted by
 * class. Update slides both anchors toward their targets while fightDelay counts down. It then
 * destroys the display objects once and loads fightScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CharactersPresent : MonoBehaviour
{
    public GlobalInfo globalInfo;
    public RuntimeAnimatorController poseAnim;
    [Scene]public string fightScene;

    public Transform playerPos;
    public Transform playerMoveTo;
    public Transform enemyPos;
    public Transform enemyMoveTo;

    public bool fightIsLaunched;
    public float fightDelay;
    GameObject pl;
    GameObject en;
    public Text playerName;
    public Text playerClass;
    public ParticleSystem playerParticles;
    public Gradient playerGradient;
    public Text enemyName;
    public Text enemyClass;
    public ParticleSystem enemyParticles;
    public Gradient enemyGradient;
    public Color[] classColor;
    public GameObject canvas;
    private void Awake()
    {

        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        // Only campaign slot 0 is read.
        SaveCell data = SaveManager.Instance.saveData.campainSaver[0];
        GameObject player = Instantiate(globalInfo.p1CharStorage.characterPrefab, playerPos, false);
        player.transform.localPosition = Vector3.zero;
        player.transform.localEulerAngles = Vector3.zero;
        // The display copies lose HitBoxesScript, have poseAnim in place of their usual animator
        // controller, and have their weapons hidden.
        Destroy(player.GetComponent<HitBoxesScript>());
        player.GetComponent<Animator>().runtimeAnimatorController = poseAnim;
        player.GetComponent<WeaponActivator>().EnableBothWeapons(false);
        GameObject enemy = Instantiate(globalInfo.p2CharStorage.characterPrefab, enemyPos, false);
        enemy.transform.localPosition = Vector3.zero;
        enemy.transform.localEulerAngles = Vector3.zero;
        Destroy(enemy.GetComponent<HitBoxesScript>());
        enemy.GetComponent<Animator>().runtimeAnimatorController = poseAnim;
        // Negating z scale, as in (1,1,1) becoming (1,1,-1), together with the 180° turn about Y
        // mirrors the enemy to face the player.
        enemy.transform.localScale = new Vector3(enemy.transform.localScale.x, enemy.transform.localScale.y, enemy.transform.localScale.z * -1);
        enemy.transform.localEulerAngles = Vector3.up * 180;
        enemy.GetComponent<WeaponActivator>().EnableBothWeapons(false);
        pl = player;
        en = enemy;
        // enemyesType is indexed by [difficulty, battle]; for example, activeDifficulty 1 and
        // idBattle 3 read enemyesType[1,3].
        FightInventory.Instance.enemyType = (MapLocationInfo.EnemyType)data.enemyesType[data.activeDifficulty, data.idBattle];
        playerName.text = FightInventory.Instance.player.character.characterName;
        playerClass.text = FightInventory.Instance.player.fighterClass.ToString();
        // classColor is indexed by the class enum's integer value, so it needs an entry for every
        // class in use.
        playerClass.color = classColor[(int)FightInventory.Instance.player.fighterClass];
        playerParticles.startColor = classColor[(int)FightInventory.Instance.player.fighterClass];
        playerGradient.EndColor = classColor[(int)FightInventory.Instance.player.fighterClass];

        enemyName.text = FightInventory.Instance.enemy.character.characterName;
        enemyClass.text = FightInventory.Instance.enemy.fighterClass.ToString();
        enemyClass.color = classColor[(int)FightInventory.Instance.enemy.fighterClass];
        enemyParticles.startColor = classColor[(int)FightInventory.Instance.enemy.fighterClass];
        // The enemy tints the gradient's start colour while the player tints the end colour.
        enemyGradient.StartColor = classColor[(int)FightInventory.Instance.enemy.fighterClass];
    }
    private void Start()
    {
        canvas.SetActive(true);
    }
    // Update is called once per frame
    void Update()
    {
        if (!fightIsLaunched)
        {
            // Rotations are reapplied every frame, so they stay at these facings whatever else
            // changes them.
            pl.transform.localEulerAngles = Vector3.zero;
            en.transform.localEulerAngles = Vector3.up * 180;
            // A rate of 1.5 * deltaTime is an easing move that covers about 2.5% of the remaining
            // gap per frame at 60 fps.
            playerPos.position = Vector3.Lerp(playerPos.position, playerMoveTo.position, Time.deltaTime * 1.5f);
            enemyPos.position = Vector3.Lerp(enemyPos.position, enemyMoveTo.position, Time.deltaTime * 1.5f);
            fightDelay -= Time.deltaTime;
        }
        // fightIsLaunched makes this run once, and a fightDelay that starts at zero or below
        // launches on the first frame.
        if(fightDelay <= 0 && !fightIsLaunched)
        { 
            Destroy(pl);
            Destroy(en);
            Destroy(playerParticles.gameObject);
            Destroy(enemyParticles.gameObject);
            fightIsLaunched = true;
            SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
            // LoadScene uses single mode, so fightScene replaces the loaded scenes.
            SceneManager.LoadScene(fightScene);
        }
    }
}
