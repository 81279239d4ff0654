/// <summary>
/// Cell face animations. BACK is the face that puts back the saved number.
/// </summary>
public static class CellState
{
	public const int BACK = 9;
}
