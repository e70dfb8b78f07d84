using UnityEngine;

public enum FillerType
{
    Circle
}

public enum FillerFunction
{
    Respawn
}

/// <summary>
/// A filler shown at a target, such as the respawn countdown, with a value from 0 to 1.
/// </summary>
public class FillerComponent : MonoBehaviour
{
    private FillerType fillerType;
    private FillerFunction fillerFunction;
    private float value;

    public void Init(FillerType type, GameObject target, FillerFunction function)
    {
        fillerType = type;
        fillerFunction = function;
        transform.position = target.transform.position;
    }

    public void SetValue(float newValue)
    {
        value = Mathf.Clamp(newValue, 0, 1);
    }

    public float GetValue()
    {
        return value;
    }
}
