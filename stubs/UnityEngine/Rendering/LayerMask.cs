// Stand-in for UnityEngine.LayerMask: the project's layer names (Unity's built-in ones, plus those a
// host or test gives with SetLayerName, as the project's tag manager would) and layer masks.
namespace UnityEngine
{
    public partial struct LayerMask
    {
        static readonly string[] s_Names = new string[32];

        static LayerMask()
        {
            s_Names[0] = "Default";
            s_Names[1] = "TransparentFX";
            s_Names[2] = "Ignore Raycast";
            s_Names[4] = "Water";
            s_Names[5] = "UI";
        }

        int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        /// <summary>Names a user layer (the stand-in's side of the tag manager's layer list).</summary>
        public static void SetLayerName(int layer, string layerName) { s_Names[layer] = layerName; }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++)
                if (!string.IsNullOrEmpty(s_Names[i]) && s_Names[i] == layerName) return i;
            return -1;
        }
    }
}
