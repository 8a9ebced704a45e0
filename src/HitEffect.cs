/*
 * Go starts a coroutine that points the object's up axis along the direction, animates its scale
 * each frame, then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class HitEffect : MonoBehaviour
{

	
	public void Go(float magnitude, float speed, Vector2 direction)
	{
		StartCoroutine(GoRtn(magnitude, speed, direction));
	}

	IEnumerator GoRtn(float magnitude,float speed,Vector2 direction)
	{

		transform.up = direction;

		while (true)
		{

			Vector3 scale = transform.localScale;

			float x = scale.x;
			float y = transform.localScale.y;

			x = Mathf.Lerp(x,0,Time.deltaTime * speed * 20);
			y = Mathf.Lerp(y, 300*magnitude, Time.deltaTime * speed * 18);

			transform.localScale = new Vector3(x, y, 1);

			yield return 1;

			// The loop ends once the lerped width drops below 0.25. Until then the height keeps
			// easing toward 300 × magnitude.
			if (x < 0.25f)
				break;

		}

		GameObject.Destroy(gameObject);

		yield break;
	}

}
