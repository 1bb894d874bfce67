/*
 * Trigger that forwards each entering collider to its sled's tryBoarding.
 */
using UnityEngine;

public class SledCatcher : MonoBehaviour {
	public Sled parent;
	
	void Start () 
	{

	}


	public void OnTriggerEnter2D(Collider2D other)
	{
		parent.tryBoarding(other);
	}
}
