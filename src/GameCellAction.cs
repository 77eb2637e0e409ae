/*
 * Passes a mouse click on this cell to the parent's GameMasterController, which the first cell to
 * start caches for every cell.
 */
using UnityEngine;
using System;

[Serializable]
public class GameCellAction : MonoBehaviour
{
	public bool				isOddCell;

	[NonSerialized]
	static GameMasterController
							itsHost;

	public virtual void Start()
	{
		if (itsHost == null)
		{
			itsHost = transform.parent.GetComponent<GameMasterController>();
		}
	}

	public virtual void OnMouseDown()
	{
		itsHost.HitCell(isOddCell);
	}
}
