/*
 * Deterministic Park–Miller generator: seed = seed × 16807 mod (2^31 − 1), computed with Schrage's
 * split into q and r so no step overflows a 32-bit int. Since it is a struct, copying an Rng
 * copies its state and both copies then give the same sequence.
 */
using UnityEngine;

public struct Rng
{
    /// <summary>
    /// Multiplier constant
    /// </summary>
    private const int a = 16807;

    /// <summary>
    /// Modulo constant
    /// </summary>
    private const int m = 2147483647; // 2^31 - 1

    /// <summary>
    /// Quotient constant
    /// </summary>
    private const int q = 127773;

    /// <summary>
    /// Remainder constant
    /// </summary>
    private const int r = 2836;

    /// <summary>
    /// Seed value, each new value depends on previous seed value
    /// </summary>
    private int seed;

    public int Seed
    {
        get { return this.seed; }
        set { this.seed = value; }
    }

    /// <summary>
    /// Generates new random number from 0 to 1
    /// </summary>
    public double Next()
    {
        // Schrage step: q = m / a and r = m % a. From seed 1: hi 0, lo 1, so seed = 16807 and Next
        // returns about 7.8e-6. A zero seed becomes m and stays there, so Next keeps returning
        // 1.0.
        int hi = seed / q;
        int lo = seed % q;
        seed = a * lo - r * hi;
        if (seed <= 0)
        {
            seed += m;
        }
        // For seeds from 1 to m − 1 the result lies strictly between 0 and 1.
        return (double)seed / m;
    }

    /// <summary>
    /// Generates new random float number in specified range
    /// </summary>
    /// <param name="min">Lower bound of range</param>
    /// <param name="max">Upper bound of range</param>
    public float Range(float min, float max)
    {
        double randomValue = this.Next();
        return (float)((max - min) * randomValue + min);
    }

    /// <summary>
    /// The cast truncates toward zero, so Range(0, 10) gives 0 to 9.
    /// </summary>
    public int Range(int min, float max)
    {
        double randomValue = this.Next();
        return (int)((max - min) * randomValue + min);
    }
}
