// Stand-in for Unity's LayerMask (UnityEngine): one fixed table of the layer names the game's scripts use. Not Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Layer names come from the fixed table below in this stub, whereas Unity reads them from the
    /// project's tag and layer settings; a name not listed gives -1 from NameToLayer in both.
    /// </summary>
    public struct LayerMask
    {
        // Index = layer number. 0-7 are Unity's built-in slots; 8+ are the names the scripts ask for.
        static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Ground",                        // 8
            "Ground_Level2",                 // 9
            "Ground_Tran",                   // 10
            "GroundCheck",                   // 11
            "TranOnly",                      // 12
            "Forts",                         // 13
            "Faction0Soldiers",              // 14
            "Faction1Soldiers",              // 15
            "Faction0Snowballs",             // 16
            "Faction1Snowballs",             // 17
            "Faction0Barriers",              // 18
            "Faction1Barriers",              // 19
            "BlockFaction0ButNotSnowballs",  // 20
            "BlockFaction1ButNotSnowballs",  // 21
            "Faction0Soldiers_Level2",       // 22
            "Faction1Soldiers_Level2",       // 23
            "Faction0Snowballs_Level2",      // 24
            "Faction1Snowballs_Level2",      // 25
            "Faction0Soldiers_Tran",         // 26
            "Faction1Soldiers_Tran",         // 27
            "Faction0Snowballs_Tran",        // 28
            "Faction1Snowballs_Tran",        // 29
            "", "",
        };

        int mask;

        public int value { get { return mask; } set { mask = value; } }

        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int i) => new LayerMask { mask = i };

        /// <summary>-1 for a name not in the table.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < names.Length; i++) if (names[i] == layerName) return i;
            return -1;
        }

        public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] : "";

        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) m |= 1 << l;
            }
            return m;
        }
    }
}
