/*
 * File has been automatically generated from JSON schema.
 * Do not alter.
 */

namespace Batch
{
	public class Feature : Item
	{
		public string Value { get; protected set; }
		public long Ttl { get; protected set; }

		public Feature() { }

		public Feature(
			string reference,
			string bundleRef,
			string value,
			long ttl
		) : base(reference, bundleRef)
		{
			Value = value;
			Ttl = ttl;
		}

		public bool HasValue()
		{
			return (Value != null);
		}

		/// <summary>
		/// A Ttl of zero or below counts as lifetime, e.g. 0 or -1.
		/// </summary>
		public bool IsLifetime()
		{
			return (Ttl <= 0);
		}

	}
}
