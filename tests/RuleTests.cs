/*
 * Checks volume, score and GUI scaling rules against fixed numbers, each test getting a fresh
 * temporary prefs file from the constructor.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests
{
	public RuleTests()
	{
		PlayerPrefs.path = Path.GetTempFileName();
	}

	[Fact]
	public void VolumeManagerLoadsClampsAndFollowsItsCurve()
	{
		AudioVolumeManager theManager = new GameObject("Volume").AddComponent<AudioVolumeManager>();
		theManager.itsPrefsKey = "Volume";
		theManager.itsDefaultPosition = 200;
		// The stored 1500 lies above the range and loads as 1000, which is full volume.
		PlayerPrefs.SetInt("Volume", 1500);

		theManager.Awake();
		Assert.Equal(1000, theManager.RefVolumePosition());
		Assert.Equal(1.0f, AudioListener.volume);
		theManager.SetVolumePosition(500);
		// Half the position range gives about 0.0905 rather than 0.5, so the curve is not linear.
		Assert.Equal(0.0905f, AudioListener.volume, 4);
		Assert.Equal(500, theManager.LinearToPosition(AudioListener.volume));
		Assert.Equal(0, theManager.LinearToPosition(0.0f));
		theManager.SetVolumePosition(-5);
		Assert.Equal(0.0f, AudioListener.volume);
	}

	[Fact]
	public void VolumeManagerWithoutKeyUsesDefaultAndSavesNothing()
	{
		AudioVolumeManager theManager = new GameObject("Volume").AddComponent<AudioVolumeManager>();
		theManager.itsPrefsKey = string.Empty;
		// The negative default clamps to 0, and an empty key leaves the prefs file empty.
		theManager.itsDefaultPosition = -30;

		theManager.Awake();
		theManager.SavePrefs();
		Assert.Equal(0, theManager.RefVolumePosition());
		Assert.Equal(string.Empty, File.ReadAllText(PlayerPrefs.path));
	}

	[Fact]
	public void ScoresShowInTenths()
	{
		GameScoreManager theScore = new GameObject("Score").AddComponent<GameScoreManager>();

		Assert.Equal("53.7", theScore.MakeScoreString(537));
		Assert.Equal("5.0", theScore.MakeScoreString(50));
		Assert.Equal("100.0", theScore.MakeScoreString(1000));
	}

	[Fact]
	public void GuiMatrixFitsTheLayoutOntoAnotherScreen()
	{
		Screen.SetResolution(1280, 720, false);
		try
		{
			Matrix4x4 theMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
			Vector3 theFirst = theMatrix.MultiplyPoint3x4(new Vector3(0.0f, 0.0f, 0.0f));
			Vector3 theLast = theMatrix.MultiplyPoint3x4(new Vector3(640.0f, 480.0f, 0.0f));

			// The 640 by 480 layout scales by 720/480 = 1.5 to 960 wide, centred with a
			// (1280-960)/2 = 160 margin.
			Assert.Equal((160.0f, 0.0f), (theFirst.x, theFirst.y));
			Assert.Equal((1120.0f, 720.0f), (theLast.x, theLast.y));
		}
		finally
		{
			// Runs even when an assert fails, so later tests see 640 by 480.
			Screen.SetResolution(640, 480, false);
		}
	}
}
