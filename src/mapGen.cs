/*
 * Fills a width by height grid of random plains tiles under this object, 16 units apart from
 * origin. It also exposes the two cover sprites, found by child name, through a static instance.
 */
using UnityEngine;

public class mapGen : MonoBehaviour
{
	public int width;
	public int height;
	public int seed;
	public Vector3 origin;
	private int[,] atlas;
	public static mapGen inst;
	private SpriteRenderer groundCover;
	private SpriteRenderer allCover;

	private void Awake () 
	{
		inst = this;
		groundCover = transform.Find("groundCover").GetComponent<SpriteRenderer>();
		allCover = transform.Find("allCover").GetComponent<SpriteRenderer>();
	}
	
	private void Start()
	{
		// Seeding with the inspector seed gives the same tile layout for a given seed, width and
		// height.
		Random.InitState(seed);
		atlas = new int[width,height];
		
		for(int x = 0; x < width; x++)
		{
			for(int y = 0; y < height; y++)
			{
				GameObject newTile = spriteRef.GetSpriteObject("spriteObject");
				// Each tile's sprite is picked by a random integer from 0 to 9999 passed to
				// mapTiles.
				newTile.GetComponent<SpriteRenderer>().sprite = mapTiles.RandomPlainsSprite(Mathf.FloorToInt(Random.value * 10000));		
				newTile.transform.parent = transform;
				newTile.transform.localPosition = origin + new Vector3(16*x,16*y,0);
			}
		}
	}
	
	public static SpriteRenderer GetGroundCover()
	{return inst.groundCover;}
	public static SpriteRenderer GetAllCover()
	{return inst.allCover;}
}
