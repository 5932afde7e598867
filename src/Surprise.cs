/*
 * Plays surprise effects through the SoundManager object found by name in Awake: PulseSquip starts
 * both spark emitters with a sound and stops them after time seconds, and PulseFlash plays this
 * object's animation with another sound.
 */
using UnityEngine;

public class Surprise : MonoBehaviour {
	public ParticleEmitter sparks1;
	public ParticleEmitter sparks2;
	SoundManager soundManager;
	void Awake(){
		soundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
	}
	public void PulseSquip(float time)
	{
		sparks1.emit = true;
		sparks2.emit = true;
		soundManager.PlayOneShot(soundManager.surpriseSound);
		// Invoke schedules End by name, so each pulse queues its own stop.
		Invoke("End", time);
	}
	public void PulseFlash(){
		animation.Play();
		soundManager.PlayOneShot(soundManager.flashSound);
	}
	void End()
	{
		sparks1.emit = false;
		sparks2.emit = false;
	}
}
