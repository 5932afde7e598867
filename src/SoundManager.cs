/*
 * Plays looping music and ambiance on two AudioSources and one-shot effects on a third, all added
 * to this object in Awake. Clips left empty in the inspector are loaded from Resources/Sounds.
 * Update multiplies each loop's level, as set by PlayMusic or PlayAmbiance, by the music or sound
 * switch, so a switch set to 0 mutes without stopping playback.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public	AudioClip	musicSound, ambianceSound, surpriseSound, flashSound, beepSound, levelUpSound, coinSound;
	public	float		soundsVolume = 1f;
	public	float		musicVolume = 1f;

	AudioSource	music, ambiance, sounds;
	float		musicLevel, ambianceLevel;

	void Awake () {

		// The stored on/off ints (1 by default) are used directly as volume multipliers.
		soundsVolume = UserPrefs.GetInt("SoundOn", 1);
		musicVolume = UserPrefs.GetInt("MusicOn", 1);
		musicSound = Load(musicSound, "music");
		ambianceSound = Load(ambianceSound, "ambiance");
		surpriseSound = Load(surpriseSound, "surprise");
		flashSound = Load(flashSound, "flash");
		beepSound = Load(beepSound, "beep");
		levelUpSound = Load(levelUpSound, "levelup");
		coinSound = Load(coinSound, "coin");
		music = Source(musicSound);
		ambiance = Source(ambianceSound);
		sounds = gameObject.AddComponent<AudioSource>();
	}

	void Update () {

		music.volume = musicLevel * musicVolume;
		ambiance.volume = ambianceLevel * soundsVolume;
	}

	static	AudioClip	Load (AudioClip clip, string name) {
		return clip != null ? clip : Resources.Load("Sounds/" + name) as AudioClip;
	}

	AudioSource	Source (AudioClip clip) {

		AudioSource	source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = true;
		return source;
	}

	public	void	PlayMusic (float volume) {

		musicLevel = volume;
		// Update is called directly so the new level is applied before Play, not on the next
		// frame.
		Update();
		if (!music.isPlaying)
			music.Play();
	}

	public	void	PlayAmbiance (float volume) {

		ambianceLevel = volume;
		Update();
		if (!ambiance.isPlaying)
			ambiance.Play();
	}

	public	void	PlayOneShot (AudioClip clip, float volume = 1f) {
		sounds.PlayOneShot(clip, volume * soundsVolume);
	}

	public	void	PlaySound (AudioClip clip) {
		PlayOneShot(clip);
	}

	public	void	PlayCoinSound (float volume) {
		PlayOneShot(coinSound, volume);
	}
}
