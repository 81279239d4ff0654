using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A vertical list: one row per item, made from the row template and filled through OnUpdateItem.
/// Rows are named after the template plus their index.
/// </summary>
public class CUIListView : MonoBehaviour
{
	public GameObject itemTemplate;
	public float itemHeight = 100f;

	public Func<int> OnGetItemCount;
	public Action<int, GameObject> OnUpdateItem;

	private List<GameObject> items = new List<GameObject>();

	public void Init()
	{
		for (int i = 0; i < items.Count; i++)
		{
			items[i].SetActive(false);
			Destroy(items[i]);
		}
		items.Clear();

		int count = OnGetItemCount();
		for (int i = 0; i < count; i++)
		{
			GameObject item = Instantiate(itemTemplate);
			item.name = itemTemplate.name + i;
			item.transform.parent = transform;
			item.transform.localScale = new Vector3(1f, 1f, 1f);
			item.transform.localPosition = new Vector3(0f, -itemHeight * i, 0f);
			item.SetActive(true);
			items.Add(item);
			OnUpdateItem(i, item);
		}
		transform.localPosition = new Vector3(0f, 0f, 0f);
	}

	public void Refresh()
	{
		for (int i = 0; i < items.Count; i++)
		{
			OnUpdateItem(i, items[i]);
		}
	}

	/// <summary>
	/// Moves the content so that row index is the first row shown.
	/// </summary>
	public void SetFocus(int index)
	{
		transform.localPosition = new Vector3(0f, itemHeight * index, 0f);
	}
}
