/*
 * Drives the emergency field promotion button. It slides into place like the other HUD buttons
 * and, on click, asks the local player's Spawner to promote the currently selected Soldier by its
 * netId. On hover it previews the energy cost on the local spawner and rewrites the shared txt_TT
 * tooltip; hideTT clears both. The cost scales with the selected soldier's level, and soldiers
 * above level 3 get no cost preview.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class ButtonEmergencyFieldPromotion : MonoBehaviour {
    private float startTime;
    private bool inPosition;

    public int currentFaction = -1;

    public AudioClip[] soundClicks;

    public AudioSource buttonAudio;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        // The slide starts only after moveToPosition has stored a non-zero startTime, and it ends
        // once the button is within 0.1 of y = 10.
        if (!inPosition && startTime != 0)
        {
            moveToPosition(startTime);
        }
    }

    public void moveToPosition(float startTime)
    {
        this.startTime = startTime;

        RectTransform rt = this.gameObject.GetComponent<RectTransform>();

        // Halving the elapsed time makes t reach 1, and so pins y at 10, two seconds after the
        // start.
        float elapsed = (Time.time - startTime) / 2;

        float newYpos = Mathf.Lerp(rt.position.y, 10, elapsed);
        rt.position = new Vector3(rt.position.x, newYpos, rt.position.z);

        if (Mathf.Abs(rt.position.y - 10) < 0.1f)
        {
            inPosition = true;
        }
    }

    public void playSoundClick(int Index)
    {
        if (buttonAudio == null) { buttonAudio = this.gameObject.GetComponent<AudioSource>(); }
        buttonAudio.PlayOneShot(soundClicks[Index]);
    }

    public void emergencyPromotion()
    { 
        //+++++++++++ Find your Unit(s)++++++++++
        Spawner[] allSpawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
        foreach (Spawner spawner in allSpawners)
        {
            //do emergency promotion for the local player's troops
            if (spawner.isLocalPlayer)
            {
                // Nothing is sent or played unless a selection exists and carries a Soldier
                // component.
                if (spawner.currentSelection != null)
                {
                    if (spawner.currentSelection.GetComponent<Soldier>() != null)
                    {
                        spawner.CallCmd_EmergencyFieldPromotion(spawner.currentSelection.GetComponent<Soldier>().netId);
                        playSoundClick(0);
                    }
                }
            }
        }
        //-----------------------------------------
    }

    public void showTT(string tt)
    {
        // The text object is fetched before the loop because the text is written after it, even
        // when no local spawner or selection is found; in that case the caller's tt is shown
        // unchanged.
        Text txt = GameObject.Find("txt_TT").GetComponent<Text>();
        Spawner[] allSpawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
        foreach (Spawner spawner in allSpawners)
        {
            if (spawner.isLocalPlayer)
            {
                 if (spawner.currentSelection != null)
                    {
                    if (spawner.currentSelection.GetComponent<Soldier>() != null)
                    {
                        Soldier soldierScript = spawner.currentSelection.GetComponent<Soldier>();

                        //use the desired level as a step function for the cost 
                        if (soldierScript.level <= 3)
                        {
                            // The credit price is 500 per current level, e.g. level 2 costs 1000
                            // credits. The "variable cost" placeholder is only filled in when the
                            // player can afford it, so otherwise it stays as written.
                            if (spawner.credits >= soldierScript.level * 500)
                            { 
                                tt = tt.Replace("variable cost", (soldierScript.level*500) + " credits");
                            }
                        }
                        
                        if (soldierScript.level <= 3)
                        {
                            //if showToolTips is not active, show just the cost of the button
                            if (PlayerPrefs.GetInt("showToolTips") == 0)
                            {
                                // This replaces tt outright, so any credit text substituted above
                                // is dropped when tooltips are off.
                                tt = "Field Promotion (" + (spawner.emergencyPromotionEnergyCost * soldierScript.level) + " energy)";
                            }
                            // Energy scales with level too; e.g. a base cost of 10 at level 3
                            // previews 30.
                            spawner.currentEnergyCost = spawner.emergencyPromotionEnergyCost * soldierScript.level;
                            // Called after currentEnergyCost changes so the bars show the preview.
                            spawner.updateEnergyBars();
                        }
                        else
                        {
                            //if showToolTips is not active, show just the cost of the button
                            if (PlayerPrefs.GetInt("showToolTips") == 0)
                            {
                                // Above level 3 no energy cost is previewed, so the short text
                                // omits a number.
                                tt = "Field Promotion";
                            }
                        }
                    }
                    else
                    {
                        // When the selection is not a Soldier, the unscaled base cost is
                        // previewed.
                        spawner.currentEnergyCost = spawner.emergencyPromotionEnergyCost;
                        spawner.updateEnergyBars();

                        //if showToolTips is not active, show just the cost of the button
                        if (PlayerPrefs.GetInt("showToolTips") == 0)
                        {
                            tt = "Field Promotion";
                        }
                    }
                }
            }
        }
        //update the text
        txt.text = tt;

        //replace any occurances of "\n" with the ASCII character for a newline
        txt.text = txt.text.Replace("\\n", "\n");
    }

    public void hideTT()
    {
        Text txt = GameObject.Find("txt_TT").GetComponent<Text>();

        txt.text = "";
        Spawner[] allSpawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
        foreach (Spawner spawner in allSpawners)
        {
            if (spawner.isLocalPlayer)
            {
                // Resets the preview to "none" and redraws the bars so they drop the highlighted
                // cost.
                spawner.currentEnergyCost = - 1;
                spawner.updateEnergyBars();
            }
        }
    }

}
