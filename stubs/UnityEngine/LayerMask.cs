// Stand-in for the Unity engine, written from the project's own calls, not from Unity's source.

namespace UnityEngine
{
    /// <summary>Layer names: the built-in ones, then each new name gets the next free layer from 8.</summary>
    public struct LayerMask
    {
        static readonly string[] names = new string[32];

        public int value;

        static LayerMask()
        {
            Reset();
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }

        public static int NameToLayer(string layerName)
        {
            int free = -1;
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i] == layerName)
                    return i;
                if (free < 0 && i >= 8 && names[i] == null)
                    free = i;
            }
            // An unknown name takes the first free layer from 8 up in this stub, unlike Unity,
            // which returns -1 for a layer name the project has not defined.
            if (free >= 0)
                names[free] = layerName;
            return free;
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < names.Length && names[layer] != null ? names[layer] : "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                    mask |= 1 << layer;
            }
            return mask;
        }

        internal static void Reset()
        {
            for (int i = 0; i < names.Length; i++)
                names[i] = null;
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }
    }
}
