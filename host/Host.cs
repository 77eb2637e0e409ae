using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The program's start, doing the engine's part that no stand-in type can: it builds the scene
/// "RgbField" in code with the values an inspector would hold (art is a blank placeholder), runs
/// frames and turns the commands read from standard input into mouse input and looks.
/// </summary>
public class Host
{
	private TextWriter itsOutput;

	public Host(TextWriter theOutput)
	{
		itsOutput = theOutput;
		Engine.RegisterScene("RgbField", BuildScene);
		Engine.Start(theOutput, "RgbField");
	}

	public static void Main()
	{
		Host theHost = new Host(Console.Out);
		string theLine;

		while ((theLine = Console.ReadLine()) != null && theHost.Execute(theLine))
		{
		}
	}

	/// <summary>
	/// Runs one command: click X Y, press X Y, release, wait S or look. False once the game has quit.
	/// </summary>
	public bool Execute(string theLine)
	{
		string[] theWords = theLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float[] theValues = new float[theWords.Length];
		// The command word with the count of its numbers: "click 2"; empty when a number is not one.
		string theCommand = theWords.Length == 0 ? string.Empty : theWords[0] + " " + (theWords.Length - 1);

		for (int theIndex = 1; theIndex < theWords.Length; theIndex++)
		{
			if (!float.TryParse(theWords[theIndex], NumberStyles.Float, CultureInfo.InvariantCulture, out theValues[theIndex])) theCommand = string.Empty;
		}
		switch (theCommand)
		{
			case "click 2":
				Engine.Press(theValues[1], theValues[2]);
				if (!Engine.quit) Engine.Release();
				break;
			case "press 2":
				Engine.Press(theValues[1], theValues[2]);
				break;
			case "release 0":
				Engine.Release();
				break;
			case "wait 1":
				for (float theEnd = Time.time + theValues[1]; Time.time < theEnd - 0.001f && !Engine.quit;) Engine.Frame();
				break;
			case "look 0":
				Look();
				break;
			default:
				itsOutput.WriteLine("commands: click X Y, press X Y, release, wait S, look");
				break;
		}
		return !Engine.quit;
	}

	/// <summary>
	/// Prints a 16x12 raster of 40-pixel cells, each showing the enabled renderer there by its texture
	/// offset in quarters, then what GUI drew, the listener volume and the sources playing.
	/// </summary>
	private void Look()
	{
		string[,] theCells = new string[12, 16];

		foreach (GameObject theObject in Engine.objects)
		{
			Renderer theRenderer = theObject.GetComponent<Renderer>();
			Vector2 thePoint = Engine.ToScreen(theObject.transform.position);
			int theColumn = Mathf.FloorToInt(thePoint.x / 40.0f);
			int theRow = Mathf.FloorToInt(thePoint.y / 40.0f);

			if (theRenderer && theRenderer.enabled && 0 <= theColumn && theColumn < 16 && 0 <= theRow && theRow < 12)
			{
				Vector2 theOffset = theRenderer.material.mainTextureOffset;
				theCells[theRow, theColumn] = Mathf.RoundToInt(theOffset.x * 4.0f).ToString() + Mathf.RoundToInt(-theOffset.y * 4.0f);
			}
		}
		for (int theRow = 0; theRow < 12; theRow++)
		{
			string[] theLine = new string[16];
			for (int theColumn = 0; theColumn < 16; theColumn++) theLine[theColumn] = theCells[theRow, theColumn] ?? "..";
			itsOutput.WriteLine(string.Join(" ", theLine));
		}
		foreach (string theItem in Engine.drawn) itsOutput.WriteLine(theItem);
		itsOutput.WriteLine("volume " + AudioListener.volume.ToString("0.000"));
		foreach (GameObject theObject in Engine.objects)
		{
			AudioSource theSource = theObject.GetComponent<AudioSource>();
			if (theSource && theSource.isPlaying) itsOutput.WriteLine("playing " + theSource.clip.name + " " + theSource.volume.ToString("0.00"));
		}
	}

	#region Scene "RgbField"

