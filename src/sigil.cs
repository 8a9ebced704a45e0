/*
 * Plain data for a sigil: an icon index, two colours and an animal name, all set by the
 * constructor.
 */
using UnityEngine;

public class sigil {

    public int art;
    public Color primaryColor;
    public Color secondaryColor;
    public string animalName;    

    public sigil(int iconIndex, Color primary, Color secondary, string name)
    {
        this.art = iconIndex;
        this.primaryColor = primary;
        this.secondaryColor = secondary;
        this.animalName = name;
    }
}
