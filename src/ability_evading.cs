/*
 * Describes a unit evading next turn; Reset sets only code 25, a name and a description.
 */
using System;

[Serializable]
public class ability_evading : ability {
    public ability_evading() {
        
    }

    public override void Reset() {
        code = 25;
        name = "Evading";
        description = "Unit is evading and not casting an ability next turn.";
    }
}
