/// <summary>
/// A sprite button that shows its dark sprite while hovered (see button).
/// </summary>
public class highlightButton : button {
}
