using UnityEngine;

public class ScreenManager
{
	#region Methods (1) 
	// Public Methods (1) 

	/// <summary>
	/// The GUI.matrix that fits the 640x480 layout onto the screen, evenly scaled and centred, after
	/// scaling it by theScale and turning it by theAngle degrees about thePivot (layout pixels).
	/// </summary>
	public static Matrix4x4 GetGuiMatrix(Vector2 thePivot, float theScale, float theAngle)
	{
		Matrix4x4 theMatrix = Matrix4x4.identity;
		float theFit = Mathf.Min(Screen.width / 640.0f, Screen.height / 480.0f);
		float theCos = Mathf.Cos(theAngle * Mathf.Deg2Rad) * theScale * theFit;
		float theSin = Mathf.Sin(theAngle * Mathf.Deg2Rad) * theScale * theFit;

		theMatrix[0, 0] = theCos;
		theMatrix[0, 1] = -theSin;
		theMatrix[1, 0] = theSin;
		theMatrix[1, 1] = theCos;
		theMatrix[0, 3] = thePivot.x * theFit - theCos * thePivot.x + theSin * thePivot.y + (Screen.width - 640.0f * theFit) / 2;
		theMatrix[1, 3] = thePivot.y * theFit - theSin * thePivot.x - theCos * thePivot.y + (Screen.height - 480.0f * theFit) / 2;
		return theMatrix;
	}
	#endregion Methods 
}
