using System.Collections.Generic;
using UnityEngine;
using SocketIO;

/// <summary>
/// Generic wrapper that holds a single value in its data field.
/// </summary>
public class Container<T> {
	public T data;
}

[System.Serializable]
public class Testo {
	public string beep = string.Empty;
	public float wap = 50f;

	/// <summary>
	/// The parameterless constructor overrides both field initialisers, so wap starts at 0, not 50.
	/// </summary>
	public Testo() {
		this.beep = "defaulto";
		this.wap = 0;
	}

	public Testo(string b, float w) {
		this.beep = b;
		this.wap = w;
	}
}

[System.Serializable]
public class XMLList {
	public List<string> alldata;
}
