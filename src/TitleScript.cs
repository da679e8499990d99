/*
 * Handles the title buttons. Either press hides both buttons, stores the scene to load and
 * triggers the fade-out animation. When the fade-out panel reports it has finished, LoadNext loads
 * that scene by name.
 */
using UnityEngine;

public class TitleScript : MonoBehaviour {
	public GameObject goStartButton;
	public GameObject goCreditsButton;
	public GameObject goFadeOut;
	public string strNextLevel = string.Empty;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void LoadNext(){
		Application.LoadLevel(strNextLevel);
	}



	public void StartButtonPress(){
		goStartButton.SetActive(false);
		goCreditsButton.SetActive(false);
		goFadeOut.GetComponent<Animator>().SetTrigger("TriggerFadeOut");
		strNextLevel = "MainGame";
	}

	public void CreditsButtonPress(){
		strNextLevel = "Credits";
		goStartButton.SetActive(false);
		goCreditsButton.SetActive(false);
		goFadeOut.GetComponent<Animator>().SetTrigger("TriggerFadeOut");

	}
}
