/*
 * Thin static layer over PlayerPrefs. Bools are stored as the ints 1 or 0 and read back as true
 * for any positive value, so they share storage with the int accessors.
 */
using UnityEngine;

public class PmSaveInterface : MonoBehaviour {
	public static void saveValue( string _key, string _value ) {
		PlayerPrefs.SetString(_key, _value);
	}
	public static void saveValue( string _key, int _value ) {
		PlayerPrefs.SetInt(_key, _value);
	}
	public static void saveValue( string _key, float _value ) {
		PlayerPrefs.SetFloat(_key, _value);
	}
	public static void saveValue( string _key, bool _value ) {
		if( _value ) saveValue(_key, 1);
		else saveValue(_key, 0);
	}
	
	public static string loadValueString( string _key ) {
		return PlayerPrefs.GetString(_key);
	}
	public static int loadValueInt( string _key ) {
		return PlayerPrefs.GetInt(_key);
	}
	public static float loadValueFloat( string _key ) {
		return PlayerPrefs.GetFloat(_key);
	}
	public static bool loadValueBool( string _key ) {
		if( PlayerPrefs.GetInt(_key) > 0 ) return true;
		else return false;
	}
	/// <summary>
	/// With -1 as the default, any key holding a stored int of zero or more, including a saved
	/// false, counts as present.
	/// </summary>
	public static bool keyExistsBool( string _key ) {
		return PlayerPrefs.GetInt(_key, -1) > -1;
	}
}
