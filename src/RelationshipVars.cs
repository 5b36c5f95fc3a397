/*
 * Holds two inspector-edited settings, a flag and a pitch offset kept within -600 to 600 by the
 * Range attribute, with no behaviour of its own.
 */
using UnityEngine;

public class RelationshipVars : MonoBehaviour
{
    public bool relationship_male_if_on;              // If true, Sets Relationship Activity.relationship_male to the corrisponding value of relationship_male_if_on Regardless of the value of a custom if variable.                                                                        
    [Range(-600,600)]  
    public int relationship_pitch;                        // Sets Relationship Activity.relationship_pitch equal to value.                                                        // The Number by which to add to PIT, to create final PIT number
}
