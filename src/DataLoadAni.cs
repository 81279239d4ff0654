using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DataLoadAni : MonoBehaviour {
	public GameObject aniPref;
	public GameObject basicObj;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// After one second, the static object is swapped for the animated one.
	/// </summary>
	IEnumerator AniStart() {
		yield return new WaitForSeconds(1.0f);
		basicObj.gameObject.SetActive(false);
		aniPref.gameObject.SetActive(true);		
	}
}
