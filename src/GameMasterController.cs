/*
 * Runs a find-the-odd-cell game behind a phase-driven menu. Awake reads the "UserPrefs_Bleach"
 * preference and picks six candidate looks for the odd cell; Start builds a pool of 100 cells,
 * shifts their texture offsets in three bands, then opens the score and enters MENU. OnGUI draws
 * according to itsPhase, and each menu button starts one coroutine. GameSequence plays up to seven
 * tries, each waiting until HitCell (from GameCellAction) or TimeOut sets itsHitFlag. A timeout
 * ends the game early.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class GameMasterController : MonoBehaviour
{
	public GameObject			itsOddCell;

	public GameObject			itsNormalCell;

	public TryDisplayController	itsTryDisplay;

	public GUIStyle				itsStartButtonStyle;

	public Texture2D			itsStartButtonPicture;

	public GUIStyle				itsPrefsButtonStyle;

	public Texture2D			itsPrefsButtonPicture;

	public GUIStyle				itsHelpButtonStyle;

	public Texture2D			itsHelpButtonPicture;

	public GUIStyle				itsQuitButtonStyle;

	public Texture2D			itsQuitButtonPicture;

	public Texture2D			itsTitlePicture;

	public TextAsset			itsVersionText;

	public GUIStyle				itsVersionStyle;

	public GUIStyle				itsMessageStyle;

	public GameObject			itsHelpDisplay;

	public GameObject			itsPrefsDisplay;

	public AudioClip			itsHitSndClip;

	public float				itsHitSndVolume;

	public AudioClip			itsLoseSndClip;

	public float				itsLoseSndVolume;

	public AudioClip			itsEndSndClip;

	public float				itsEndSndVolume;

	public AudioClip			itsOutSndClip;

	public float				itsOutSndVolume;

	private Transform			itsTransform;

	private AudioSource			itsAudio;

	private Transform[]			itsGameCells;

	private GameScoreManager	itsScoreManager;

	private UvOffset			itsOddOffset;

	private Vector2				itsOddChar;

	private Vector3[]			itsOddCellTable;

	private int					itsWhiteIndex;

	private bool				itsHitFlag;

	private bool				itsOutFlag;

	private bool				itsRestartFlag;

	private enumGamePhase		itsPhase;

	private Matrix4x4			itsGuiMatrix;

	public virtual void Awake()
	{
		itsPhase = enumGamePhase.OPENING;
		itsTransform = transform;
		itsAudio = GetComponent<AudioSource>();
		itsScoreManager = GetComponent<GameScoreManager>();
		// Any out-of-range value, in either direction, falls back to 3 rather than to the nearest
		// bound, so -1 becomes 3.
		itsWhiteIndex = PlayerPrefs.GetInt("UserPrefs_Bleach", 3);
		if (itsWhiteIndex < 0)
		{
			itsWhiteIndex = 3;
		}
		else
		{
			if (3 < itsWhiteIndex)
			{
				itsWhiteIndex = 3;
			}
		}
		// In each entry, x and y are the UV offset the odd cell shows during a try, and z is the V
		// offset it switches to once the try ends (see SetOddCell and GameSequence).
		itsOddCellTable = new Vector3[6];
		if (itsWhiteIndex == 0)
		{
			itsOddCellTable[0] = new Vector3(0.250f, -0.750f, -0.250f);
			itsOddCellTable[1] = new Vector3(0.500f, -0.750f, -0.500f);
			itsOddCellTable[2] = new Vector3(0.000f, -0.250f, -0.750f);
			itsOddCellTable[3] = new Vector3(0.500f, -0.250f, -0.500f);
			itsOddCellTable[4] = new Vector3(0.000f, -0.500f, -0.750f);
			itsOddCellTable[5] = new Vector3(0.250f, -0.500f, -0.250f);
		}
		else
		{
			if (itsWhiteIndex == 1)
			{
				itsOddCellTable[0] = new Vector3(0.250f, 0.000f, -0.750f);
				itsOddCellTable[1] = new Vector3(0.500f, 0.000f, -0.500f);
				itsOddCellTable[2] = new Vector3(0.000f, -0.750f, 0.000f);
				itsOddCellTable[3] = new Vector3(0.500f, -0.750f, -0.500f);
				itsOddCellTable[4] = new Vector3(0.000f, -0.500f, 0.000f);
				itsOddCellTable[5] = new Vector3(0.250f, -0.500f, -0.750f);
			}
			else
			{
				if (itsWhiteIndex == 2)
				{
					itsOddCellTable[0] = new Vector3(0.250f, 0.000f, -0.250f);
					itsOddCellTable[1] = new Vector3(0.500f, 0.000f, -0.750f);
					itsOddCellTable[2] = new Vector3(0.000f, -0.250f, 0.000f);
					itsOddCellTable[3] = new Vector3(0.500f, -0.250f, -0.750f);
					itsOddCellTable[4] = new Vector3(0.000f, -0.750f, 0.000f);
					itsOddCellTable[5] = new Vector3(0.250f, -0.750f, -0.250f);
				}
				else
				{
					itsOddCellTable[0] = new Vector3(0.250f, 0.000f, -0.250f);
					itsOddCellTable[1] = new Vector3(0.500f, 0.000f, -0.500f);
					itsOddCellTable[2] = new Vector3(0.000f, -0.250f, 0.000f);
					itsOddCellTable[3] = new Vector3(0.500f, -0.250f, -0.500f);
					itsOddCellTable[4] = new Vector3(0.000f, -0.500f, 0.000f);
					itsOddCellTable[5] = new Vector3(0.250f, -0.500f, -0.250f);
				}
			}
		}
		itsOddChar = Vector2.zero;
		itsHitFlag = false;
	}

	public virtual IEnumerator Start()
	{
		float theShiftY;
		int index;

		// Slot 0 is the odd cell and slot 1 is the template normal cell itself. Slots 2 to 99 are
		// clones parked off-grid at (index, -10, 0). The clones are parented here because
		// GameCellAction finds its host through transform.parent.
		itsGameCells = new Transform[100];
		itsGameCells[0] = itsOddCell.transform;
		itsOddOffset = itsOddCell.GetComponent<UvOffset>();

		itsGameCells[1] = itsNormalCell.transform;
		for (index = 2; index < 100; index++)
		{
			itsGameCells[index] = Instantiate(itsNormalCell, new Vector3(index, -10.000f, 0.000f), Quaternion.identity).transform;
			itsGameCells[index].parent = itsTransform;
			// With D2 formatting, index 7 is named GameCell07.
			itsGameCells[index].gameObject.name = "GameCell" + index.ToString("D2");
		}
		// The cells are split into three bands of 33 (1–33, 34–66, 67–99), each with its own U
		// shift. The preference changes only the V shift of one band, and band one is shifted only
		// for value 0.
		if (itsWhiteIndex == 0)
		{
			for (index = 1; index < 34; index++)
			{
				itsGameCells[index].GetComponent<UvShifter>().ShiftUv(0.000f, -0.750f);
			}
		}
		if (itsWhiteIndex == 1)
		{
			theShiftY = -0.75f;
		}
		else
		{
			theShiftY = -0.25f;
		}
		for (index = 34; index < 67; index++)
		{
			itsGameCells[index].GetComponent<UvShifter>().ShiftUv(0.250f, theShiftY);
		}
		if (itsWhiteIndex == 2)
		{
			theShiftY = -0.75f;
		}
		else
		{
			theShiftY = -0.5f;
		}
		for (index = 67; index < 100; index++)
		{
			itsGameCells[index].GetComponent<UvShifter>().ShiftUv(0.500f, theShiftY);
		}
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
		// During this wait the phase is still OPENING, so OnGUI shows only the title and version.
		yield return new WaitForSeconds(0.5f);
		itsScoreManager.OpenScore();
		itsPhase = enumGamePhase.MENU;
	}

	public virtual void OnGUI()
	{
		// This is set on every call so that a matrix passed to ChangeGuiMatrix takes effect on the
		// next frame.
		GUI.matrix = itsGuiMatrix;
		switch (itsPhase)
		{
			case enumGamePhase.MENU:
			{
				GUI.DrawTexture(new Rect(220.000f, 30.000f, 200.000f, 100.000f), itsTitlePicture);
				GUI.Label(new Rect(220.000f, 120.000f, 200.000f, 20.000f), itsVersionText.text, itsVersionStyle);
				// Buttons have empty content, so the style supplies their look. Setting ACTION
				// first swaps every button for a plain picture at the same rect, so no second
				// coroutine can be started while one runs.
				if (GUI.Button(new Rect(224.000f, 166.000f, 192.000f, 48.000f), string.Empty, itsStartButtonStyle))
				{
					itsPhase = enumGamePhase.ACTION;
					StartCoroutine(GameSequence());
				}
				if (GUI.Button(new Rect(256.000f, 246.000f, 128.000f, 32.000f), string.Empty, itsPrefsButtonStyle))
				{
					itsPhase = enumGamePhase.ACTION;
					StartCoroutine(PrefsSequence());
				}
				if (GUI.Button(new Rect(272.000f, 300.000f, 96.000f, 32.000f), string.Empty, itsHelpButtonStyle))
				{
					itsPhase = enumGamePhase.ACTION;
					StartCoroutine(HelpSequence());
				}
				if (GUI.Button(new Rect(272.000f, 354.000f, 96.000f, 32.000f), string.Empty, itsQuitButtonStyle))
				{
					itsPhase = enumGamePhase.ACTION;
					StartCoroutine(QuitSequence());
				}
				break;
			}
			case enumGamePhase.ACTION:
			{
				GUI.DrawTexture(new Rect(220.000f, 30.000f, 200.000f, 100.000f), itsTitlePicture);
				GUI.Label(new Rect(220.000f, 120.000f, 200.000f, 20.000f), itsVersionText.text, itsVersionStyle);
				GUI.DrawTexture(new Rect(224.000f, 166.000f, 192.000f, 48.000f), itsStartButtonPicture);
				GUI.DrawTexture(new Rect(256.000f, 246.000f, 128.000f, 32.000f), itsPrefsButtonPicture);
				GUI.DrawTexture(new Rect(272.000f, 300.000f, 96.000f, 32.000f), itsHelpButtonPicture);
				GUI.DrawTexture(new Rect(272.000f, 354.000f, 96.000f, 32.000f), itsQuitButtonPicture);
				break;
			}
			case enumGamePhase.OPENING:
			case enumGamePhase.ENDING:
			{
				GUI.DrawTexture(new Rect(220.000f, 30.000f, 200.000f, 100.000f), itsTitlePicture);
				GUI.Label(new Rect(220.000f, 120.000f, 200.000f, 20.000f), itsVersionText.text, itsVersionStyle);
				break;
			}
			// RUN, PREFS, HELP and ENDTIME match no case, so nothing is drawn in those phases.
			case enumGamePhase.ENDED:
			{
				GUI.Label(new Rect(50.000f, 50.000f, 540.000f, 380.000f), "終了しました。ウインドウを閉じてください。", itsMessageStyle);
				break;
			}
		}
	}

	private IEnumerator GameSequence()
	{
		int theTryCount;

		yield return new WaitForSeconds(0.1f);
		itsPhase = enumGamePhase.RUN;
		itsTryDisplay.StartGame();
		itsScoreManager.StartGame();
		yield return new WaitForSeconds(0.4f);
		itsOutFlag = false;
		// theTryCount runs from 0 to 6 and is passed to both the try display and the timer.
		for (theTryCount = 0; theTryCount < 7; theTryCount++)
		{
			SetOddCell();
			ShuffleCells();
			CastCells();
			itsTryDisplay.SetTryCount(theTryCount);
			itsScoreManager.StartTimer(theTryCount);
			itsHitFlag = false;
			// This checks once per frame. A wrong click only plays a sound, so the try ends only
			// on an odd-cell hit or on TimeOut.
			while (!itsHitFlag)
			{
				yield return null;
			}
			itsScoreManager.StopTimer();
			// This applies the (x, z) pair that SetOddCell stored, changing the odd cell's look
			// after the try.
			itsOddOffset.OffsetUv(itsOddChar.x, itsOddChar.y);
			yield return new WaitForSeconds(0.1f);
			ClearCells();
			yield return new WaitForSeconds(0.4f);
			// The check runs after ClearCells, so the grid is always parked before the game stops.
			if (itsOutFlag)
			{
				break;
			}
		}
		yield return new WaitForSeconds(0.1f);
		// The end sound plays only when all seven tries finished without a timeout.
		if (!itsOutFlag)
		{
			itsAudio.PlayOneShot(itsEndSndClip, itsEndSndVolume);
		}
		itsTryDisplay.StopGame();
		itsScoreManager.StopGame();
		yield return new WaitForSeconds(0.4f);
		itsPhase = enumGamePhase.MENU;
	}

	private IEnumerator QuitSequence()
	{
		yield return new WaitForSeconds(0.1f);
		itsPhase = enumGamePhase.ENDING;
		itsScoreManager.CloseScore();
		yield return new WaitForSeconds(0.3f);
		itsPhase = enumGamePhase.ENDTIME;
		yield return new WaitForSeconds(0.1f);
		// Application.Quit does nothing in the editor, so the ENDED message is shown there
		// instead.
		if (Application.isEditor)
		{
			itsPhase = enumGamePhase.ENDED;
		}
		else
		{
			Application.Quit();
		}
	}

	private IEnumerator PrefsSequence()
	{
		GameObject thePrefsInstance;

		itsScoreManager.CloseScore();
		yield return new WaitForSeconds(0.1f);
		// The flag is reset before each visit so that only NeedRestart calls during this PREFS
		// phase count.
		itsRestartFlag = false;
		itsPhase = enumGamePhase.PREFS;
		thePrefsInstance = Instantiate(itsPrefsDisplay);
		// Unity's overloaded null comparison becomes true once the display object destroys itself.
		while (thePrefsInstance != null)
		{
			yield return null;
		}
		yield return new WaitForSeconds(0.1f);
		if (itsRestartFlag)
		{
			// Reloading the scene runs Awake again, which re-reads the preference and rebuilds the
			// cell textures.
			UnityEngine.SceneManagement.SceneManager.LoadScene("RgbField");
		}
		else
		{
			itsScoreManager.OpenScore();
			itsPhase = enumGamePhase.MENU;
		}
	}

	public virtual void NeedRestart()
	{
		if (itsPhase == enumGamePhase.PREFS)
		{
			itsRestartFlag = true;
		}
	}

	private IEnumerator HelpSequence()
	{
		GameObject theHelpInstance;

		itsScoreManager.CloseScore();
		yield return new WaitForSeconds(0.1f);
		itsPhase = enumGamePhase.HELP;
		theHelpInstance = Instantiate(itsHelpDisplay);
		while (theHelpInstance != null)
		{
			yield return null;
		}
		yield return new WaitForSeconds(0.1f);
		itsScoreManager.OpenScore();
		itsPhase = enumGamePhase.MENU;
	}

	private void SetOddCell()
	{
		Vector3 theOddCell;
		// Random.Range with int arguments excludes the upper bound, so this picks entry 0 to 5.
		theOddCell = itsOddCellTable[UnityEngine.Random.Range(0, 6)];
		itsOddOffset.OffsetUv(theOddCell.x, theOddCell.y);
		itsOddChar.x = theOddCell.x;
		// y stores the table's z, which is the end-of-try V offset, not the table's y.
		itsOddChar.y = theOddCell.z;
	}

	private void ShuffleCells()
	{
		Transform thePlaceHolder;
		int theTargetIndex;

		for (int index = 0; index < 100; index++)
		{
			// This draws 0 to 98. Drawing the current index redirects the swap to slot 99, so each
			// step swaps two different slots; for example, index 5 drawing 5 swaps with 99.
			theTargetIndex = UnityEngine.Random.Range(0, 99);
			if (index == theTargetIndex)
			{
				theTargetIndex = 99;
			}
			thePlaceHolder = itsGameCells[index];
			itsGameCells[index] = itsGameCells[theTargetIndex];
			itsGameCells[theTargetIndex] = thePlaceHolder;
		}
	}

	private void CastCells()
	{
		for (int indexY = 0; indexY < 10; indexY++)
		{
			for (int indexX = 0; indexX < 10; indexX++)
			{
				int index = indexY * 10 + indexX;
				// Cells sit 0.5 apart, centred on the origin, from -2.25 to 2.25. Index 37 gives
				// indexY 3 and indexX 7, which places it at (1.25, -0.75).
				itsGameCells[index].position = new Vector3(indexX * 0.5f - 2.25f, indexY * 0.5f - 2.25f, 0.000f);
			}
		}
	}

	private void ClearCells()
	{
		for (int index = 0; index < 100; index++)
		{
			// These are the same parking spots used at creation, one unit apart along x below the
			// grid.
			itsGameCells[index].position = new Vector3(index, -10.000f, 0.000f);
		}
	}

	public virtual void HitCell(bool theOddFlag)
	{
		// Calls are ignored from a hit or timeout until GameSequence clears itsHitFlag for the
		// next try, so a double click counts once.
		if (!itsHitFlag)
		{
			if (theOddFlag)
			{
				itsAudio.PlayOneShot(itsHitSndClip, itsHitSndVolume);
				itsHitFlag = true;
			}
			else
			{
				itsAudio.PlayOneShot(itsLoseSndClip, itsLoseSndVolume);
			}
		}
	}

	public virtual void TimeOut()
	{
		// A timeout that arrives after the hit is ignored. Otherwise it ends the try and sets
		// itsOutFlag, which stops GameSequence after this try.
		if (!itsHitFlag)
		{
			itsAudio.PlayOneShot(itsOutSndClip, itsOutSndVolume);
			itsHitFlag = true;
			itsOutFlag = true;
		}
	}

	/// <summary>
	/// OnGUI uses the new matrix on its next call.
	/// </summary>
	public virtual void ChangeGuiMatrix(Matrix4x4 theGuiMatrix)
	{
		itsGuiMatrix = theGuiMatrix;
	}
}
