/*
 * Builds a layered portrait from child sprite objects tinted from the subject: body, face, hair
 * and ear, plus an armour layer coloured by the unit's team when the subject has a job. Generate
 * can run again because it first destroys the layers it made before. Setting generateOnStart makes
 * the next Update call Generate once.
 */
using UnityEngine;

public class manPortrait : MonoBehaviour
{
	public man subject;
	public unit usub;
	public bool generated;
	private SpriteRenderer body;
	private SpriteRenderer face;
	private SpriteRenderer hair;
	private SpriteRenderer ear;
	private SpriteRenderer armr;
	public bool res32;
	public bool generateOnStart;

	private void Update () 
	{
		if(generateOnStart)
		{
			Generate();
			generateOnStart = false;
		}
	}

	public void Generate()
	{
		// Layers are rebuilt from scratch, so the old child objects must go first or they would
		// stack under the new ones.
		if(generated)
		{RemoveAll();}
		// Seeding from the current millisecond makes the face and ear picks vary between calls.
		Random.InitState(System.DateTime.Now.Millisecond);

        //basesprites/
        //body1
        body = spriteRef.GetSpriteObject("spriteObject").GetComponent<SpriteRenderer>();
        body.transform.position = transform.position;
		body.sprite = portraitSprites.GetBody(res32, 0);
		body.color = subject.skinColor;
		body.transform.parent = transform;
		body.gameObject.name = "body";
		
		//basesprites/
		//face
		face = spriteRef.GetSpriteObject("spriteObject").GetComponent<SpriteRenderer>();
		// Each layer sits one unit nearer the camera on z, which orders body, face, hair and
		// armour from back to front; the ear shares the body's depth.
		face.transform.position = transform.position + new Vector3(0,0,-1);
		// The face variant comes from Random.value scaled by 3 and floored.
		face.sprite = portraitSprites.GetFace(res32, Mathf.FloorToInt(Random.value*3));
		face.color = subject.skinColor;
		face.transform.parent = transform;
		face.gameObject.name = "face";
		
		//basesprites/
		//hair
		hair = spriteRef.GetSpriteObject("spriteObject").GetComponent<SpriteRenderer>();
		hair.transform.position = transform.position + new Vector3(0,0,-2);
		hair.sprite = portraitSprites.GetHair(res32, subject.hairType);
		hair.color = subject.hairColor;
		hair.transform.parent = transform;
		hair.gameObject.name = "hair";
		
		//basesprites/
		//ear
		ear = spriteRef.GetSpriteObject("spriteObject").GetComponent<SpriteRenderer>();
		ear.transform.position = transform.position;
		ear.sprite = portraitSprites.GetEar(res32, Mathf.FloorToInt(Random.value*3));
		ear.color = subject.skinColor;
		ear.transform.parent = transform;
		ear.gameObject.name = "ear";

		generated = true;
		
		if(subject.jobType != fjob.NONE)
		{
			armr = spriteRef.GetSpriteObject("spriteObject").GetComponent<SpriteRenderer>();
			// The armour offset depends on resolution: 5 units down at res32, 13 otherwise.
			armr.transform.position = transform.position + new Vector3(0,-5,-3);
			if(!res32)
			{armr.transform.position = transform.position + new Vector3(0,-13,-3);}
			armr.sprite = portraitSprites.GetArmor(res32, (int)subject.jobType);
			// The team colour is read from usub, so usub must be set whenever the subject has a
			// job.
			armr.color = manager.GetTeamColor(usub.team,true,false);
			armr.transform.parent = transform; 
			armr.gameObject.name = "armor";
		}

		transform.localScale = new Vector3(1,1,1);
		
		// Children take this object's layer, so a camera that culls by layer draws the new sprites
		// too.
		foreach(Transform t in transform)
		{
			t.gameObject.layer = gameObject.layer;
		}
	}

	private void RemoveAll()
	{
		Destroy(body.gameObject);
		Destroy(face.gameObject);
		Destroy(hair.gameObject);
		Destroy(ear.gameObject);
		if(armr != null)
		{Destroy(armr.gameObject);}
	}
}
