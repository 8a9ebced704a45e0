/*
 * Enumerates characters; None is -1, so Logan is zero and is the default value.
 */
using UnityEngine;

public enum flamChar
{
	None = -1,
	Logan,
	Orborel,
	Arberine,
	Hommel,
	Mott,
	Petra,
	Deliah,
	Bazu,
	Laibach,
	Hyacinth,
	Waldalla,
	Olin,
	Gregor,
	Felina,
	Sheep,
	Ruinnost,
	Byron,
	Roland,
	Veldgrin,
	Naawa,
	Ira,
	Fellow,
	Diofelo,
	Mirov,
	Yarrow,
	Spirit,
	Gladisonne,
	Senken,
	Abbol,
	Zelward
}
