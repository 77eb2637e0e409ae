/*
 * Builds seven try indicators by cloning the child TryDisplay0 six times, each clone 0.5 units
 * lower. Renderers and UvOffset components are kept in parallel arrays of seven. StartGame shows
 * every indicator, SetTryCount shifts one indicator's texture, and StopGame hides them all and
 * resets every offset.
 */
using UnityEngine;

[System.Serializable]
public class TryDisplayController : MonoBehaviour
{
	#region Members (2) 
	// Private Members (2) 

	private Renderer[] itsDisplayRenderers;
	private UvOffset[] itsDisplayOffsets;
	#endregion Members 

	#region MonoBehaviours (1) 
	// Public MonoBehaviours (1) 

	public virtual void Start()
	{
		int index;
		Transform current_transform;
		Transform root_transform;
		GameObject child_object;
		Vector3 child_pos;
		
		itsDisplayRenderers = new Renderer[7];
		itsDisplayOffsets = new UvOffset[7];

		root_transform = transform;
		current_transform = root_transform.Find("TryDisplay0");
		itsDisplayRenderers[0] = current_transform.GetComponent<Renderer>();
		itsDisplayRenderers[0].enabled = false;
		itsDisplayOffsets[0] = current_transform.GetComponent<UvOffset>();
		child_object = current_transform.gameObject;
		child_pos = current_transform.position;
	
		for (index = 1; 7 > index; ++index) {
			// Clone i sits i * 0.5 units below the template, so the sixth is 3 units down. It is
			// named TryDisplay1 to TryDisplay6, matching its array index.
			GameObject new_display = Object.Instantiate<GameObject>(child_object, child_pos - new Vector3(0, index * 0.5f, 0), Quaternion.identity);
			new_display.name = "TryDisplay" + index.ToString("D1");
			current_transform = new_display.transform;
			// Parenting after instantiation keeps the world position chosen above.
			current_transform.parent = root_transform;
			itsDisplayRenderers[index] = current_transform.GetComponent<Renderer>();
			itsDisplayRenderers[index].enabled = false;
			itsDisplayOffsets[index] = current_transform.GetComponent<UvOffset>();
		}
	}
	#endregion MonoBehaviours 

	#region Methods (3) 
	// Public Methods (3) 

	public virtual void StartGame()
	{
		int index = 0;
		
		for (index = 0; 7 > index; ++index) itsDisplayRenderers[index].enabled = true;
	}

	public virtual void StopGame()
	{
		int index = 0;

		for (index = 0; 7 > index; ++index) {
			itsDisplayRenderers[index].enabled = false;
			// Resetting each offset to zero undoes any shift from SetTryCount before the next
			// game.
			itsDisplayOffsets[index].OffsetUv(0, 0);
		}
	}

	public virtual void SetTryCount(int theValue)
	{
		// The value indexes the seven arrays, so it must be from 0 to 6. The texture shift of
		// -0.25 persists until StopGame clears it.
		itsDisplayOffsets[theValue].OffsetUv(0.0f, -0.25f);
	}
	#endregion Methods 
}
