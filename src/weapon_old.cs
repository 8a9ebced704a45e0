/*
 * Plain data record for a weapon's type, great flag, strength, crit, colour and name, built empty,
 * from four values, or as a copy of another.
 */
using UnityEngine;

public class weapon_old {
	public int type;
	public bool great;
	public int strength;
	public int crit;
	public Color primaryColor = Color.white;
    public string name = "";
	
	public weapon_old () {
		this.type = 0;
		this.great = false;
		this.strength = 0;
		this.crit = 0;
		
	}

	/// <summary>
	/// Colour and name keep their white and empty defaults.
	/// </summary>
	public weapon_old(int typ, bool grt, int str, int crt) {
		this.type = typ;
		this.great = grt;
		this.strength = str;
		this.crit = crt;
	}
    public weapon_old (weapon_old w)
    {
        this.type = w.type;
        this.great = w.great;
        this.strength = w.strength;
        this.crit = w.crit;
        this.primaryColor = w.primaryColor;
        this.name = w.name;
    }
}
