/*
 * Shows a paged viewer over an array of text assets, with first, previous, next, last and close
 * buttons. The Start coroutine waits for the close request, pauses 0.1 seconds and then destroys
 * the object. The current page is a static field, so a newly created viewer opens on the page the
 * previous one last showed.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HelpManager : MonoBehaviour
{
	#region Members (13) 
	// Public Members (9) 

	public TextAsset[] itsHelpTexts;
	public GUIStyle itsHelpStyle;
	public GUIStyle itsPageLtStyle;
	public GUIStyle itsPageRtStyle;

	public GUIStyle itsTopBtnStyle;
	public GUIStyle itsPrevBtnStyle;
	public GUIStyle itsNextBtnStyle;
	public GUIStyle itsEndBtnStyle;
	public GUIStyle itsCloseBtnStyle;

	// Private Members (4) 

	private string[] itsHelpStrings;
	private int itsHelpSize;
	private bool itsCloseRequest;

	private Matrix4x4 itsGuiMatrix;
	#endregion Members 

	#region MonoBehaviours (3) 
	// Public MonoBehaviours (3) 

	public virtual void Awake()
	{
		int index = 0;
		itsHelpSize = itsHelpTexts.Length;
		itsHelpStrings = new string[itsHelpSize];

		for (index = 0; index < itsHelpSize; ++index) itsHelpStrings[index] = itsHelpTexts[index].text;
		// The remembered page carries over between instances, so it is clamped to this instance's
		// last page index.
		itsHelpPage = Mathf.Min(itsHelpPage, itsHelpSize - 1);

		itsCloseRequest = false;
	}

	public virtual IEnumerator Start()
	{
		itsGuiMatrix = ScreenManager.GetGuiMatrix(Vector2.zero, 1, 0);
		while (!itsCloseRequest) yield return null;
		yield return new WaitForSeconds(0.1f);

		Destroy(gameObject);
	}

	public virtual void OnGUI()
	{
		GUI.matrix = itsGuiMatrix;

		GUI.Label(new Rect(20,20,600,400), itsHelpStrings[itsHelpPage], itsHelpStyle);
		GUI.Label(new Rect(50,438,100,20), "page :", itsPageLtStyle);
		GUI.Label(new Rect(22,438,100,20), (itsHelpPage + 1).ToString() + " / " + itsHelpSize, itsPageRtStyle);

		// After close is pressed, the buttons disappear while the page text keeps drawing until
		// the object is destroyed.
		if (!itsCloseRequest) {
			if (GUI.Button(new Rect(304, 432, 32, 32), string.Empty, itsCloseBtnStyle)) itsCloseRequest = true;
			// First and previous appear only past the first page, and next and last only before
			// the final page, so the page stays within 0 to size minus 1.
			if (0 < itsHelpPage) {
				if (GUI.Button(new Rect(176,432,32,32), string.Empty, itsTopBtnStyle)) itsHelpPage = 0;
				if (GUI.Button(new Rect(240,432,32,32), string.Empty, itsPrevBtnStyle)) --itsHelpPage;
			}
			if (itsHelpPage < itsHelpSize - 1) {
				if (GUI.Button(new Rect(368,432,32,32), string.Empty, itsNextBtnStyle)) ++itsHelpPage;
				if (GUI.Button(new Rect(432,432,32,32), string.Empty, itsEndBtnStyle)) itsHelpPage = itsHelpSize - 1;
			}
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

	#region Static Members (1) 
	// Private Static Members (1) 

	[System.NonSerializedAttribute]
	private static int itsHelpPage = 0;
	#endregion Static Members 
}
