/*
 * Hides a unit's next move; Reset sets only code 25, a name and a description.
 */
using System;

[Serializable]
public class ability_unknown : ability {
    public ability_unknown() {
        
    }

    public override void Reset() {
        code = 25;
        name = "? ? ?";
        description = "Unit is not revealing their next move.";
    }
}
