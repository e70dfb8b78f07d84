using UnityEngine;

public enum WeaponType
{
    cañon,
    mortero
}

/// <summary>
/// A cannon or a mortar: loaded with one cannonball, it fires it at its target.
/// </summary>
public class ShootableComponent : MonoBehaviour
{
    private const float BULLET_SPEED = 10f;

    public WeaponType weaponType;

    // The team's crosshair for the cannon, the other car for the mortar.
    [SerializeField] private Transform target;

    private bool isLoaded;

    public bool IsLoaded => isLoaded;

    /// <summary>
    /// False when the weapon was already loaded.
    /// </summary>
    public bool ReloadWeapon()
    {
        if (isLoaded)
        {
            return false;
        }

        isLoaded = true;
        return true;
    }

    public void ShootWeapon()
    {
        if (!isLoaded)
        {
            return;
        }

        isLoaded = false;
        AudioManager.Instance.Play(weaponType == WeaponType.cañon ? AudioManager.CANNON_SHOOT : AudioManager.MORTERO_SHOOT);

        GameObject bullet = BulletPool.Instance.GetObject();
        bullet.transform.position = transform.position;
        bullet.GetComponent<Rigidbody>().velocity = (target.position - transform.position).normalized * BULLET_SPEED;
    }
}
