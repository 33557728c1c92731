using UnityEngine;

/// <summary>
/// On the Vampiric projectile's hit particle: flies back to the caster and goes. The heal itself is
/// CardsActiveManager.VempiricHeal.
/// </summary>
public class VampiricCast : MonoBehaviour
{
    public Transform target;

    void Update()
    {
        transform.position = Vector3.Lerp(transform.position, target.position, Time.deltaTime * 5);
        if (Vector3.Distance(transform.position, target.position) < 0.1f)
        {
            Destroy(gameObject);
        }
    }
}
