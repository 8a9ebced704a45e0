using UnityEngine;

public class Misc_Flash0 : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		Vector3 s = base.transform.localScale;
		// The Lerp only approaches zero and stalls a few tiny floats above it (the more frames a second,
		// the higher), so the flash is destroyed once it has shrunk below a thousandth.
		s.y = Mathf.Lerp(s.y, 0f, Time.deltaTime * 6f);
		base.transform.localScale = s;
		if (s.y <= 0.001f)
		{
			Object.Destroy(base.gameObject);
		}
	}
}
