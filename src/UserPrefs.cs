/*
 * Forwards each get and set to Unity's PlayerPrefs under the same key, with a default returned
 * when the key is absent. Writes reach disk only when PlayerPrefs.Save runs.
 */
using UnityEngine;

public static class UserPrefs {

	public	static	int		GetInt (string key, int value = 0) {
		return PlayerPrefs.GetInt(key, value);
	}

	public	static	float	GetFloat (string key, float value = 0f) {
		return PlayerPrefs.GetFloat(key, value);
	}

	public	static	string	GetString (string key, string value = "") {
		return PlayerPrefs.GetString(key, value);
	}

	public	static	void	SetInt (string key, int value) {
		PlayerPrefs.SetInt(key, value);
	}

	public	static	void	SetFloat (string key, float value) {
		PlayerPrefs.SetFloat(key, value);
	}

	public	static	void	SetString (string key, string value) {
		PlayerPrefs.SetString(key, value);
	}
}
