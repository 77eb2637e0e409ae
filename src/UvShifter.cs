using UnityEngine;

/// <summary>
/// Moves a normal tile's texture offset, so that each colour band shows its own cell.
/// </summary>
[System.Serializable]
public class UvShifter : MonoBehaviour
{
	#region Methods (1) 
	// Public Methods (1) 

	public virtual void ShiftUv(float theX, float theY)
	{
		Material theMaterial = GetComponent<Renderer>().material;
		theMaterial.mainTextureOffset = new Vector2(theMaterial.mainTextureOffset.x + theX, theMaterial.mainTextureOffset.y + theY);
	}
	#endregion Methods 
}
