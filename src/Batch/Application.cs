/*
 * File has been automatically generated from JSON schema.
 * Do not alter.
 */

namespace Batch
{
	public class Application
	{
		public string BundleId { get; protected set; }
		public string Scheme { get; protected set; }

		public Application() { }

		/// <summary>
		/// Only one of Scheme and BundleId is set, picked by isScheme; the other stays null.
		/// </summary>
		public Application(string value, bool isScheme)
		{
			if (isScheme)
			{
				Scheme = value;
			}
			else
			{
				BundleId = value;
			}
		}

		public bool HasScheme()
		{
			return (Scheme != null);
		}

		public bool HasBundleId()
		{
			return (BundleId != null);
		}
	}
}
