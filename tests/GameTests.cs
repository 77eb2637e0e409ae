/*
 * Drives a Host end to end as a user would. Each test gets a new Host writing to one StringWriter
 * and a fresh, empty temporary PlayerPrefs file. It sends command lines through Execute and checks
 * the printed text. Run returns only the text written during its own commands, so each assertion
 * sees just those steps. ClickOdd and TestVolume read the output of look to find the odd tile and
 * the volume of the test sound.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs, run through the host's commands as a user gives them.
/// </summary>
public class GameTests
{
	private StringWriter itsOutput = new StringWriter();
	private Host itsHost;

	public GameTests()
	{
		// GetTempFileName creates a new empty file, so each test starts with no saved settings,
		// and UnchangedPrefsSaveNothing can check that the file is still empty.
		PlayerPrefs.path = Path.GetTempFileName();
		itsHost = new Host(itsOutput);
	}

	private string Run(string theCommands)
	{
		// The builder's length before the commands marks where this call's output starts, since
		// output from earlier calls stays in the writer.
		int theStart = itsOutput.GetStringBuilder().Length;
		foreach (string theLine in theCommands.Split('\n')) itsHost.Execute(theLine);
		return itsOutput.ToString().Substring(theStart);
	}

	/// <summary>The click on the grid's tile that look shows once among the 100, or on the one beside it.</summary>
	private string ClickOdd(int theShift = 0)
	{
		string[][] theRows = Run("look").Split('\n').Take(12).Select(theLine => theLine.Split(' ')).ToArray();
		// The grid fills columns 3 to 12 and rows 1 to 10 of look's raster, and the one cell value
		// met only once is the odd tile; Single throws unless exactly one such value exists.
		var theOdd = (from theRow in Enumerable.Range(1, 10) from theColumn in Enumerable.Range(3, 10) select (theColumn, theRow))
			.GroupBy(theCell => theRows[theCell.theRow][theCell.theColumn]).Single(theGroup => theGroup.Count() == 1).Single();
		// A shift moves the click one column right, or left from column 12 so that it stays on the
		// grid. Worked: the odd tile at column 5, row 2 gives click 220 100, and with a shift of
		// 1, click 260 100.
		return "click " + (40 * (theOdd.theColumn + (theOdd.theColumn < 12 ? theShift : -theShift)) + 20) + " " + (40 * theOdd.theRow + 20);
	}

	private float TestVolume(string theCommands)
	{
		// Reads the playing line of the source whose clip is Test; with no such line the group is
		// empty and float.Parse throws.
		return float.Parse(Regex.Match(Run(theCommands + "\nlook"), @"playing Test (\S+)").Groups[1].Value, CultureInfo.InvariantCulture);
	}

	[Fact]
	public void MenuAppearsAfterTheOpening()
	{
		Assert.DoesNotContain("button", Run("wait 0.4\nlook"));
		string theMenu = Run("wait 0.2\nlook");
		Assert.Contains("label 220,120 200x20 Version 1.0", theMenu);
		foreach (string theButton in new[] { "Start", "Prefs", "Help", "Quit" }) Assert.Contains("button " + theButton + "Button", theMenu);
	}

	[Fact]
	public void QuitButtonEndsTheRun()
	{
		Run("wait 1\nclick 320 370");
		Assert.True(itsHost.Execute("wait 0.4"));
		Assert.False(itsHost.Execute("wait 0.2"));
	}

	[Fact]
	public void SevenHitsGiveTheResult()
	{
		string thePlay = Run("wait 1\nclick 320 190");
		for (int theTry = 0; theTry < 7; theTry++) thePlay += Run("wait 2") + Run(ClickOdd());
		thePlay += Run("wait 1\nlook");

		Assert.Equal(7, Regex.Matches(thePlay, "sound HitSnd 0.80").Count);
		Assert.Contains("sound EndSnd", thePlay);
		Match theResult = Regex.Match(thePlay, @"\n(\d+)\n[^直]*直前の成績 \( ((?:\d+\.\d )+)\) (\d+\.\d) 点");
		// Tries are printed with one decimal, so dropping the point gives tenths: 1.2 becomes 12.
		int[] theTries = theResult.Groups[2].Value.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(theText => int.Parse(theText.Replace(".", string.Empty))).ToArray();
		Assert.Equal(7, theTries.Length);
		Assert.Equal(theTries.Min(), int.Parse(theResult.Groups[1].Value));
		// Worked: seven tries of 12.0 give 840 tenths in all and a minimum of 120; 840 / 7000 *
		// 120 = 14.4, floored to 14 and divided by 10, prints 1.4.
		Assert.Equal((Math.Floor(theTries.Sum() / 7000.0 * theTries.Min()) / 10).ToString("0.0", CultureInfo.InvariantCulture), theResult.Groups[3].Value);
		Assert.Contains("button StartButton", thePlay.Substring(theResult.Index));
	}

	[Fact]
	public void WrongTileLosesAndTheRoundGoesOn()
	{
		Run("wait 1\nclick 320 190\nwait 2");
		// A shift of 1 clicks the tile beside the odd one.
		string theWrong = Run(ClickOdd(1));
		Assert.Contains("sound LoseSnd 0.60", theWrong);
		Assert.DoesNotContain("HitSnd", theWrong);
		Assert.Contains("sound HitSnd", Run(ClickOdd()));
	}

	[Fact]
	public void TimeOutEndsTheGameAndANewOneStarts()
	{
		string thePlay = Run("wait 1\nclick 320 190\nwait 53\nlook");
		Assert.Contains("sound OutSnd", thePlay);
		Assert.DoesNotContain("EndSnd", thePlay);
		// When time runs out only the first try has a value, and the other six show as dashes.
		Assert.Contains("直前の成績 ( 0.0 - - - - - - ) 0.0 点", thePlay);
		Run("click 320 190\nwait 2");
		Assert.Contains("sound HitSnd", Run(ClickOdd()));
	}

	[Fact]
	public void ColourChangeReloadsTheScene()
	{
		Run("wait 1\nclick 320 262\nwait 0.2\nclick 170 176\nclick 320 432\nwait 0.5");
		Assert.Equal(0, PlayerPrefs.GetInt("UserPrefs_Bleach", 3));
		Assert.DoesNotContain("button", Run("look"));
		string thePlay = Run("wait 1\nclick 320 190\nwait 1\nlook");
		Assert.Equal(33, Regex.Matches(thePlay, "03").Count);
		Assert.Contains("sound HitSnd", Run(ClickOdd()));
	}

	[Fact]
	public void UnchangedPrefsSaveNothing()
	{
		Assert.Contains("button StartButton", Run("wait 1\nclick 320 262\nwait 0.2\nclick 320 432\nwait 0.3\nlook"));
		Assert.Equal(string.Empty, File.ReadAllText(PlayerPrefs.path));
	}

	[Fact]
	public void VolumeIsSavedAndReadOnANewStart()
	{
		Assert.Contains("volume 0.091", Run("wait 1\nclick 320 262\nwait 0.2\npress 320 296\nrelease\nclick 320 432\nwait 0.3\nlook"));
		// A second Host restarts the engine with the same PlayerPrefs path, so it reads the
		// position the first Host saved.
		itsHost = new Host(itsOutput);
		Assert.Equal(502, GameObject.FindWithTag("GameController").GetComponent<AudioVolumeManager>().RefVolumePosition());
		Assert.Equal(0.0914f, AudioListener.volume, 4);
	}

	[Fact]
	public void TestSoundFadesInAndOut()
	{
		Run("wait 1\nclick 320 262\nwait 0.2");
		Assert.InRange(TestVolume("press 320 296\nwait 0.04"), 0.1f, 0.9f);
		Assert.Equal(1.0f, TestVolume("wait 0.2"));
		Assert.Equal(1.0f, TestVolume("release\nwait 0.4"));
		Assert.InRange(TestVolume("wait 0.2"), 0.1f, 0.9f);
		Assert.Equal(1.0f, TestVolume("press 320 296\nwait 0.2"));
		Assert.DoesNotContain("playing", Run("release\nwait 1\nlook"));
	}

	[Fact]
	public void HelpPagesAndThePageKept()
	{
		string thePage = Run("wait 1\nclick 320 316\nwait 0.2\nlook");
		Assert.Contains("1 / 3", thePage);
		Assert.DoesNotContain("PrevBtn", thePage);
		Assert.Contains("2 / 3", Run("click 384 448\nlook"));
		thePage = Run("click 448 448\nlook");
		Assert.Contains("3 / 3", thePage);
		Assert.DoesNotContain("NextBtn", thePage);
		Assert.Contains("2 / 3", Run("click 256 448\nlook"));
		Assert.Contains("1 / 3", Run("click 192 448\nlook"));
		Assert.Contains("button StartButton", Run("click 448 448\nclick 320 448\nwait 0.3\nlook"));
		Assert.Contains("3 / 3", Run("click 320 316\nwait 0.2\nlook"));
	}
}
