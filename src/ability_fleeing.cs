/*
 * Describes a unit fleeing next turn; Reset sets only code 25, a name and description.
 */
using System;

[Serializable]
public class ability_fleeing: ability {
    public ability_fleeing() {
        
    }

    public override void Reset() {
        code = 25;
        name = "Fleeing";
        description = "Unit is fleeing next turn.";
    }
}
