using UnityEngine;

/// <summary>
/// Holds the overlay sprite. No method shown here changes it yet.
/// </summary>
public class LoadingPref : MonoBehaviour {

    public UI2DSprite loadingUISpr;

    private float nTime = 0;
    private float alphatime = 0.15f;

    void Awake()
    {

    }

    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update ()
	{
    }
}
