using UnityEngine;

/// <summary>
/// A car's repair spot: its own team repairs the car here, the other team damages it.
/// </summary>
public class RepairableComponent : MonoBehaviour
{
    // Health per second while Action1 is held.
    private const float REPAIR_RATE = 5f;

    public PlayerTeam objectTeam;

    [SerializeField] private CarController car;

    private AudioInstance repairSound;

    public void Repair()
    {
        car.CarHealht += REPAIR_RATE * Time.deltaTime;
        PlayRepairSound();
    }

    public void Damage()
    {
        car.CarHealht -= REPAIR_RATE * Time.deltaTime;
        PlayRepairSound();
    }

    public void StopReparing()
    {
        StopRepairSound();
    }

    public void StopDamaging()
    {
        StopRepairSound();
    }

    private void PlayRepairSound()
    {
        if (repairSound == null)
        {
            repairSound = AudioManager.Instance.PlayLooping(AudioManager.REPAIR);
        }
    }

    private void StopRepairSound()
    {
        if (repairSound == null)
        {
            return;
        }

        AudioManager.Instance.StopAudioInstance(repairSound);
        repairSound = null;
    }
}
