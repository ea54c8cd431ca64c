/// <summary> The one player of the game: balance, points and level, saved to Parse. </summary>
public class Player
{
	static private Player instance = new Player();

	static public Player Instance { get { return instance; } }

	public float Balance { get; set; }
	public int Level { get; set; }
	public int Points { get; set; }
	public int PointCap { get; set; }

	/// <summary> Reaching the cap raises the level, and the cap by 1000 times the new level. </summary>
	public void AddPoints(int points)
	{
		Points += points;
		while(Points >= PointCap)
		{
			Level++;
			PointCap += 1000 * Level;
			GPgames.Instance.reportHighestLevel(Level);
		}
	}

	/// <summary> A play earns its stake plus its win. </summary>
	public void AddPoints(int bet, float win)
	{
		AddPoints(bet + (int)win);
	}

	public void CommitToCloud()
	{
		ConnectionManager.Instance.CommitPlayer();
	}
}
