/*
 * Holds the static ROUND_ON flag that InGame switches.
 */
namespace GameMode.Powerups
{
	public class Params 
	{
		
		public static bool ROUND_ON = false;
		
		public Params () {}
		
		
	}
}
