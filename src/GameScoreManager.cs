/*
 * Runs seven timed tries in which a score counts down from 1000, moving one bar for the current
 * try and one for the lowest score so far. It also draws the per-try scores and a result line with
 * immediate-mode GUI. The host GameMasterController drives the order: StartGame resets the scores,
 * StartTimer and StopTimer bracket each try, and StopGame builds the result. Update measures from
 * the start time that StartTimer records. OnGUI draws only after OpenScore has set the open flag.
 */
using UnityEngine;

[System.Serializable]
public class GameScoreManager : MonoBehaviour
{
	#region Members (22) 
	// Public Members (4) 

	public Transform itsTimerDisplay;
	public GUIStyle itsScoreStyle;
	public GUIStyle itsResultStyle;
	public GUIStyle itsTryScoreStyle;

	// Private Members (18) 

	private GameMasterController itsHost;
	private Transform itsDisplayShortTransform;
	private Transform itsDisplayLongTransform;
	private Renderer itsDisplayShortRenderer;
	private Renderer itsDisplayLongRenderer;
	private Renderer itsDisplayBottomRenderer;

	private bool itsOpenFlag;
	private bool itsActiveFlag;
	private bool itsTimerFlag;
	private bool itsScoreFlag;
	
	private float itsStartTime;
	private int itsShortScore;
	private int itsLongScore;
	private int[] itsTryScore;
	private int itsGameScore;
	private int itsTryCount;
	
	private string itsResultString;
	private Matrix4x4 itsGuiMatrix;
	#endregion Members 

	#region MonoBehaviours (4) 
	// Public MonoBehaviours (4) 

	public virtual void Awake()
	{
		itsHost = GetComponent<GameMasterController>();
		// There is one slot per try, indexed by the try count passed to StartTimer. A value of
		// 1000 marks a slot with no result yet.
		itsTryScore = new int[7];
		
		itsOpenFlag = false;
		itsActiveFlag = false;
		itsTimerFlag = false;
		itsScoreFlag = false;
	}

	public virtual void Start()
	{
		itsDisplayShortTransform = itsTimerDisplay.Find("ShortTimer");
		itsDisplayLongTransform = itsTimerDisplay.Find("LongTimer");
		
		itsDisplayShortRenderer = itsDisplayShortTransform.GetComponent<Renderer>();
		itsDisplayLongRenderer = itsDisplayLongTransform.GetComponent<Renderer>();
		itsDisplayBottomRenderer = itsTimerDisplay.Find("BottomLine").GetComponent<Renderer>();
		
		itsDisplayShortRenderer.enabled = false;
		itsDisplayLongRenderer.enabled = false;
		itsDisplayBottomRenderer.enabled = false;
		
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
	}

	public virtual void Update()
	{
		float elapsed_time = 0.0f;
		
		if(itsActiveFlag){
			if(itsTimerFlag){
				elapsed_time = Time.time - itsStartTime;
				// The first second of a try leaves every score unchanged. From 1 to 51 seconds the
				// score falls 20 points per second, so at 11.0 seconds it is ceil(40 * 20) = 800.
				if(1.0f < elapsed_time){
					if(elapsed_time < 51.0f){
						itsShortScore = Mathf.CeilToInt((51.0f - elapsed_time) * 20);
						Vector3 changepos = itsDisplayShortTransform.localPosition;
						// Bar height is 0.003 units per point, so a full 1000 raises the bar 3
						// units.
						changepos.y = itsShortScore * 0.003f;
						itsDisplayShortTransform.localPosition = changepos;
					}else if(0 < itsShortScore){
						itsShortScore = 0;
						Vector3 limpos = itsDisplayShortTransform.localPosition;
						limpos.y = 0.0f;
						itsDisplayShortTransform.localPosition = limpos;
						itsHost.TimeOut();
					}
					// The slot is rewritten every frame, so it keeps the score from the frame
					// before StopTimer cleared the timer flag.
					itsTryScore[itsTryCount] = itsShortScore;
					// The long score holds the lowest short score seen since StartGame, and the
					// long bar follows it.
					if(itsShortScore < itsLongScore){
						itsLongScore = itsShortScore;
						Vector3 changeLongDisplayPos = itsDisplayLongTransform.localPosition;
						changeLongDisplayPos.y = itsLongScore * 0.003f;
						itsDisplayLongTransform.localPosition = changeLongDisplayPos;
					}
				}
			}else{
				// Between tries the short bar refills at 3000 points per second, reaching 1000 in
				// about a third of a second.
				if(itsShortScore < 1000){
					itsShortScore = Mathf.Min(itsShortScore + Mathf.FloorToInt(3000.0f * Time.deltaTime), 1000);
					Vector3 changeShortDisplayPos = itsDisplayShortTransform.localPosition;
					changeShortDisplayPos.y = itsShortScore * 0.003f;
					itsDisplayShortTransform.localPosition = changeShortDisplayPos;
				}
			}
		}
	}

