/*
 * Acts on one networked object found by currentNetID: showToolTip shows a sacrifice hint for
 * snowmen when tooltips are enabled, and detonate closes the fort or snowman interface before
 * asking the local player's spawner to detonate it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class SacrificeButton : MonoBehaviour {

	public NetworkInstanceId currentNetID;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void showToolTip(){
		GameObject obj = ClientScene.FindLocalObject(currentNetID);

		if(PlayerPrefs.GetInt("showToolTips")==1){
			if(obj.GetComponent<Snowman>()!=null){
				Text txt_TT = GameObject.Find("txt_TT").GetComponent<Text>();
				txt_TT.text = "Sacrifice a snowman for a massive energy boost.";
			}
		}
	}

	public void detonate(){

		GameObject obj = ClientScene.FindLocalObject(currentNetID);
		//deactivate the interface page where we came from


		if(obj.GetComponent<SnowFort>()!=null){

			obj.GetComponent<SnowFort>().hideInterface();

		}
		

		if(obj.GetComponent<Snowman>()!=null){

			obj.GetComponent<Snowman>().hideInterface();
		}


		//detonate the structure
		Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
		
		// Only the local player's spawner sends the command.
		foreach (Spawner sp in spawners){
			
			if(sp.isLocalPlayer){
				sp.CallCmd_DetonateStructure(currentNetID);
			}
		}
	}
}
