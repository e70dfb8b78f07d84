/*
 * Keeps one team's car health between 0 and 100. Each Ball-tagged trigger that enters takes 10
 * health, plays the impact sound and goes back to the pool. WonCar and LooseCar set an animator
 * trigger on every player in Players.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One per team: its health, its players, and the cannonballs that hit it.
/// </summary>
public class CarController : MonoBehaviour
{
    private const float MAX_HEALTH = 100f;
    private const float BULLET_DAMAGE = 10f;

    public PlayerTeam Team;
    public List<PlayerManager> Players = new List<PlayerManager>();

    private float carHealht = MAX_HEALTH;

    /// <summary>
    /// Stays between 0 and MAX_HEALTH.
    /// </summary>
    public float CarHealht
    {
        get => carHealht;
        // A car at 5 health that takes a hit drops to 0, not -5.
        set => carHealht = Mathf.Clamp(value, 0, MAX_HEALTH);
    }

    public void WonCar()
    {
        SetPlayersTrigger("Won");
    }

    public void LooseCar()
    {
        SetPlayersTrigger("Loose");
    }

    private void SetPlayersTrigger(string trigger)
    {
        foreach (PlayerManager player in Players)
        {
            player.playerAnim.SetTrigger(trigger);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Ball"))
        {
            return;
        }

        // Ten hits take a full car to 0.
        CarHealht -= BULLET_DAMAGE;
        AudioManager.Instance.Play(AudioManager.BULLET_IMPACT);
        BulletPool.Instance.ReleaseObject(other.gameObject);
    }
}
