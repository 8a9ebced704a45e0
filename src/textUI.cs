/*
 * Declares a component holding a single private string and no behaviour.
 */
using TMPro;
using UnityEngine;

public class textUI : MonoBehaviour
{
    string s;
}
