using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A defensive position of a snow fort. A soldier of the fort's faction that reaches an active,
/// open and free slot takes it (Soldier.checkForSlotWithinRange); the slot button cycles it.
/// </summary>
public class SnowFortSlot : NetworkBehaviour
{
	[SyncVar]
	public bool active;
	// A new slot is closed until the player opens it.
	[SyncVar]
	public bool closed = true;

	public int faction = -1;
	public Soldier occupant;
	// A released soldier may not take the same slot again, so it walks on.
	public Soldier previousOccupant;

	public bool Networkactive
	{
		get { return active; }
		set { SetSyncVar(value, ref active, 1u); }
	}

	public bool Networkclosed
	{
		get { return closed; }
		set { SetSyncVar(value, ref closed, 2u); }
	}

	/// <summary>
	/// Hangs the slot under its fort at the given local position and registers it in the fort's
	/// slots, the way SnowBlock.Rpc_Setup registers a block in the fort's blocks.
	/// </summary>
	[ClientRpc]
	public void Rpc_Setup(NetworkInstanceId fortID, string name, Vector3 position, bool active, int faction, int slotIndex)
	{
		SnowFort fort = ClientScene.FindLocalObject(fortID).GetComponent<SnowFort>();
		gameObject.transform.parent = fort.transform;
		gameObject.name = name;
		gameObject.transform.localPosition = position;
		this.active = active;
		this.faction = faction;
		fort.slots[slotIndex] = this;
	}

	[ClientRpc]
	public void Rpc_SetOccupant(NetworkInstanceId soldierID)
	{
		occupant = ClientScene.FindLocalObject(soldierID).GetComponent<Soldier>();
	}

	public void CallRpc_SetOccupant(NetworkInstanceId soldierID)
	{
		Rpc_SetOccupant(soldierID);
	}

	/// <summary>
	/// Server side, through Spawner.Cmd_CycleSlot: a closed slot opens, an occupied slot releases
	/// its soldier, and an open empty slot closes.
	/// </summary>
	public void cycle()
	{
		if (closed)
		{
			Networkclosed = false;
		}
		else if (occupant != null)
		{
			previousOccupant = occupant;
			occupant = null;
		}
		else
		{
			Networkclosed = true;
		}
	}
}
