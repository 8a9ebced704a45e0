using UnityEngine;

/// <summary>
/// System.Serializable struct Color
/// </summary>
[System.Serializable]
public struct SerializedColor
{
    /// <summary>
    /// Red
    /// </summary>
    public float r;

    /// <summary>
    /// Green
    /// </summary>
    public float g;

    /// <summary>
    /// Blue
    /// </summary>
    public float b;

    /// <summary>
    /// Alpha
    /// </summary>
    public float a;

    //=========================================  CAST Color => SerializedColor
    /// <summary>
    /// Initializes a new instance of the <see cref="SerializedColor" /> struct.
    /// </summary>
    /// <param name="rr">The rr.</param>
    /// <param name="rg">The rg.</param>
    /// <param name="rb">The rb.</param>
    /// <param name="ra">The ra.</param>
    public SerializedColor(float rr, float rg, float rb, float ra)
    {
        r = rr;
        g = rg;
        b = rb;
        a = ra;
    }

    /// <summary>
    /// Converts to string.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
        // The output uses the current culture's number format, so the decimal separator can differ
        // between machines.
        return string.Format("[{0}, {1}, {2}, {3}]", r, g, b, a);
    }

    //=========================================  CAST SerializedColor => Color
    /// <summary>
    /// Performs an implicit conversion from <see cref="SerializedColor" /> to <see cref="Color" />.
    /// </summary>
    /// <param name="r">The SerializedColor.</param>
    /// <returns>
    /// The result of the conversion.
    /// </returns>
    public static implicit operator Color(SerializedColor r)
    {
        return new Color(r.r, r.g, r.b, r.a);
    }

    //=========================================

    /// <summary>
    /// Performs an implicit conversion from <see cref="Color" /> to <see cref="SerializedColor" />.
    /// </summary>
    /// <param name="color">The color.</param>
    /// <returns>
    /// The result of the conversion.
    /// </returns>
    public static implicit operator SerializedColor(Color color)
    {
        return new SerializedColor(color.r, color.g, color.b, color.a);
    }
}

//===================== class END
