/*
 * Returns the five bias values 0.2 to 0.8 in shuffled order. The seed is not used, so the order
 * depends on UnityEngine.Random's current state.
 */
using UnityEngine;

public class statTools{

	public static float[] RandomStatBias(int seed){
		float[] biasValues = new float[]{
			0.2f, 0.4f, 0.5f, 0.6f, 0.8f
		};

		for(int a = 0; a < 5; a++){
			float temp = biasValues[a];
			int rand = Mathf.Min(Mathf.FloorToInt(Random.value * 5f), 4);
			biasValues[a] = biasValues[rand];
			biasValues[rand] = temp;
		}
		return biasValues;
	}
}
