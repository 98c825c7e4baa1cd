// Stand-in for Unity 4's iPhoneGeneration, the iOS device models: the game only names the type (no model on Android).
namespace UnityEngine
{
	public enum iPhoneGeneration { }
}
