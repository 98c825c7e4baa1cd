/*
 * File has been automatically generated from JSON schema.
 * Do not alter.
 */

using System.Collections.Generic;

namespace Batch
{
	public class CodeErrorInfo
	{
		public CodeErrorInfoType Type { get; protected set; }
		public List<Application> MissingApplications { get; protected set; }

		public CodeErrorInfo() { }

		/// <summary>
		/// MissingApplications is assigned only when a list is passed, so it otherwise stays null.
		/// HasMissingApplications returns false for both null and an empty list.
		/// </summary>
		public CodeErrorInfo(CodeErrorInfoType type, List<Application> MissingApplications = null)
		{
			Type = type;
			if (MissingApplications != null)
			{
				this.MissingApplications = MissingApplications;
			}
		}

		public bool HasMissingApplications()
		{
			return (MissingApplications != null && MissingApplications.Count > 0);
		}
	}
}
