using UnityEngine;

public class PromotionIndicator : MonoBehaviour {

	public AudioClip trumpetVictory;
	public AudioSource buttonAudio;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void clear(){
		// The sprite is hidden at once and the object is removed after 3 seconds.
		GetComponentInChildren<SpriteRenderer>().enabled = false;
		Destroy(gameObject,3f);
	}

	public void playSoundClick(){
		// The AudioSource is taken from this object the first time if none was assigned.
		if(buttonAudio==null){
			
			buttonAudio = gameObject.GetComponent<AudioSource>();
		}
		
		buttonAudio.PlayOneShot(trumpetVictory);
	}
}
