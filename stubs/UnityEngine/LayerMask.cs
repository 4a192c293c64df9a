// Stands in for UnityEngine.LayerMask: layer names of the game's project settings, as a fixed table.
using System;

namespace UnityEngine {
    public struct LayerMask {
        static readonly string[] names = new string[32];

        static LayerMask() {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[8] = "Pieces";
            names[9] = "Rooms";
            names[10] = "Soldier";
            names[11] = "SoldierFeet";
            names[12] = "Ground";
            names[13] = "Grid";
        }

        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        // The layer number of a name, or -1 for an unknown name.
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }
}
