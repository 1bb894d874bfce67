using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// One of the six soldier upgrade buttons (btn_UpgradeHealth, ...). Soldier.showUpgradeInterface
/// binds it to the selected soldier; a click asks the server, through the local player's Spawner,
/// to promote that soldier with this button's upgrade (level × 100 credits).
/// </summary>
public class UpgradeSoldierButton : MonoBehaviour {

	public NetworkInstanceId currentSoldierNetID;
	public int faction;

	/// <summary>
	/// The index Soldier.upgrade takes: 0 health, 1 range, 2 snowballs, 3 speed, 4 building speed,
	/// 5 accuracy.
	/// </summary>
	public int upgradeIndex;

	public void upgradeSoldier()
	{
		Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
		foreach (Spawner spawner in spawners)
		{
			// Only the local player's Spawner may send the command.
			if (spawner.isLocalPlayer)
			{
				spawner.CallCmd_UpgradeSoldier(currentSoldierNetID, upgradeIndex);
			}
		}
	}
}
