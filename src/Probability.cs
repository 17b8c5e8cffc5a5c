using UnityEngine;

public class Probability
{
	/// <summary>
	/// Picks an element with chance proportional to its weight; weights {1,3} pick the second three
	/// times in four. Arrays are expected to match in length.
	/// </summary>
	public static T GetWeightedChoice<T> (T[] choices, int[] weights)
	{
		int total = 0;
				
		for (int t = 0; t < weights.Length; t++)
		{
			total += weights[t];
		}

		// Integer overload excludes total, so r lands in exactly one weight's range.
		int r = Random.Range(0, total);

		total = 0;

		for (int t = 0; t < weights.Length; t++)
		{
			total += weights[t];
			
			if (r < total)
			{
				return choices[t];
			}
		}

		//Just return something; it should never make it to this point
		return choices[0];
	}
}
