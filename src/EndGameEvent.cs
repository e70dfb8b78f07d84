/// <summary>
/// Carries one flag, wasTimeOut, with an end-of-game event.
/// </summary>
public class EndGameEvent
{
    public bool wasTimeOut;
}
