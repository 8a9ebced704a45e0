/*
 * A component whose only content is a public mapState field.
 */
using UnityEngine;


public class newGameMap : MonoBehaviour {
	public mapState newGameMapState;
}
