using System;
using UnityEngine;

namespace GameHost
{
    /// <summary>
    /// Scene wiring: an object that shows only while one of the panels shows, as a button inside a panel would (a
    /// campaign's continue answers its red dialog or its tutorial panel). A level may still hide the button itself.
    /// </summary>
    public class ShownWith : MonoBehaviour
    {
        public GameObject shown;
        public GameObject[] panels;

        void LateUpdate()
        {
            shown.SetActive(Array.Exists(panels, p => p.activeInHierarchy));
        }
    }
}
