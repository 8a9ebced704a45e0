/// <summary>
/// Serializable class with no fields, so it carries no data when serialized.
/// </summary>
[System.Serializable]
public class Net_Match_List {
}
