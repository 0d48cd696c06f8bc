/// <summary>
/// Team indices shared by the menu and the games.
/// </summary>
public class MenuManager
{
	public const int TEAM1 = 0;
	public const int TEAM2 = 1;
	public const int MAX_TEAMS = 2;
}
