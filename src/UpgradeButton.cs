using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The fort menu's upgrade button (btn_Upgrade). SnowFort.showFortInterface sets the fort it acts
/// on; a click hides that fort's interface and asks the server, through the local player's
/// Spawner, to upgrade the fort (level × 100 credits).
/// </summary>
public class UpgradeButton : MonoBehaviour {

	public NetworkInstanceId currentFortNetID;

	public void upgrade()
	{
		GameObject fortObject = ClientScene.FindLocalObject(currentFortNetID);
		fortObject.GetComponent<SnowFort>().hideInterface();

		// Only the local player's Spawner may send the command.
		Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
		foreach (Spawner spawner in spawners)
		{
			if (spawner.isLocalPlayer)
			{
				spawner.CallCmd_UpgradeSnowFort(currentFortNetID);
			}
		}
	}
}
