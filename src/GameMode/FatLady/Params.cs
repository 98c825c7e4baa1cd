/*
 * Static shared settings: the round-active flag and the lady friction modifier.
 */
using UnityEngine;

namespace GameMode.FatLady
{
	public class Params
	{
        public static bool ROUND_ON;

		public Params() {
		}

        public static float LADY_FRICTION_MODIFIER = 2.7f;
    }
}
