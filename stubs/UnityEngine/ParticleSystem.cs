// Stand-in for UnityEngine.ParticleSystem: keeps its emission rate and counts the particles it was asked to emit (nothing is simulated).
using System;

namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
        [NonSerialized] internal int emitted;

        public float emissionRate { get; set; } = 10f;

        public void Emit(int count) { emitted += count; }
    }
}
