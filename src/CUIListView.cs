using System;
using UnityEngine;

/// <summary>
/// A list of rows made from a row template and filled through OnUpdateItem.
/// </summary>
public class CUIListView : MonoBehaviour
{
	public Func<int> OnGetItemCount;
	public Action<int, GameObject> OnUpdateItem;

	public void Init()
	{
	}

	public void Refresh()
	{
	}

	public void SetFocus(int index)
	{
	}
}
