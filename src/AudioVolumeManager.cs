/*
 * Maps an integer volume position from 0 to 1000 onto AudioListener.volume along a logarithmic
 * curve. Awake takes the starting position from PlayerPrefs when a key is set, or from the default
 * otherwise. The position is written back only when SavePrefs is called.
 */
using UnityEngine;

[System.Serializable]
public class AudioVolumeManager : MonoBehaviour
{
	#region Members (3) 
	// Public Members (2) 

	public string itsPrefsKey;
	public int itsDefaultPosition;

	// Private Members (1) 

	private int itsCurrentPosition;
	#endregion Members 

	#region MonoBehaviours (1) 
	// Public MonoBehaviours (1) 

	public virtual void Awake()
	{
		int volume_val;
		if (0 < itsPrefsKey.Length) volume_val = Mathf.Clamp(PlayerPrefs.GetInt(itsPrefsKey, itsDefaultPosition), 0, 1000);
		else volume_val = Mathf.Clamp(itsDefaultPosition, 0, 1000);
		SetAudioVolume(itsCurrentPosition = volume_val);
	}
	#endregion MonoBehaviours 

	#region Methods (5) 
	// Public Methods (4) 

	public virtual void SetVolumePosition(int thePosition)
	{
		SetAudioVolume(itsCurrentPosition = Mathf.Clamp(thePosition, 0, 1000));
	}

	public virtual int LinearToPosition(float theLinearPosition)
	{
		// This is the inverse of the curve in SetAudioVolume. Linear 1.0 gives log base 101 of
		// 101, which is 1, times 1000, so 1000; linear 0 gives 0.
		return Mathf.RoundToInt(Mathf.Log(theLinearPosition * 100.0f + 1, 101) * 1000);
	}

	public virtual int RefVolumePosition()
	{
		return itsCurrentPosition;
	}

	public virtual void SavePrefs()
	{
		if (0 < itsPrefsKey.Length) PlayerPrefs.SetInt(itsPrefsKey, itsCurrentPosition);
	}
	// Private Methods (1) 

	private void SetAudioVolume(int thePosition)
	{
		// Position 500 gives (101^0.5 - 1) / 100, about 0.09, and position 1000 gives 1.0, so low
		// positions change loudness gently.
		AudioListener.volume = Mathf.Clamp01((Mathf.Pow(101, thePosition * 0.001f) - 1) / 100.0f);
	}
	#endregion Methods 
}
