// Stand-in for UnityEngine.LayerMask (Unity cannot be had here): only the members the game and the other stand-ins call; the host names layers with SetLayer.
namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] s_Names = new string[32];

        static LayerMask()
        {
            s_Names[0] = "Default"; s_Names[1] = "TransparentFX"; s_Names[2] = "Ignore Raycast";
            s_Names[4] = "Water"; s_Names[5] = "UI";
        }

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };

        public static void SetLayer(int layer, string name) => s_Names[layer] = name;

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++)
                if (s_Names[i] != null && s_Names[i] == layerName) return i;
            return -1;
        }
    }
}
