/// <summary>
/// One anchor position, Middle, which is zero and so the default.
/// </summary>
public enum UIAnchorPos
{
	Middle,
}
