/*
 * Describes a unit idling next turn; Reset sets only code 25, a name and description.
 */
using System;

[Serializable]
public class ability_nothing : ability {
    public ability_nothing() {
        
    }

    public override void Reset() {
        code = 25;
        name = "Nothing";
        description = "Unit is doing nothing next turn.";
    }
}
