using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This component has no behaviour yet. Both of its methods are empty.
/// </summary>
public class SinglePlayerLevelSelect : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
