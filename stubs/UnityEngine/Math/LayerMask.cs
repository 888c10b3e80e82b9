// Stand-in for UnityEngine.LayerMask (engine layer bit mask value type): m_Mask is scene data, which the host writes as Unity's serializer does.
namespace UnityEngine
{
    public struct LayerMask
    {
#pragma warning disable CS0649 // the scene data, not code, sets it
        private int m_Mask;
#pragma warning restore CS0649

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
    }
}
