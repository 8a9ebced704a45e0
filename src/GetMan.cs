/*
 * Declares one method that returns a man and takes a bool defaulting to true.
 */
using UnityEngine;

public interface GetMan {
	man GetMan(bool _true = true);
}
