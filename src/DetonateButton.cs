/*
 * Holds the network id of a snow fort or snowman. On hover it writes a matching tooltip when the
 * showToolTips preference is 1. On press it hides that structure's interface and asks the local
 * player's Spawner to detonate it by id.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class DetonateButton : MonoBehaviour {

    /// <summary>
    /// Must name a spawned object before either method runs, since both methods resolve it through
    /// ClientScene.FindLocalObject.
    /// </summary>
    public NetworkInstanceId currentNetID;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void showToolTip()
    {
        GameObject structureObject = ClientScene.FindLocalObject(currentNetID);

        if (PlayerPrefs.GetInt("showToolTips") == 1)
        {
            if (structureObject.GetComponent<SnowFort>() != null)
            {
                Text toolTipText = GameObject.Find("txt_TT").GetComponent<Text>();
                toolTipText.text = "Detonate the snowfort (100 energy) taking out all nearby enemies. The bigger the snowfort the bigger the boom.";
            }
            if (structureObject.GetComponent<Snowman>() != null)
            {
                Text toolTipText = GameObject.Find("txt_TT").GetComponent<Text>();
                toolTipText.text = "Detonate the snowman (100 energy) taking out all nearby enemies.";
            }
        }

    }

    public void detonate()
    {
        GameObject structureObject = ClientScene.FindLocalObject(currentNetID);

        // A fort and a snowman are checked separately, so whichever component is present has its
        // interface hidden.
        if (structureObject.GetComponent<SnowFort>() != null)
        {
            structureObject.GetComponent<SnowFort>().hideInterface();
        }
        if (structureObject.GetComponent<Snowman>() != null)
        {
            structureObject.GetComponent<Snowman>().hideInterface();
        }


        Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];

        foreach (Spawner spawner in spawners)
        {
            if (spawner.isLocalPlayer)
            {
                // The request goes through every local-player spawner found, carrying the same id.
                spawner.CallCmd_DetonateStructure(this.currentNetID);
            }
        }

       
        
    }
}
