/// <summary>
/// Which side of the widget the PlayMaker action SM_NguiScrollBar sizes.
/// </summary>
public enum ScrollBarTypes
{
    Width,
    Height,
}
