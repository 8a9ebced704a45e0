using UnityEngine;

public class Misc_Flash0 : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		Vector3 s = base.transform.localScale;
		// The Lerp only approaches zero, so the destroy check may take a long time to pass.
		s.y = Mathf.Lerp(s.y, 0f, Time.deltaTime * 6f);
		base.transform.localScale = s;
		if (s.y <= 0f)
		{
			Object.Destroy(base.gameObject);
		}
	}
}
