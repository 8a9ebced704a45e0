/*
 * Component that only stores an effect name string and has no behaviour of its own.
 */
using UnityEngine;

public class CustomDeathEffect : MonoBehaviour 
{
	public string effect;
}
