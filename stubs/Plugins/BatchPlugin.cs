// Stand-in for the Batch SDK's Unity plug-in (Batch.BatchPlugin with its Unlock module, Batch.Offer);
// the rest of the SDK is in src/Batch. Batch's server would unlock the full game, and there is none
// here: no offer ever arrives and every code is refused as unknown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Batch
{
	public class BatchPlugin : MonoBehaviour
	{
		public UnlockModule Unlock { get; private set; } = new UnlockModule();

		public void StartPlugin(Config config)
		{
			Console.WriteLine("[Batch] started");
		}
	}

	public class UnlockModule
	{
		// The callers subscribe to every event; the ones this stand-in never raises warn as unused.
#pragma warning disable 0067
		public event RedeemAutomaticOfferHandler RedeemAutomaticOffer;
		public event RedeemURLCodeFoundHandler RedeemURLCodeFound;
		public event RedeemURLSuccessHandler RedeemURLSuccess;
		public event RedeemURLFailedHandler RedeemURLFailed;
		public event RedeemCodeSuccessHandler RedeemCodeSuccess;
		public event RedeemCodeFailedHandler RedeemCodeFailed;
#pragma warning restore 0067

		/// <summary>
		/// Always refused: the code is reported invalid, unknown to the server.
		/// </summary>
		public void RedeemCode(string code)
		{
			Console.WriteLine("[Batch] code \"" + code + "\" refused");
			if (RedeemCodeFailed != null)
			{
				RedeemCodeFailed(code, FailReason.INVALID_CODE, new CodeErrorInfo(CodeErrorInfoType.UNKNOWN_CODE));
			}
		}
	}

	public class Offer
	{
		public string Reference { get; protected set; }
		public List<Feature> Features { get; protected set; }
		public Dictionary<string, string> AdditionalParameters { get; protected set; }

		public Offer(string reference)
		{
			Reference = reference;
			Features = new List<Feature>();
			AdditionalParameters = new Dictionary<string, string>();
		}

		public bool ContainsFeature(string reference)
		{
			foreach (Feature feature in Features)
			{
				if (feature.Reference == reference)
				{
					return true;
				}
			}
			return false;
		}

		public bool HasFeatures()
		{
			return (Features.Count > 0);
		}
	}
}
