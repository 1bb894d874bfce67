/*
 * Shows a SnowFortSlot's state as icons and, when clicked, asks the local player's Spawner to
 * cycle that slot over the network. Update runs every frame and sets the closed icon and one
 * occupant-type icon from currentSlot's active, closed and occupant fields. A mouse click calls
 * cycleSlot, which sends the slot's netId, plays click sound 0 and rewrites the shared tooltip
 * text. The tooltip methods write to a scene Text object found by the name txt_TT.
 */
using UnityEngine;

public class SnowFortSlotButton : MonoBehaviour
{



    /// <summary>
    /// The slot this button mirrors; when it is null or inactive, Update hides all four icons.
    /// </summary>
    public SnowFortSlot currentSlot;

    public GameObject closedIconGO;
    public GameObject hurlerIconGO;
    public GameObject builderIconGO;
    public GameObject defenderIconGO;

    /// <summary>
    /// Clips picked by index in playSoundClick; cycleSlot plays index 0, so it needs at least one
    /// entry.
    /// </summary>
    public AudioClip[] soundClicks;
    public AudioSource buttonAudio;
    void Start()
    {

    }
	void Update () {

        if (currentSlot == null || currentSlot != null && currentSlot.active == false)
        {
            closedIconGO.SetActive(false);
            hurlerIconGO.SetActive(false);
            defenderIconGO.SetActive(false);
            builderIconGO.SetActive(false);
        }
        else
        {


            // The closed icon is set apart from the occupant icons, so a closed slot that has an
            // occupant shows both.
            if (currentSlot.closed == true)
            {
                closedIconGO.SetActive(true);
            }
            else
            {
                closedIconGO.SetActive(false);
            }
            if (currentSlot.occupant == null)
            {
                hurlerIconGO.SetActive(false);
                defenderIconGO.SetActive(false);
                builderIconGO.SetActive(false);
            }
            else
            {

                // Faction 1 mirrors the button horizontally; taking the absolute value before
                // negating keeps x negative every frame instead of flipping it back and forth.
                if (currentSlot.occupant.faction == 1)
                {
                    transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
                }

                // The runtime type's full name is compared as a string, so a Hurler type in no
                // namespace gives "Hurler". An occupant type matching none of the three names
                // leaves the icons as they were on the last frame.
                if (currentSlot.occupant.GetType().ToString() == "Hurler")
                {
                    hurlerIconGO.SetActive(true);
                    defenderIconGO.SetActive(false);
                    builderIconGO.SetActive(false);
                }
                if (currentSlot.occupant.GetType().ToString() == "Builder")
                {
                    hurlerIconGO.SetActive(false);
                    defenderIconGO.SetActive(false);
                    builderIconGO.SetActive(true);
                }
                if (currentSlot.occupant.GetType().ToString() == "Defender")
                {
                    hurlerIconGO.SetActive(false);
                    defenderIconGO.SetActive(true);
                    builderIconGO.SetActive(false);
                }
            }
        }
    }

    void OnMouseDown()
    {
        cycleSlot();
    }

    public void cycleSlot()
    {

        // Every Spawner in the scene is checked, but only one whose isLocalPlayer is true sends
        // the slot's netId.
        Spawner[] spawnerList = FindObjectsOfType(typeof(Spawner)) as Spawner[];
        foreach (Spawner c in spawnerList)
        {
            if (c.isLocalPlayer == true)
            {
                c.CallCmd_CycleSlot(currentSlot.netId);
            }
        }
        playSoundClick(0);

        // Clearing first means the text stays empty when tooltips are off or no case below
        // matches.
        hideToolTip();
        showToolTip();
    }

    public void showToolTip()
    {

        // PlayerPrefs.GetInt returns 0 for a missing key, so tooltips stay off until showToolTips
        // is stored as 1.
        if (PlayerPrefs.GetInt("showToolTips") == 1)
        {

            if (currentSlot != null)
            {
                if (currentSlot.active == true)
                {
                    if (currentSlot.closed == true)
                    {
                        UnityEngine.UI.Text tip = GameObject.Find("txt_TT").GetComponent<UnityEngine.UI.Text>();
                        tip.text = "Closed defensive position. Click to open.";

                    }
                    else
                    {
                        if (currentSlot.occupant == null)
                        {




                            UnityEngine.UI.Text tip = GameObject.Find("txt_TT").GetComponent<UnityEngine.UI.Text>();
                            tip.text = "Open defensive position.";
                        }
                        else
                        {
                            if (currentSlot.occupant != null)
                            {

                                if (currentSlot.occupant.GetType().ToString() == "Hurler")
                                {
                                    UnityEngine.UI.Text tip = GameObject.Find("txt_TT").GetComponent<UnityEngine.UI.Text>();
                                    tip.text = "Hurler in defensive position.";
                                }
                                if (currentSlot.occupant.GetType().ToString() == "Defender")
                                {
                                    UnityEngine.UI.Text tip = GameObject.Find("txt_TT").GetComponent<UnityEngine.UI.Text>();
                                    tip.text = "Defender in defensive position.";
                                }
                                if (currentSlot.occupant.GetType().ToString() == "Builder")
                                {
                                    UnityEngine.UI.Text tip = GameObject.Find("txt_TT").GetComponent<UnityEngine.UI.Text>();
                                    tip.text = "Builder in defensive position.";
                                }
                            }
                        }
                    }
                }
            }
        }

    }
    public void hideToolTip()
    {
        // Clears the same txt_TT Text that showToolTip writes.
        UnityEngine.UI.Text tip = GameObject.Find("txt_TT").GetComponent<UnityEngine.UI.Text>();
        tip.text = string.Empty;
    }
    public void playSoundClick(int Index)
    {
        // On first use with no source assigned, falls back to an AudioSource on this same
        // GameObject.
        if (buttonAudio == null)
        {
            buttonAudio = gameObject.GetComponent<AudioSource>();
        }
        buttonAudio.PlayOneShot(soundClicks[Index]);
    }
}
