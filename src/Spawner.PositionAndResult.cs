using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Networking;

/// <summary>
/// Spawner's position, the end of the game (result, surrender) and the starting camera.
/// </summary>
public partial class Spawner : NetworkBehaviour
{
	// The start point of this side's soldiers, beyond the map edge (setup), and the point a
	// soldier of the other side is removed at.
	[SyncVar]
	public Vector3 currentPosition;

	public Vector3 NetworkcurrentPosition
	{
		get { return currentPosition; }
		set { SetSyncVar(value, ref currentPosition, 131072u); }
	}

	/// <summary>
	/// The camera starts over the local player's base: the left edge of the map for faction 0,
	/// the right edge for faction 1.
	/// </summary>
	[ClientRpc]
	public void Rpc_setInitialCameraPosition()
	{
		if (isLocalPlayer)
		{
			CameraControl camControl = (CameraControl)FindObjectOfType(typeof(CameraControl));
			float x = camControl.minX;
			if (faction != 0)
			{
				x = camControl.maxX;
			}
			Camera.main.transform.position = new Vector3(x, Camera.main.transform.position.y, Camera.main.transform.position.z);
		}
	}

	public void CallRpc_setInitialCameraPosition()
	{
		Rpc_setInitialCameraPosition();
	}

	/// <summary>
	/// Shows the end of the game to the local player: in a single-player scenario through its own
	/// win or loss log (stats, score, the AI switched off), otherwise in txt_Victory. Sent again
	/// on every win check, so it only shows and logs what the scenarios log once.
	/// </summary>
	[ClientRpc]
	public void Rpc_ShowWinLossMessage(int winningFaction, bool opponentLeft)
	{
		bool won = getLocalSpawner().faction == winningFaction;
		Text txt_Victory = GameObject.Find("txt_Victory").GetComponent<Text>();
		txt_Victory.enabled = true;

		if (SPScenario != null)
		{
			if (won)
			{
				SPScenario.logSinglePlayerWin();
			}
			else
			{
				SPScenario.logSinglePlayerLoss();
			}
		}
		else
		{
			if (winningFaction == 0)
			{
				txt_Victory.text = "Red Victory";
				txt_Victory.GetComponent<Outline>().effectColor = new Color(255, 0, 0, 255);
			}
			else
			{
				txt_Victory.text = "Blue Victory";
				txt_Victory.GetComponent<Outline>().effectColor = new Color(0, 0, 255, 255);
			}
			if (won)
			{
				txt_Victory.text += "\nYou win!";
			}
			else
			{
				txt_Victory.text += "\nYou lose.";
			}
			if (opponentLeft)
			{
				txt_Victory.text += "\nYour opponent left the game.";
			}
		}
	}

	public void CallRpc_ShowWinLossMessage(int winningFaction, bool opponentLeft)
	{
		Rpc_ShowWinLossMessage(winningFaction, opponentLeft);
	}

	/// <summary>
	/// Counts a multiplayer game, and a win when the local player's side won, once per match: the
	/// menu clears LastMPResult on every visit.
	/// </summary>
	[ClientRpc]
	public void Rpc_SetWinOrLoss(int winningFaction)
	{
		if (SPScenario == null && PlayerPrefs.GetString("LastMPResult") == string.Empty)
		{
			bool won = getLocalSpawner().faction == winningFaction;
			PlayerPrefs.SetString("LastMPResult", won ? "Win" : "Loss");
			PlayerPrefs.SetInt("MultiPlayerGameCount", PlayerPrefs.GetInt("MultiPlayerGameCount") + 1);
			if (won)
			{
				PlayerPrefs.SetInt("MultiPlayerGameWins", PlayerPrefs.GetInt("MultiPlayerGameWins") + 1);
			}
		}
	}

	public void CallRpc_SetWinOrLoss(int winningFaction)
	{
		Rpc_SetWinOrLoss(winningFaction);
	}

	/// <summary>
	/// The surrendering side loses: the other side becomes the winner, which the win check in
	/// Update keeps reporting, and the result is shown at once the same way.
	/// </summary>
	[Command]
	public void Cmd_Surrender()
	{
		surrendered = true;
		Networkwinner = false;
		int winningFaction = faction == 0 ? 1 : 0;
		foreach (Spawner spawner in FindObjectsOfType(typeof(Spawner)) as Spawner[])
		{
			if (spawner != this)
			{
				spawner.Networkwinner = true;
				winningFaction = spawner.faction;
			}
		}
		Rpc_ShowWinLossMessage(winningFaction, false);
		Rpc_SetWinOrLoss(winningFaction);
		Rpc_HideGUI();
	}

	public void CallCmd_Surrender()
	{
		Cmd_Surrender();
	}

	// Callers for the commands of Spawner.SpawnAndBuild and Spawner.PowersAndItems that only the new classes send.
	public void CallCmd_UpgradeSoldier(NetworkInstanceId id, int upgradeIndex)
	{
		Cmd_UpgradeSoldier(id, upgradeIndex);
	}

	public void CallCmd_UpgradeSnowFort(NetworkInstanceId id)
	{
		Cmd_UpgradeSnowFort(id);
	}

	public void CallCmd_HealSoldiersInRange(NetworkInstanceId medicID, Vector3 center, float range, float lane)
	{
		Cmd_HealSoldiersInRange(medicID, center, range, lane);
	}

	private Spawner getLocalSpawner()
	{
		Spawner localSpawner = null;
		foreach (Spawner spawner in FindObjectsOfType(typeof(Spawner)) as Spawner[])
		{
			if (spawner.isLocalPlayer)
			{
				localSpawner = spawner;
			}
		}
		return localSpawner;
	}
}
