/// <summary>
/// The team of a player, and the team that last took a ball; NoTeam for a ball that nobody holds a
/// claim on.
/// </summary>
public enum ETeam
{
    NoTeam,
    Team1,
    Team2
}
