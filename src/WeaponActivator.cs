/*
 * Switches the two weapon objects on or off, together or one at a time. Calling EnableBothWeapons
 * with no argument hides both.
 */
using UnityEngine;

public class WeaponActivator : MonoBehaviour
{
    public GameObject rightWeapon;


    public GameObject leftWeapon;

    public void EnableBothWeapons(bool on = false)
    {
        rightWeapon.SetActive(on);
        leftWeapon.SetActive(on);
    }

    public void EnableRightWeapon(bool on)
    {
        rightWeapon.SetActive(on);
    }

    public void EnableLeftWeapon(bool on)
    {
        leftWeapon.SetActive(on);
    }
}
