/*
 * File has been automatically generated from JSON schema.
 * Do not alter.
 */

namespace Batch
{
	public class Resource : Item
	{
		public int Quantity { get; protected set; }

		public Resource() { }

		/// <summary>
		/// A null reference throws in the base constructor; quantity is kept as given.
		/// </summary>
		public Resource(
			string reference,
			string bundleRef,
			int quantity
		) : base(reference, bundleRef)
		{
			Quantity = quantity;
		}
	}
}
