using UnityEngine;

public class SoundDestroyer: MonoBehaviour{
	public AudioSource aus;

	// Use this for initialization
	void Start () {
		// With no source assigned, the object is removed at once.
		if(!aus){
			Destroy(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The object lives exactly as long as its clip is playing.
		if(!aus || !aus.isPlaying){
			Destroy(gameObject);
		}
	}
}
