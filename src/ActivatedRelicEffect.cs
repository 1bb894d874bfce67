using UnityEngine;

/// <summary>
/// Removes itself and re-enables the main UI canvas, which is looked up by the name "Canvas".
/// </summary>
public class ActivatedRelicEffect : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void DestroyMe() {
        Destroy(gameObject);
    }

    public void ShowMainUI() {
        GameObject.Find("Canvas").GetComponent<Canvas>().enabled = true;
    }
}
