using System;
using System.Collections.Generic;
using UnityEngine;

/// Returns random weighted randomizer class instance.
	public static class WeightedRandomizer
	{
		public static WeightedRandomizer<R> From<R>(Dictionary<R, int> spawnRate)
		{
			return new WeightedRandomizer<R>(spawnRate);
		}
	}

	/// Randomly select an object, each with different probabilities.
	public class WeightedRandomizer<T>
	{
		private Dictionary<T, int> _weights;

		public WeightedRandomizer(Dictionary<T, int> weights)
		{
			_weights = weights;
		}

		/// Randomly selects one of the object.
		public T TakeOne()
		{
			// Sort the rate ascendingly.
			var sortedDict = Sort(_weights);

			// Get total weight.
			var total = 0;
			foreach (var weight in _weights)
			{
				total += weight.Value;
			}

			// Random value: 0 ~ (total-1)
			var value = UnityEngine.Random.Range(0, total);

			// If all weights are zero, Range(0,0) gives 0, nothing matches and the heaviest entry
			// is returned.
			var defaultResult = sortedDict[sortedDict.Count - 1].Key;
			foreach (var weightPair in sortedDict)
			{
				if (value < weightPair.Value)
				{
					defaultResult = weightPair.Key;
					break;	// Break the loop and return the result.
				}
				value = value - weightPair.Value;
			}

			// Fall back to default no matter what.
			return defaultResult;
		}

		/// Sorts the weight ascendingly and returns.
		private List<KeyValuePair<T, int>> Sort(Dictionary<T, int> weights)
		{
			var list = new List<KeyValuePair<T, int>>(weights);
			list.Sort(
				delegate(KeyValuePair<T, int> firstPair, KeyValuePair<T, int> nextPair) {
					return firstPair.Value.CompareTo(nextPair.Value);
				}
			);
			return list;
		}
	}