	public virtual void OnGUI()
	{
		int index = 0;
		
		if(itsOpenFlag){
			GUI.matrix = itsGuiMatrix;
			if(itsActiveFlag){
				for(index = 0; 7 > index; ++index){
					// Slots still at 1000 are skipped, and rows sit 40 units apart.
					if(itsTryScore[index] < 1000)
						GUI.Label(new Rect(62.0f, 112.0f + index * 40.0f, 40.0f, 20.0f), MakeScoreString(itsTryScore[index]), itsTryScoreStyle);
				}
				GUI.Label(new Rect(545.0f, 400.0f, 60.0f, 20.0f), MakeScoreString(itsLongScore), itsScoreStyle);
			}else if(itsScoreFlag)
				GUI.Label(new Rect(10, 430.0f, 620.0f, 30.0f), itsResultString, itsResultStyle);
		}
	}
	#endregion MonoBehaviours 

	#region Methods (8) 
	// Public Methods (8) 

	public virtual string MakeScoreString(int theValue)
	{
		// Scores are in tenths, so 837 becomes "83.7" and 5 becomes "0.5".
		return ( theValue / 10 ).ToString() + "." + ( theValue % 10 ).ToString("D1");
	}

	public virtual void StartGame()
	{
		itsShortScore = 1000;
		itsLongScore = 1000;
		itsTryScore[0] = 1000;
		itsTryScore[1] = 1000;
		itsTryScore[2] = 1000;
		itsTryScore[3] = 1000;
		itsTryScore[4] = 1000;
		itsTryScore[5] = 1000;
		itsTryScore[6] = 1000;

		Vector3 changeshortDisplayPos = itsDisplayShortTransform.localPosition;
		changeshortDisplayPos.y = itsShortScore * 0.003f;
		itsDisplayShortTransform.localPosition = changeshortDisplayPos;
		Vector3 changelongDisplayPos = itsDisplayLongTransform.localPosition;
		changelongDisplayPos.y = itsLongScore * 0.003f;
		itsDisplayLongTransform.localPosition = changelongDisplayPos;

		itsActiveFlag = true;
		itsDisplayShortRenderer.enabled = true;
		itsDisplayLongRenderer.enabled = true;
		itsDisplayBottomRenderer.enabled = true;
	}

	public virtual void StopGame()
	{
		int totaliser = 0;
		
		print(itsLongScore.ToString());
		itsResultString = "直前の成績 ( ";
		foreach(int val in itsTryScore){
			totaliser += val;
			// Slots still at 1000 appear as "- ", but their 1000 still counts toward the total.
			itsResultString += ( val >= 1000 ? "- " : MakeScoreString(val) + " " );
		}
		
		// The game score scales the lowest score by the average slot value over 1000. Slots
		// summing 4900 with a long score of 500 give floor(4900 / 7000 * 500) = 350.
		itsGameScore = Mathf.FloorToInt( totaliser / 7000.0f * itsLongScore);
		
		itsResultString += ") " + MakeScoreString(itsGameScore) + " 点";
		
		itsDisplayShortRenderer.enabled = false;
		itsDisplayLongRenderer.enabled = false;
		itsDisplayBottomRenderer.enabled = false;
		
		// Clearing the active flag halts Update and switches OnGUI from per-try scores to the
		// result line.
		itsActiveFlag = false;
		itsScoreFlag = true;
	}

	public virtual void StartTimer(int theTryCount)
	{
		// The try count indexes the seven slots in Update, so it must be from 0 to 6.
		itsTryCount = theTryCount;
		itsStartTime = Time.time;
		itsShortScore = 1000;
		Vector3 changeshortDisplayPos = itsDisplayShortTransform.localPosition;
		changeshortDisplayPos.y = itsShortScore * 0.003f;
		itsDisplayShortTransform.localPosition = changeshortDisplayPos;
		itsTimerFlag = true;
	}

	public virtual void StopTimer()
	{
		// With the timer flag cleared, Update refills the short bar while the slot keeps its last
		// score.
		itsTimerFlag = false;
	}

	public virtual void OpenScore()
	{
		itsOpenFlag = true;
	}

	public virtual void CloseScore()
	{
		itsOpenFlag = false;
	}

	public virtual void ChangeGuiMatrix(Matrix4x4 theGuiMatrix)
	{
		itsGuiMatrix = theGuiMatrix;
	}
	#endregion Methods 
}
