using UnityEngine;

/// <summary>
/// A car's coal boiler: starts full, drains slowly, and takes one piece of coal at a time.
/// </summary>
public class RefilableComponent : MonoBehaviour
{
    private const float MAX_FUEL = 100f;
    private const float REFILL_AMOUNT = 25f;
    // Fuel lost at the end of each second.
    private const float FUEL_DRAIN = 1f;

    private float fuel = MAX_FUEL;
    private float drainTimer;

    private void Update()
    {
        drainTimer += Time.deltaTime;
        if (drainTimer >= 1)
        {
            drainTimer -= 1;
            fuel = Mathf.Clamp(fuel - FUEL_DRAIN, 0, MAX_FUEL);
        }
    }

    /// <summary>
    /// False, with the wrong sound, when the boiler is already full.
    /// </summary>
    public bool Refill()
    {
        if (fuel >= MAX_FUEL)
        {
            AudioManager.Instance.Play(AudioManager.WRONG);
            return false;
        }

        fuel = Mathf.Clamp(fuel + REFILL_AMOUNT, 0, MAX_FUEL);
        return true;
    }
}
