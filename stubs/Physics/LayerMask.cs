// Stands in for the Unity engine's LayerMask, with this game's layer names (the project's tag and
// layer settings are not in the repository): Default 0, TransparentFX 1, Ignore Raycast 2, Water 4,
// UI 5, TempBub 9, MyDefault 10.

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            null, "TempBub", "MyDefault",
        };

        int mask;

        public int value
        {
            get { return mask; }
            set { mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask m;
            m.mask = intVal;
            return m;
        }

        /// <summary>The layer number for a name, or -1 if no layer has that name.</summary>
        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < names.Length; i++)
                if (names[i] != null && names[i] == layerName) return i;
            return -1;
        }

        /// <summary>A mask with the bit of each named layer set; unknown names are skipped.</summary>
        public static int GetMask(params string[] layerNames)
        {
            int result = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) result |= 1 << layer;
            }
            return result;
        }
    }
}
