/*
 * Picks a random index with chance proportional to its weight: a point in [0, total] is walked
 * through the weights, subtracting each one until the point falls inside a weight.
 */
using UnityEngine;
using System.Collections.Generic;

public class Picker : MonoBehaviour {
	public static float GetRandomItem (List<float> probs) {
		float total = 0;
		for (int i = 0; i < probs.Count; i++) {
			total += probs [i];
		}
		float randPoint = Random.value * total;
		for (int j = 0; j < probs.Count; j++) {
			if (randPoint < probs [j]) {
				return j;
			} else {
				randPoint -= probs [j];
			}
		}
		// Reached when the point is not below any remaining weight, for example when Random.value
		// is exactly 1. In that case the last index is returned.
		return probs.Count - 1;
	}
	public static float GetRandomItem (int count) {
		if (count <= 0) {
			return 0;
		}
		List<float> probs = new List<float> ();
		for (int i = 0; i < count; i++) {
			probs.Add (1);
		}
		float total = 0;
		for (int i = 0; i < probs.Count; i++) {
			total += probs [i];
		}
		float randPoint = Random.value * total;
		for (int j = 0; j < probs.Count; j++) {
			if (randPoint < probs [j]) {
				return j;
			} else {
				randPoint -= probs [j];
			}
		}
		return probs.Count - 1;
	}
}
