/*
 * Fades a looping AudioSource in and out using a phase: 0 is idle, 1 fades in, 2 holds full volume
 * and 3 fades out. PlayAudio and StopAudio change only the phase, rate and speed. The PlaySequence
 * coroutine steps the volume each frame, then stops the source and returns to phase 0 when a
 * fade-out ends. Every volume set is the base volume captured in Start times a rate from 0 to 1.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LoopAudio : MonoBehaviour
{
	#region Members (6) 
	// Private Members (6) 

	private AudioSource itsAudioSource;
	private float itsBaseVolume;
	private float itsVolumeRate;
	private float itsVolumeSpeed;

	private int itsPhase;
	private bool isActive;
	#endregion Members 

	#region MonoBehaviours (1) 
	// Public MonoBehaviours (1) 

	public virtual void Start()
	{
		itsAudioSource = GetComponent<AudioSource>();
		itsBaseVolume = itsAudioSource.volume;
		itsPhase = 0;
	}
	#endregion MonoBehaviours 

	#region Methods (3) 
	// Public Methods (2) 

	public virtual void PlayAudio(float theDelay)
	{
		switch(itsPhase){
		case 0:
			if (0.0f < theDelay) {
				itsPhase = 1;
				itsVolumeRate = 0.0f;
				// Speed is rate per second, so a delay of 0.25 gives 4 and the fade reaches 1 in
				// 0.25 seconds.
				itsVolumeSpeed = 1.0f / theDelay;
			}else{
				itsPhase = 2;
				itsVolumeRate = 1.0f;
			}
			itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
			// The coroutine is started only from phase 0, which keeps a single sequence running
			// per source.
			StartCoroutine(PlaySequence());
			break;
		// Calling play during a fade-out reverses the fade from the current rate without
		// restarting the source.
		case 3:
			if (0.0f < theDelay) {
				itsPhase = 1;
				itsVolumeSpeed = 1.0f / theDelay;
			}else{
				itsPhase = 2;
				itsVolumeRate = 1.0f;
				itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
			}
			break;
		}
	}

	public virtual void StopAudio(float theDelay)
	{
		switch(itsPhase){
		case 2:
		case 1:
			itsPhase = 3;
			if (0.0f < theDelay) {
				itsVolumeSpeed = 1.0f / theDelay;
			}else{
				// With no delay the rate drops to 0, so the coroutine's next step goes below zero
				// and ends playback.
				itsVolumeRate = 0.0f;
				itsVolumeSpeed = 1.0f;
			}
		break;
		}
	}
	// Private Methods (1) 

	private IEnumerator PlaySequence()
	{
		itsAudioSource.Play();
		isActive = true;
		while (isActive) {
			switch (itsPhase) {
			case 1:
				itsVolumeRate += itsVolumeSpeed * Time.deltaTime;
				if (1.0f < itsVolumeRate) {
					itsVolumeRate = 1.0f;
					itsPhase = 2;
				}
				itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
				break;
			case 3:
				itsVolumeRate -= itsVolumeSpeed * Time.deltaTime;
				if (itsVolumeRate < 0.0f) {
					itsVolumeRate = 0.0f;
					isActive = false;
				}
				itsAudioSource.volume = itsBaseVolume * itsVolumeRate;
				break;
			}
			// Skipping the yield on the final step lets Stop and the phase reset run in the same
			// frame that the fade reaches zero.
			if (isActive) yield return null;
		}
		itsAudioSource.Stop();
		itsPhase = 0;
	}
	#endregion Methods 
}
