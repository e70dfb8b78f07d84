using UnityEngine;

public enum CollectableType
{
    Ball,
    Carbon
}

/// <summary>
/// A cannonball or a piece of coal: out in the world until a player walks into it.
/// </summary>
public class CollectableComponent : MonoBehaviour
{
    public CollectableType type;

    /// <summary>
    /// True puts it back in reserve (inactive); false leaves it out to be taken.
    /// </summary>
    public void SetAvailableState(bool inReserve)
    {
        gameObject.SetActive(!inReserve);
    }

    private void OnTriggerEnter(Collider other)
    {
        PlayerManager player = other.GetComponent<PlayerManager>();

        if (player == null)
        {
            return;
        }

        if (type == CollectableType.Ball)
        {
            player.CanReload = true;
        }
        else
        {
            player.CanRefuel = true;
        }

        SetAvailableState(true);
    }
}
