/// <summary>
/// Two teams; Scenes turns team index 0 into one and 1 into two.
/// </summary>
public enum PlayerTeam
{
    one,
    two
}
