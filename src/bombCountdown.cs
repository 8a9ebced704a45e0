/*
 * Every frame, shows the absolute value of bs.GetH() divided by bs.GetHV(), with no decimals, in
 * this object's TextMesh.
 */
using UnityEngine;

public class bombCountdown : MonoBehaviour
{
	public particleBouncer bs;

	private void Update()
	{
		float remaining = Mathf.Abs(this.bs.GetH() / this.bs.GetHV());
		base.GetComponent<TextMesh>().text = remaining.ToString("0");
	}
}
