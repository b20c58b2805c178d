// Stands in for the UnityRandom seeded generator: System.Random, so a seed repeats its numbers.
public class UnityRandom
{
    readonly System.Random random;

    public UnityRandom(int seed) { random = new System.Random(seed); }

    public int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
}
