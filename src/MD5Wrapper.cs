/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the 16-byte digest as 32 lowercase
 * hexadecimal characters.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

[NotConverted]
[NotRenamed]

public static class MD5Wrapper {
	[NotRenamed]
	public static string Md5Sum(string strToEncrypt) {
		System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
		byte[] bytes = ue.GetBytes(strToEncrypt);
		var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(bytes);
		string hashString = "";
		for (int i=0; i < hashBytes.Length; i++) {
			// Base-16 Convert.ToString drops the leading zero, so 0x0A gives "a"; PadLeft turns it
			// into "0a".
			hashString += System.Convert.ToString(hashBytes[i],16).PadLeft(2,'0');
		}
		return hashString.PadLeft(32,'0');
	}
}
