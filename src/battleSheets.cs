/*
 * Holds inspector-set sprite sheets and serves frames through static getters that read the
 * instance stored in Awake, so they work only after Awake has run. Jobs are small numbers: body
 * frames come from knight (2), titan (3), fighter (4), vagrant (5), swordsman (6) or soldier (any
 * other number). Job 7 instead uses spriteRef sprites and bows, switching pose after index 10.
 */
using UnityEngine;

public class battleSheets : MonoBehaviour
{

	public static battleSheets inst;

	public Sprite shadow;

	public int[] headDisplace;
	public Vector2[] wholeDisplace;
	public bool[] skinShowing;
	public Sprite[] soldier;
	public Sprite[] soldierSword;
	public Sprite[] knight;
	public Sprite[] knightSword;
	public Sprite[] titan;
	public Sprite[] titanSword;
	public Sprite[] fighter;
	public Sprite[] fighterSkin;
	public Sprite[] vagrant;
	public Sprite[] vagrantSkin;
	public Sprite[] vagrantSword;
	public Sprite[] swordsman;
	public Sprite[] swordsmanSword;

	void Awake(){
		inst = this;
	}


	public static Sprite GetFrame(int job, int index){
		switch (job) {
		case 2:
			return inst.knight [index];
		case 3:
			return inst.titan [index];
		case 4:
			return inst.fighter [index];
		case 5:
			return inst.vagrant [index];
		case 6:
			return inst.swordsman [index];
		case 7:
			if (index <= 10)
				return spriteRef.GetBodySprite (7, 0);
			else
				return spriteRef.GetBodySprite (7, 1);
		default:
			return inst.soldier [index];
		}
	}
	/// <summary>
	/// Only jobs 4 and 5 have a separate skin layer; other jobs get null.
	/// </summary>
	public static Sprite GetSkinFrame(int job, int index){
		switch (job) {
		case 4:
			return inst.fighterSkin [index];
		case 5:
			return inst.vagrantSkin[index];
		default:
			return null;
		}
	}
	/// <summary>
	/// Job 4 and any number not listed have no weapon sprite and get null.
	/// </summary>
	public static Sprite GetWeaponFrame(int job, int type, int index){
		switch (job) {
		case 1:
			return inst.soldierSword [index];
		case 2:
			return inst.knightSword [index];
		case 3:
			return inst.titanSword [index];
		case 5:
			return inst.vagrantSword [index];
		case 6:
			return inst.swordsmanSword [index];
		case 7:
			if (index <= 10)
				return spriteRef.GetArcherBow(0);
			else
				return spriteRef.GetArcherBow(1);
		default:
			return null;
		}
	}
	/// <summary>
	/// Stored values are shifted down by one, so an entry of 3 returns 2. Every getter indexes its
	/// array directly, so the index must lie within it.
	/// </summary>
	public static float GetHeadDisplace(int index){
		return inst.headDisplace [index] - 1;
	}
	public static Vector2 GetWholeDisplace(int index){
		return inst.wholeDisplace [index];
	}
	public static Sprite GetShadow(){
		return inst.shadow;
	}
	public static bool GetSkinShowing(int i){
		return inst.skinShowing [i];
	}
}
