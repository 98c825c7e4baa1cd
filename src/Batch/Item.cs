/*
 * File has been automatically generated from JSON schema.
 * Do not alter.
 */

using System;

namespace Batch
{
	public class Item
	{
		public string Reference { get; protected set; }
		public string BundleReference { get; protected set; }

		public Item() { }

		/// <summary>
		/// Reference is required and a null one throws; a null bundleRef means the item is not in a
		/// bundle.
		/// </summary>
		public Item(string reference, string bundleRef)
		{
			if (reference == null)
			{
				throw new ArgumentNullException();
			}

			Reference = reference;
			BundleReference = bundleRef;
		}

		public bool IsInBundle()
		{
			return (BundleReference != null);
		}
	}
}
