// Stand-in for Unity's AndroidJavaObject/AndroidJavaClass: no Java behind them; calls return defaults.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}
}
