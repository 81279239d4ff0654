/// <summary>
/// Store products. The lower-cased name is the store id after the package prefix.
/// </summary>
public enum ProductID
{
	ADBLOCK, KEY10, KEY30, UNDO10, UNDO30, HAMMER5, HAMMER15, MAGICSTICK3, MAGICSTICK9
}
