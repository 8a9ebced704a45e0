/*
 * Scene component that only stores the room's Coord2 grid origin.
 */
using System.Xml.Serialization;
using System.Security.Cryptography;
using UnityEngine;

public class gridRoom : MonoBehaviour
{
    public Coord2 origin;

}
