/*
 * Random choices on UnityEngine.Random: an index in a range, or an index picked with probability
 * proportional to its weight.
 */
using UnityEngine;

public static class RandFuncs
{
	/// <summary>
	/// Uniform index in [0, count).
	/// </summary>
	public static int RndRange(int count)
	{
		return Random.Range(0, count);
	}

	/// <summary>
	/// Index i with probability weights[i] / sum; zero and negative weights are never picked
	/// unless all are, in which case the choice is uniform.
	/// </summary>
	public static int Sample(float[] weights)
	{
		float total = 0f;
		for (int i = 0; i < weights.Length; i++)
		{
			if (weights[i] > 0f)
			{
				total += weights[i];
			}
		}

		if (total <= 0f)
		{
			return RndRange(weights.Length);
		}

		float value = Random.value * total;
		int last = 0;
		for (int i = 0; i < weights.Length; i++)
		{
			if (weights[i] <= 0f)
			{
				continue;
			}

			last = i;
			if (value < weights[i])
			{
				return i;
			}

			value -= weights[i];
		}

		return last;
	}
}
