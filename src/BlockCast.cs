using UnityEngine;

/// <summary>
/// For card.value seconds its character has no colliders, so the opponent's hits do not land; then
/// the block's effect (destroyPart, registered by BlockEffect) and the cast go.
/// </summary>
public class BlockCast : MonoBehaviour
{
    public CharacterInfo character;
    public CardInfo card;
    public GameObject destroyPart;

    private float timeLeft;

    void Awake()
    {
        UFE.OnMove += OnMove;
    }

    void OnDestroy()
    {
        UFE.OnMove -= OnMove;
    }

    void Start()
    {
        timeLeft = card.value;
    }

    void Update()
    {
        Block();
        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0)
        {
            Destroy(destroyPart);
            Destroy(this);
        }
    }

    // Every move restores the fighters' hit boxes (FighterCardStats.OnMove), so they are taken away again.
    void OnMove(MoveInfo move, CharacterInfo player)
    {
        Block();
    }

    void Block()
    {
        ControlsScript controls = character == UFE.GetPlayer1() ? UFE.GetPlayer1ControlsScript() : UFE.GetPlayer2ControlsScript();
        foreach (HitBox hitBox in controls.GetComponentInChildren<HitBoxesScript>().hitBoxes)
        {
            hitBox.collisionType = CollisionType.noCollider;
        }
    }
}
