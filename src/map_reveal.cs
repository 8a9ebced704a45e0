/*
 * Fades this sprite in while the world-map avatar is at or has just left a listed location, and
 * out otherwise, at 4 alpha per second.
 */
using UnityEngine;

public class map_reveal : MonoBehaviour
{
	public mapLocation[] revealForThese;
	
	private Color baseCol;
	private SpriteRenderer sr;
	
	private float a;
	
	private bool IsAvatarHost () 
	{
		if(worldMapAvatar.inst == null)
		{return false;}
		for(int i = 0; i < revealForThese.Length; i++)
		{
			if(worldMapAvatar.inst.prevLoc == revealForThese[i])
			{return true;}
			if(worldMapAvatar.inst.host == revealForThese[i])
			{return true;}
		}
		
		return false;
	}
	
	private void Start () 
	{
		sr = GetComponent<SpriteRenderer>();
		baseCol = sr.color;
		
		// At Start the alpha is set at once, to the sprite's own alpha or to zero, so no fade
		// plays on load; Update later caps it at 0.7.
		if(IsAvatarHost())
		{sr.color = baseCol; a = 1;}
		else
		{sr.color = new Color(baseCol.r, baseCol.g, baseCol.b, 0); a = 0;}
	}
	
	private void Update () 
	{
		if(IsAvatarHost())
		{a += Time.deltaTime * 4; if(a > 0.7f){a = 0.7f;}}
		else
		{a -= Time.deltaTime * 4; if(a < 0){a = 0;}}
		sr.color = new Color(baseCol.r, baseCol.g, baseCol.b, a);
	}
}
