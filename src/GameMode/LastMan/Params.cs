namespace GameMode.LastMan
{
	/// <summary>
	/// ROUND_ON is true only between "start game" and the next round end, game end or exit.
	/// </summary>
	public class Params
	{
		public static bool ROUND_ON = false;
	}
}
