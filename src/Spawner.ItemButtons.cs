/*
 * Sets whether the local player's two equipped-item buttons can be pressed, for a non-AI spawner.
 * Each button turns on when its slot's charge reaches 100. Relic codes read from the
 * comma-separated activeRelics can then turn a button back off when the current selection doesn't
 * fit the relic. The relic checks run after the charge checks, so they can only disable a button,
 * never enable one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.SceneManagement;

public partial class Spawner : NetworkBehaviour
{
    /// <summary>
    /// Everything runs only when AI is false and slot 0's button exists; slot 1's button gets its
    /// own null checks since it may be absent.
    /// </summary>
    void enableOrDisableItemButtons()
    {
        if(!AI && btn_EquippedItem0 != null)
        {
            if(isLocalPlayer && btn_EquippedItem0 != null)
            {
                // The threshold is inclusive: a charge of exactly 100 enables the button, while
                // 99.9 leaves it off.
                if(ItemEnergyBarCharges[0] >= 100f)
                {
                    btn_EquippedItem0.interactable = true;
                }
                else
                {
                    btn_EquippedItem0.interactable = false;
                    
                }
            }
            if (isLocalPlayer && btn_EquippedItem1 != null)
            {
                // Either branch below overwrites this reset, so the result depends only on slot
                // 1's charge.
                btn_EquippedItem1.interactable = false;
                if (ItemEnergyBarCharges[1] >= 100f)
                {
                    btn_EquippedItem1.interactable = true;
                }
                else
                {
                    btn_EquippedItem1.interactable = false;
                }
            }
            //Soldier Uniqueness!
            if (activeRelics.Split(',')[0] == "4" || activeRelics.Split(',')[0] == "400")
            {
                // Disables unless soldiers are spawned and the selection has a Soldier component
                // but no Catapult; a selected object carrying both Soldier and Catapult keeps the
                // button off.
                if (!(spawnedSoldiers.Count > 0 && currentSelection != null && currentSelection.GetComponent<Soldier>() != null && currentSelection.GetComponent<Catapult>() == null))
                {
                    btn_EquippedItem0.interactable = false;
                }
            }
            // Entry 1 exists only when activeRelics holds a comma, e.g. "4,6" gives slot 0 "4" and
            // slot 1 "6"; a scene without the second button skips it.
            if (activeRelics.Split(',').Length > 1 && btn_EquippedItem1 != null)
            {
                if (activeRelics.Split(',')[1] == "4" || activeRelics.Split(',')[1] == "400")
                {
                    if (!(spawnedSoldiers.Count > 0 && currentSelection != null && currentSelection.GetComponent<Soldier>() != null && currentSelection.GetComponent<Catapult>() == null))
                    {
                        btn_EquippedItem1.interactable = false;
                    }
                }
            }

            //Snowman Uniqueness!
            if (activeRelics.Split(',')[0] == "6" || activeRelics.Split(',')[0] == "600")
            {
                // Same rule for snowmen, with no Catapult exclusion. Split always returns at least
                // one element, so slot 0 needs no length check.
                if (!(spawnedSnowmen.Count > 0 && currentSelection != null && currentSelection.GetComponent<Snowman>() != null))
                {
                    btn_EquippedItem0.interactable = false;
                }
            }

            if (activeRelics.Split(',').Length > 1 && btn_EquippedItem1 != null)
            {
                if (activeRelics.Split(',')[1] == "6" || activeRelics.Split(',')[1] == "600")
                {
                    if (!(spawnedSnowmen.Count > 0 && currentSelection != null && currentSelection.GetComponent<Snowman>() != null))
                    {
                        btn_EquippedItem1.interactable = false;
                    }
                }
            }
        }
    }
}
