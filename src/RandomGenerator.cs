using System.Collections.Generic;

public class RandomGenerator
{
	// Each instance gets its own seed, so generators made one right after another differ.
	private System.Random random = new System.Random();

	public int GetInt()
	{
		return random.Next();
	}

	/// <summary> Both bounds are included. </summary>
	public int GetInt(int min, int max)
	{
		return random.Next(min, max + 1);
	}

	/// <summary> count distinct values from min to max, both included, in random order. </summary>
	public List<int> GetListWithNoRepetition(int count, int min, int max)
	{
		List<int> pool = new List<int>();
		for(int i = min; i <= max; i++) pool.Add(i);

		List<int> result = new List<int>(count);
		while(result.Count < count)
		{
			int index = random.Next(pool.Count);
			result.Add(pool[index]);
			pool.RemoveAt(index);
		}
		return result;
	}
}
