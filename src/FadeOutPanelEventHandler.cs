using UnityEngine;

public class FadeOutPanelEventHandler : MonoBehaviour {
	public TitleScript ts;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Called from the fade-out animation when it finishes; it loads whichever level the title set.
	/// </summary>
	public void FadeOutFinished(){
		Debug.Log("Title Fade out finished. Load next level.");
		ts.LoadNext();
	}
}
