// Stand-in for Standard Assets' FractalNoise: Musgrave's hybrid multifractal over 2D Perlin gradient noise with a fixed permutation (deterministic, continuous).
using UnityEngine;

public class FractalNoise
{
    readonly float lacunarity;
    readonly float octaves;
    readonly float[] exponents;
    readonly int[] perm = new int[512];

    public FractalNoise(float inH, float inLacunarity, float inOctaves)
    {
        lacunarity = inLacunarity;
        octaves = inOctaves;
        exponents = new float[(int)octaves + 1];
        float frequency = 1f;
        for (int i = 0; i < exponents.Length; i++)
        {
            exponents[i] = Mathf.Pow(frequency, -inH);
            frequency *= lacunarity;
        }
        System.Random random = new System.Random(0);
        int[] p = new int[256];
        for (int i = 0; i < 256; i++) p[i] = i;
        for (int i = 255; i > 0; i--)
        {
            int j = random.Next(i + 1);
            int t = p[i]; p[i] = p[j]; p[j] = t;
        }
        for (int i = 0; i < 512; i++) perm[i] = p[i & 255];
    }

    public float HybridMultifractal(float x, float y, float offset)
    {
        float result = (Noise(x, y) + offset) * exponents[0];
        float weight = result;
        x *= lacunarity;
        y *= lacunarity;
        int i;
        for (i = 1; weight > 0.001f && i < (int)octaves; i++)
        {
            if (weight > 1f) weight = 1f;
            float signal = (Noise(x, y) + offset) * exponents[i];
            result += weight * signal;
            weight *= signal;
            x *= lacunarity;
            y *= lacunarity;
        }
        float remainder = octaves - (int)octaves;
        result += remainder * Noise(x, y) * exponents[i];
        return result;
    }

    /// <summary>2D gradient noise in about -1..1, 0 on the integer lattice.</summary>
    float Noise(float x, float y)
    {
        int xi = Mathf.FloorToInt(x), yi = Mathf.FloorToInt(y);
        float xf = x - xi, yf = y - yi;
        xi &= 255;
        yi &= 255;
        float u = Fade(xf), v = Fade(yf);
        int aa = perm[perm[xi] + yi], ab = perm[perm[xi] + yi + 1], ba = perm[perm[xi + 1] + yi], bb = perm[perm[xi + 1] + yi + 1];
        float x1 = Mathf.Lerp(Grad(aa, xf, yf), Grad(ba, xf - 1f, yf), u);
        float x2 = Mathf.Lerp(Grad(ab, xf, yf - 1f), Grad(bb, xf - 1f, yf - 1f), u);
        return Mathf.Lerp(x1, x2, v);
    }

    static float Fade(float t) { return t * t * t * (t * (t * 6f - 15f) + 10f); }

    static float Grad(int hash, float x, float y)
    {
        switch (hash & 7)
        {
            case 0: return x + y;
            case 1: return -x + y;
            case 2: return x - y;
            case 3: return -x - y;
            case 4: return x;
            case 5: return -x;
            case 6: return y;
            default: return -y;
        }
    }
}
