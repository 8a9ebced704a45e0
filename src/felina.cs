/*
 * Declares felina as a mobBehaviour that adds no members of its own.
 */
using UnityEngine;

public class felina : mobBehaviour
{

}
