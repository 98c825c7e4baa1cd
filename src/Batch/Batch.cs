/*
 * Holds SDK settings and internal plumbing. Bridge forwards action and parameter strings to a
 * static Java "call" method through Unity's AndroidJavaClass. Logger prints messages tagged with
 * the calling method. ModuleBase gives each module a shared Bridge, and the JsonData extensions
 * read typed values, falling back to a default instead of throwing.
 */
using UnityEngine;
using System;
using Batch.Internal;
using LitJson;

namespace Batch
{
	public class Config
	{
		public bool? CanUseIDFA;
		public bool? CanUseAndroidID;
		public string AndroidAPIKey;
		public string IOSAPIKey;
	}
}

namespace Batch.Internal
{
	public class Bridge
	{
		AndroidJavaClass plugin;

		public Bridge()
		{
			// In the editor no Java class is loaded, so plugin stays null and every Call returns
			// null.
			if (UnityEngine.Application.isEditor == false)
			{
				plugin = new AndroidJavaClass("com.batch.android.unity.BatchUnityBridge");
			}
		}

		public string Call(string action, string parameters)
		{
			string response = null;

			try
			{
				if (UnityEngine.Application.isEditor == false)
				{
					if (plugin != null)
					{
						response = plugin.CallStatic<string>("call", action, parameters);
					}
					// Passing true as the debug flag makes Logger return without printing.
					Logger.Log(true, "Call result: ", response);
				}
			}
			catch (Exception e)
			{
				// Java-side failures are logged, and Call then returns whatever response held,
				// normally null.
				Logger.Error(false, "Call", e);
			}

			return response;
		}
	}

	public static class Logger
	{
		private const bool DEV_MODE = false;

		public static void Error(bool debug, string method, string message)
		{
			// A true flag suppresses output, so only calls with false reach the console, e.g.
			// Error(false, "Call", "x") prints "[Batch][Call] x".
			if (debug)
			{
				return;
			}

			Debug.LogError(string.Format("[Batch][{0}] {1}", method, message));
		}

		public static void Error(bool debug, string method, Exception exception)
		{
			Error(debug, method, string.Format("{0}\n{1}", exception.Message, exception.StackTrace));
		}

		public static void Log(bool debug, string method, string message)
		{
			if (debug)
			{
				return;
			}

			Debug.Log(string.Format("[Batch][{0}] {1}", method, message));
		}

		public static void Log(bool debug, string method, Exception exception)
		{
			Log(debug, method, string.Format("{0}\n{1}", exception.Message, exception.StackTrace));
		}
	}

	public abstract class ModuleBase
	{
		protected Bridge bridge;

		public ModuleBase(Bridge _bridge)
		{
			bridge = _bridge;
		}
	}

	public static class JsonDataExtensions
	{
		public static string GetString(this JsonData jsonData, string key, string defaultValue)
		{
			try
			{
				var data = jsonData[key];
				// Strings are returned as is, numbers and bools through ToString, and arrays or
				// objects give defaultValue. Any exception during lookup or conversion also gives
				// defaultValue.
				if (data.IsString)
				{
					return (string)data;
				}
				else if (data.IsArray || data.IsObject)
				{
					return defaultValue;
				}
				else
				{
					return data.ToString();
				}
			}
			catch
			{
				return defaultValue;
			}
		}

		public static int GetInt(this JsonData jsonData, string key, int defaultValue)
		{
			try
			{
				// The explicit cast throws when the stored token is not an int, which lands in the
				// default branch.
				return (int)jsonData[key];
			}
			catch
			{
				return defaultValue;
			}
		}

		public static long GetLong(this JsonData jsonData, string key, long defaultValue)
		{
			try
			{
				// A value stored as int makes the long cast throw, so the retry reads it as int
				// and widens it, e.g. 42 comes back as 42L.
				return (long)jsonData[key];
			}
			catch
			{
				try
				{
					// Because of the JSON lib limitation, long values can be parsed as Int.
					int quantityInt = (int)jsonData[key];
					return Convert.ToInt64(quantityInt);
				}
				catch
				{
					return defaultValue;
				}
			}
		}

		public static bool GetBool(this JsonData jsonData, string key, bool defaultValue)
		{
			try
			{
				return (bool)jsonData[key];
			}
			catch
			{
				return defaultValue;
			}
		}

		public static bool HasKey(this JsonData jsonData, string key)
		{
			try
			{
				// True only when the lookup succeeds and yields a non-null value; any exception
				// gives false.
				return jsonData[key] != null;
			}
			catch
			{
				return false;
			}
		}
	}


}
