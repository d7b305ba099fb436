/*
 * Fires projectiles from a spawn point, limited by an ammo count and a cooldown timer. Each shot
 * copies range and damage onto the new projectile, resets the cooldown, spends one round and
 * refreshes the HUD ammo text.
 */
using UnityEngine;

public class WeaponController : MonoBehaviour
{
    [SerializeField]
    private WeaponProjectile projectile;
    [SerializeField]
    private Transform spawnPoint;
    [SerializeField]
    internal KeyCode shootKey;

    [SerializeField]
    private float range;
    [SerializeField]
    public float baseDamage;
    [SerializeField]
    internal float damage;

    public int baseAmmoMax;

    public int ammoCount;
    public int ammoMax;
    [SerializeField]
    private float reloadTimer;
    [SerializeField]
    private float reloadTime;

    [SerializeField]
    private float ammoRefilTimer;
    [SerializeField]
    private float ammoRefilTime;

    // Update is called once per frame
    void Update()
    {
        // The cooldown only counts down while ammo remains, so with zero ammo it stays frozen
        // until ammo is added.
        if (ammoCount > 0 && reloadTimer > 0)
        {
            reloadTimer -= Time.deltaTime;
        }
    }

    public void FireProjectile()
    {
        if (ammoCount == 0) { return; }

        if (reloadTimer <= 0f)
        {
            WeaponProjectile go = Instantiate(projectile, null);
            go.transform.position = spawnPoint.position;
            go.transform.rotation = spawnPoint.rotation;

            go.range = range;
            go.damage = damage;

            reloadTimer = reloadTime;

            ammoCount--;

            UIManager.Instance.UpdateAmmo();
        }
    }

    public void AddAmmo(int count)
    {
        ammoCount += count;
    }

    public void RefillAmmoOverTime()
    {
        if (ammoCount < ammoMax)
        {
            ammoRefilTimer -= Time.deltaTime;
            if (ammoRefilTimer <= 0f)
            {
                // Each time the refill timer runs out, one round is added and the timer restarts,
                // so this must be called every frame to track elapsed time.
                ammoCount++;
                ammoRefilTimer = ammoRefilTime;
                UIManager.Instance.UpdateAmmo();
            }
        }
    }
}
