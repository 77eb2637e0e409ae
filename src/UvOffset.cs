using UnityEngine;

/// <summary>
/// Shows one cell of the tile texture: the odd tile's colour and the try displays' marks.
/// </summary>
[System.Serializable]
public class UvOffset : MonoBehaviour
{
	#region Methods (1) 
	// Public Methods (1) 

	public virtual void OffsetUv(float theX, float theY)
	{
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(theX, theY);
	}
	#endregion Methods 
}
