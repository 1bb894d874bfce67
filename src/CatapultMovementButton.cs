/*
 * Places a world-space toggle button over the local player's selected catapult and rotates it to
 * show whether that catapult is holding position or advancing. Until it succeeds, Update searches
 * for the local Spawner of this button's faction, and mirrors the button once for faction 1. After
 * that it follows the spawner's current selection, and parks the button far away when no catapult
 * is selected. A click sends the toggle through the spawner using the catapult's network id, and
 * showTT and hideTT drive the shared tooltip text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CatapultMovementButton : MonoBehaviour
{
    // Faction 0 or 1.
    public int faction;

    public PathControlBoundaryMarker currentBoundary;

    /// <summary>
    /// Stays false until a matching Spawner is found, so the search and the faction 1 mirroring
    /// both stop after the first success.
    /// </summary>
    private bool setupComplete;
    
    private Spawner currentSpawner;

    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        //If setup is not complete
        if (!setupComplete)
        {
            // Retreive all current Spawners
            Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
            // If we have 2 spawners (one for each player)
            if (spawners.Length == 2)
            {
                // Loop through each spawner
                foreach (Spawner spawner in spawners)
                {
                    // If the Spawner is the local player and setup is done and is the same faction as this button
                    if (spawner.isLocalPlayer && spawner.setupComplete && spawner.faction == faction)
                    {
                        // Store a reference for later.
                        currentSpawner = spawner;
                        // We can now stop finding spawners.
                        setupComplete = true;
                    }
                }
            }
            // If we are faction 1 then we are the mirror of faction 0.
            if (setupComplete && faction == 1)
            {
                // Runs only in the frame setupComplete turns true, so the x scale is negated
                // exactly once rather than flipping every frame.
                transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);
            }
        }

        if (currentSpawner != null && currentSpawner.currentSelection != null)
        {
            Catapult currentSelection = currentSpawner.currentSelection.GetComponent<Catapult>();
            if (currentSelection != null)
            {

                // Offsets 3.5 up and 12 along negative z from the catapult, so a catapult at (10,
                // 0, 5) puts the button at (10, 3.5, -7).
                transform.position = new Vector3(currentSelection.transform.position.x, currentSelection.transform.position.y + 3.5f, currentSelection.transform.position.z - 12);
             
                if (currentSelection.holdingPosition)
                {
                    
                    // A 90 degree turn about (0,0,-1) is the same rotation as -90 about forward,
                    // so both factions get one rotation here and differ only by the mirrored
                    // scale.
                    if (faction == 0)
                    {
                        transform.rotation = Quaternion.AngleAxis(-90, Vector3.forward);
                    }
                    else
                    {
                        transform.rotation = Quaternion.AngleAxis(90, new Vector3(0, 0, -1));
                    }
                   
                }
                else
                {
              
                    if (faction == 0)
                    {
                        transform.rotation = Quaternion.AngleAxis(0, Vector3.forward);
                    }
                    else
                    {
                        // A 180 degree turn about (0,0,-1) differs from faction 0's identity
                        // rotation, unlike the holding case.
                        transform.rotation = Quaternion.AngleAxis(180, new Vector3(0, 0, -1));
                    }
                 
                }
            }
            else
            {
                // Moving the button to (0, 1000, 1000) rather than deactivating it keeps this
                // Update running, so the button can come back when a catapult is selected.
                transform.position = new Vector3(0, 1000, 1000);
            }
        }
        else
        {
            transform.position = new Vector3(0, 1000, 1000);
        }
    }

    /// <summary>
    /// Does nothing unless a spawner is known and its selection has a Catapult component.
    /// </summary>
    public void toggleCatapultMovement()
    {
        if (currentSpawner != null && currentSpawner.currentSelection != null)
        {
            Catapult currentSelection = currentSpawner.currentSelection.GetComponent<Catapult>();
            if (currentSelection != null)
            {
                currentSpawner.CallCmd_ToggleCatapultMovement(currentSelection.netId);
            }
        }
    }


    public void showTT(string tt)
    {
        // GetInt returns 0 for a missing key, so tooltips stay off until showToolTips is set to 1.
        if (PlayerPrefs.GetInt("showToolTips") == 1)
        {
            Text tooltip = GameObject.Find("txt_TT").GetComponent<Text>();
            if (currentSpawner != null && currentSpawner.currentSelection != null)
            {
           
                Catapult currentSelection = currentSpawner.currentSelection.GetComponent<Catapult>();
                // With a catapult selected, the tt argument is ignored: a holding catapult shows
                // "Advancing" and any other shows "Holding Position".
                if (currentSelection != null)
                {
                    if (currentSelection.holdingPosition)
                    {
                        tt = "Advancing";
                    }
                    else
                    {
                        tt = "Holding Position";
                    }
                }
            }
         
            tooltip.text = tt;
            // Turns literal backslash-n pairs into real line breaks, so tooltip strings passed as
            // plain text can span lines.
            tooltip.text = tooltip.text.Replace("\\n", "\n");
        }
    }

    public void hideTT()
    {
        // Clears the tooltip whatever the showToolTips setting is.
        Text tooltip = GameObject.Find("txt_TT").GetComponent<Text>();
        tooltip.text = string.Empty;
    }
}
