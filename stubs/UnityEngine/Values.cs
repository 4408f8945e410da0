// Stand-in for small UnityEngine value types: BoneWeight, LayerMask and the enums WrapMode, ForceMode, DepthTextureMode.
namespace UnityEngine
{
    public partial struct BoneWeight
    {
        public float weight0, weight1, weight2, weight3;
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
    }

    public partial struct LayerMask
    {
        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int i) => new LayerMask { m_Mask = i };
    }

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
    /// <summary>
    /// Unity's DepthTextureMode is a Flags enum and also has MotionVectors = 4, which this stub
    /// lacks.
    /// </summary>
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }
}
