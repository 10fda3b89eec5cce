// Stands in for the Perlin noise class of Unity's procedural examples: improved Perlin gradient
// noise in three dimensions over a fixed shuffled permutation, values in about -1..1.
using System;

public class Perlin
{
	int[] p = new int[512];

	public Perlin()
	{
		Random random = new Random(1);
		for (int i = 0; i < 256; i++)
		{
			p[i] = i;
		}
		for (int i = 255; i > 0; i--)
		{
			int j = random.Next(i + 1);
			int t = p[i]; p[i] = p[j]; p[j] = t;
		}
		for (int i = 0; i < 256; i++)
		{
			p[i + 256] = p[i];
		}
	}

	public float Noise(float x, float y, float z)
	{
		float fx = (float)Math.Floor(x), fy = (float)Math.Floor(y), fz = (float)Math.Floor(z);
		int X = (int)fx & 255, Y = (int)fy & 255, Z = (int)fz & 255;
		x -= fx; y -= fy; z -= fz;
		float u = Fade(x), v = Fade(y), w = Fade(z);
		int A = p[X] + Y, AA = p[A] + Z, AB = p[A + 1] + Z;
		int B = p[X + 1] + Y, BA = p[B] + Z, BB = p[B + 1] + Z;
		return Lerp(w, Lerp(v, Lerp(u, Grad(p[AA], x, y, z), Grad(p[BA], x - 1, y, z)),
		                       Lerp(u, Grad(p[AB], x, y - 1, z), Grad(p[BB], x - 1, y - 1, z))),
		               Lerp(v, Lerp(u, Grad(p[AA + 1], x, y, z - 1), Grad(p[BA + 1], x - 1, y, z - 1)),
		                       Lerp(u, Grad(p[AB + 1], x, y - 1, z - 1), Grad(p[BB + 1], x - 1, y - 1, z - 1))));
	}

	static float Fade(float t)
	{
		return t * t * t * (t * (t * 6 - 15) + 10);
	}

	static float Lerp(float t, float a, float b)
	{
		return a + t * (b - a);
	}

	// One of twelve edge gradients of the cube, picked by the hash.
	static float Grad(int hash, float x, float y, float z)
	{
		int h = hash & 15;
		float a = h < 8 ? x : y;
		float b = h < 4 ? y : (h == 12 || h == 14 ? x : z);
		return ((h & 1) == 0 ? a : -a) + ((h & 2) == 0 ? b : -b);
	}
}
