// Stand-in for UnityEngine.Random (engine random numbers), backed by a System.Random.
namespace UnityEngine
{
    public sealed class Random
    {
        private static readonly System.Random s_Random = new System.Random();

        // 0 and 1 both inclusive, as in Unity.
        public static float value
        {
            get { return (float)(s_Random.Next() / (double)(int.MaxValue - 1)); }
        }

        // Both ends inclusive.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // max exclusive; min when the two are equal; (max, min] when max is below min.
    }
}
