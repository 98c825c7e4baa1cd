// Stand-in for Unity's Random: a seedable generator (a System.Random underneath, re-created when seed is set) so runs can repeat.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random s_random = new System.Random();

		public static int seed
		{
			set { s_random = new System.Random(value); }
		}

		// A float in 0..1, both ends included.
		public static float value { get { return s_random.Next(0x1000001) / (float)0x1000000; } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		// An int in min..max-1; min when max <= min.
		public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }

		// A uniformly distributed rotation.
		public static Quaternion rotation
		{
			get
			{
				double u1 = s_random.NextDouble(), u2 = s_random.NextDouble() * 2.0 * System.Math.PI, u3 = s_random.NextDouble() * 2.0 * System.Math.PI;
				double a = System.Math.Sqrt(1.0 - u1), b = System.Math.Sqrt(u1);
				return new Quaternion((float)(a * System.Math.Sin(u2)), (float)(a * System.Math.Cos(u2)), (float)(b * System.Math.Sin(u3)), (float)(b * System.Math.Cos(u3)));
			}
		}
	}
}
