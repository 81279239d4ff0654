/*
 * Slides moveObj right at moveSpeed units per second; after about 1005 units of travel it jumps
 * back to x = -962, so it loops across.
 */
using UnityEngine;

public class CloudMove : MonoBehaviour {

	public GameObject moveObj;


	private float _xPosMoveCheck;
	public float moveSpeed = 2;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

		_xPosMoveCheck += moveSpeed * Time.deltaTime;

		moveObj.transform.localPosition += new Vector3(moveSpeed * Time.deltaTime , 0, 0);
		
		if (_xPosMoveCheck > 1005) {
			_xPosMoveCheck = 0;
			moveObj.transform.localPosition = new Vector3(-962, moveObj.transform.localPosition.y,moveObj.transform.localPosition.z);
		}
	}
}
