using UnityEngine;

/// <summary>
/// The touch screen's fingers.
/// </summary>
public static class toucher
{
	public static bool isTouching
	{
		get { return Input.touchCount > 0; }
	}

	public static int NumTouches()
	{
		return Input.touchCount;
	}

	/// <summary>
	/// True on the frame a second finger joins the first.
	/// </summary>
	public static bool TwoDown()
	{
		return Input.touchCount == 2 && (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Began);
	}

	/// <summary>
	/// The screen point between the fingers (the one finger's point, or zero with none).
	/// </summary>
	public static Vector3 TouchMidPoint()
	{
		if (Input.touchCount == 0)
		{
			return Vector3.zero;
		}
		Vector2 sum = Vector2.zero;
		for (int i = 0; i < Input.touchCount; i++)
		{
			sum += Input.GetTouch(i).position;
		}
		return sum / Input.touchCount;
	}

	/// <summary>
	/// The first finger's point in the UI camera's world.
	/// </summary>
	public static Vector2 TouchOneWorld()
	{
		return uiCam.UICam().ScreenToWorldPoint(Input.GetTouch(0).position);
	}
}
