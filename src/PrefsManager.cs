/*
 * Shows a settings panel for a four-column colour-scheme grid and a volume slider. Slider changes
 * reach AudioVolumeManager immediately, but the colour index is only held. After close, the Start
 * coroutine saves the volume if it changed. If the colour changed, it writes the colour to
 * PlayerPrefs and calls NeedRestart on the master controller, then destroys the panel. Update
 * plays a looping test sound through LoopAudio while the mouse is held over the slider.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PrefsManager : MonoBehaviour
{
	#region Members (18) 
	// Public Members (6) 

	public GUIStyle itsCloseBtnStyle;
	public GUIStyle itsVolumeSliderGuideStyle;
	public GUIStyle itsVolumeSliderKnobStyle;

	public Texture2D[] itsWhiteSelectorPictures;
	public GUIStyle itsWhiteSelectorStyle;

	public GUIStyle itsGuideTextStyle;

	// Private Members (11) 

	private AudioVolumeManager itsAudioVolumeManager;
	private LoopAudio itsLoopAudio;

	private bool itsAudioTestActive;
	private bool itsVolumeSliderFlag;
	private float itsAudioTestLimit;

	private int itsWhiteIndexOld;
	private int itsWhiteIndexNew;
	private int itsAudioVolumeOld;
	private int itsAudioVolumeNew;

	private bool itsCloseRequest;
	private Matrix4x4 itsGuiMatrix;

	// Private Static Members (1) 
	[System.NonSerializedAttribute]
	private static GameMasterController itsMasterController;
	#endregion Members 

	#region MonoBehaviours (4) 
	// Public MonoBehaviours (4) 

	public virtual void Awake()
	{
		// Index 3 is used when no preference has been stored yet.
		itsWhiteIndexOld = PlayerPrefs.GetInt("UserPrefs_Bleach", 3);
		itsWhiteIndexNew = itsWhiteIndexOld;
		
		itsAudioTestActive = false;
		itsVolumeSliderFlag = false;
		itsAudioTestLimit = 0.0f;
		itsCloseRequest = false;
	}

	public virtual IEnumerator Start()
	{
		// The controller is cached in a static field, so only the first panel searches by tag.
		if (!itsMasterController) itsMasterController = GameObject.FindWithTag("GameController").GetComponent<GameMasterController>();
		itsAudioVolumeManager = itsMasterController.GetComponent<AudioVolumeManager>();
		itsLoopAudio = GetComponent<LoopAudio>();
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
		
		// The starting values serve as the baseline for deciding, after close, what to save.
		itsAudioVolumeOld = itsAudioVolumeManager.RefVolumePosition();
		itsAudioVolumeNew = itsAudioVolumeOld;

		while (!itsCloseRequest) yield return null;
		yield return new WaitForSeconds(0.1f);

		if (itsAudioVolumeNew != itsAudioVolumeOld) itsAudioVolumeManager.SavePrefs();
		if (itsWhiteIndexNew != itsWhiteIndexOld) {
			PlayerPrefs.SetInt("UserPrefs_Bleach", itsWhiteIndexNew);
			itsMasterController.NeedRestart();
		}

		Destroy(gameObject);
	}

	public virtual void Update()
	{
		if (itsAudioTestActive) {
			// While the button is held, the test keeps extending by 0.5 seconds. Half a second
			// after release, the sound fades out over 0.3 seconds.
			if (Input.GetKey(KeyCode.Mouse0)) itsAudioTestLimit = Time.time + 0.5f;
			else if (itsAudioTestLimit < Time.time) {
				itsAudioTestActive = false;
				itsLoopAudio.StopAudio(0.3f);
			}
		} else {
			// The slider flag comes from the previous OnGUI pass, so a test starts only when the
			// mouse is pressed while hovering the slider.
			if (itsVolumeSliderFlag && Input.GetKey(KeyCode.Mouse0)) itsAudioTestLimit = Time.time + 0.5f;
			if (Time.time < itsAudioTestLimit) {
				itsAudioTestActive = true;
				itsLoopAudio.PlayAudio(0.1f);
			}
		}
	}

	public virtual void OnGUI()
	{
		int white_index;
		int audio_position;
		useGUILayout = false;
		GUI.matrix = itsGuiMatrix;
		
		if (!itsCloseRequest) {
			GUI.Label(new Rect(120, 110,400,30), "配色", itsGuideTextStyle);
			white_index = GUI.SelectionGrid(new Rect(120,150,400,52), itsWhiteIndexNew, itsWhiteSelectorPictures, 4, itsWhiteSelectorStyle);
			if (white_index != itsWhiteIndexNew) itsWhiteIndexNew = white_index;
		
			GUI.Label(new Rect(214,250,211,30), "音量", itsGuideTextStyle);
			// This empty label carries the tooltip "VolumeSlider" over the slider's rectangle.
			// GUI.tooltip matches it only while the pointer is there, which is what sets the
			// slider flag below.
			GUI.Label(new Rect(214,290,211,12), new GUIContent(string.Empty, "VolumeSlider"));
			// The cast truncates the slider's float to a whole position from 0 to 1000.
			audio_position = (int)GUI.HorizontalSlider(new Rect(214,290,211,12), itsAudioVolumeNew, 0, 1000, itsVolumeSliderGuideStyle, itsVolumeSliderKnobStyle);
			if (audio_position != itsAudioVolumeNew) {
				itsAudioVolumeManager.SetVolumePosition(audio_position);
				itsAudioVolumeNew = audio_position;
			}
			itsVolumeSliderFlag = GUI.tooltip == "VolumeSlider";
	
			if (GUI.Button(new Rect(288,416,64,32), string.Empty, itsCloseBtnStyle)) itsCloseRequest = true;
		}
	}
	#endregion MonoBehaviours 

	#region Methods (1) 
	// Public Methods (1) 

	public virtual void ChangeGuiMatrix(Matrix4x4 theGuiMatrix)
	{
		itsGuiMatrix = theGuiMatrix;
	}
	#endregion Methods 
}