	private static void BuildScene()
	{
		GameObject theController = new GameObject("GameController") { tag = "GameController" };
		theController.AddComponent<AudioSource>();
		GameMasterController theMaster = theController.AddComponent<GameMasterController>();
		GameScoreManager theScore = theController.AddComponent<GameScoreManager>();
		AudioVolumeManager theVolume = theController.AddComponent<AudioVolumeManager>();
		theVolume.itsPrefsKey = "UserPrefs_Volume";
		theVolume.itsDefaultPosition = 500;

		// The two tiles that GameMasterController copies, parked off screen.
		theMaster.itsOddCell = Child(theController, "OddCell", 0.0f, -10.0f);
		theMaster.itsOddCell.AddComponent<GameCellAction>().isOddCell = true;
		theMaster.itsOddCell.AddComponent<UvOffset>();
		theMaster.itsNormalCell = Child(theController, "NormalCell", 1.0f, -10.0f);
		theMaster.itsNormalCell.AddComponent<GameCellAction>();
		theMaster.itsNormalCell.AddComponent<UvShifter>();

		// Left of the grid, beside the try scores: TryDisplay0 and the copies stacked below it.
		GameObject theTries = new GameObject("TryDisplay");
		theTries.transform.position = new Vector3(-3.25f, 0.0f, 0.0f);
		Child(theTries, "TryDisplay0", 0.0f, 1.25f).AddComponent<UvOffset>();
		theMaster.itsTryDisplay = theTries.AddComponent<TryDisplayController>();

		// Right of the grid, above the score: the bars rise 0.003 units a point.
		GameObject theTimer = new GameObject("TimerDisplay");
		theTimer.transform.position = new Vector3(3.25f, -1.75f, 0.0f);
		Child(theTimer, "ShortTimer", 0.0f, 0.0f);
		Child(theTimer, "LongTimer", 0.5f, 0.0f);
		Child(theTimer, "BottomLine", 0.0f, -0.5f);
		theScore.itsTimerDisplay = theTimer.transform;

		string theTexts = Path.Combine(AppContext.BaseDirectory, "Texts");
		theMaster.itsVersionText = Text(Path.Combine(theTexts, "Version.txt"));
		theMaster.itsHitSndVolume = 0.8f;
		theMaster.itsLoseSndVolume = 0.6f;
		theMaster.itsEndSndVolume = 1.0f;
		theMaster.itsOutSndVolume = 1.0f;

		GameObject theHelp = new GameObject("HelpDisplay");
		string[] theHelpFiles = Directory.GetFiles(theTexts, "Help*.txt");
		Array.Sort(theHelpFiles);
		theHelp.AddComponent<HelpManager>().itsHelpTexts = Array.ConvertAll(theHelpFiles, Text);
		theMaster.itsHelpDisplay = theHelp;

		GameObject thePrefs = new GameObject("PrefsDisplay");
		thePrefs.AddComponent<AudioSource>().clip = new AudioClip { name = "Test" };
		thePrefs.AddComponent<LoopAudio>();
		thePrefs.AddComponent<PrefsManager>().itsWhiteSelectorPictures = new Texture2D[] { new Texture2D(), new Texture2D(), new Texture2D(), new Texture2D() };
		theMaster.itsPrefsDisplay = thePrefs;

		foreach (GameObject theObject in new[] { theController, theHelp, thePrefs }) foreach (Component theComponent in theObject.GetComponents<Component>()) Placeholders(theComponent);
		Engine.Add(theController);
		Engine.Add(theTries);
		Engine.Add(theTimer);
	}

	private static GameObject Child(GameObject theParent, string theName, float theX, float theY)
	{
		GameObject theChild = new GameObject(theName);
		theChild.transform.parent = theParent.transform;
		theChild.transform.localPosition = new Vector3(theX, theY, 0.0f);
		theChild.AddComponent<Renderer>();
		return theChild;
	}

	private static TextAsset Text(string thePath)
	{
		return new TextAsset(File.ReadAllText(thePath).Trim());
	}

	/// <summary>
	/// Fills each empty style, picture and sound field with a blank placeholder named after the
	/// field: itsStartButtonStyle gets the style "StartButton".
	/// </summary>
	private static void Placeholders(Component theComponent)
	{
		foreach (FieldInfo theField in theComponent.GetType().GetFields())
		{
			string theName = theField.Name.Replace("its", string.Empty).Replace("Style", string.Empty).Replace("Picture", string.Empty).Replace("Clip", string.Empty);
			if (theField.GetValue(theComponent) != null) continue;
			if (theField.FieldType == typeof(GUIStyle)) theField.SetValue(theComponent, new GUIStyle { name = theName });
			if (theField.FieldType == typeof(Texture2D)) theField.SetValue(theComponent, new Texture2D { name = theName });
			if (theField.FieldType == typeof(AudioClip)) theField.SetValue(theComponent, new AudioClip { name = theName });
		}
	}

	#endregion
}
