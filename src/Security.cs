/*
 * Md5Sum hashes the UTF-8 bytes of text with MD5 and returns 32 lowercase hex digits.
 */
using UnityEngine;

public static class Security {

	public	static	string	Md5Sum (string text) {
		byte[]	hash = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(text));
		return System.Convert.ToHexString(hash).ToLower();
	}
}
