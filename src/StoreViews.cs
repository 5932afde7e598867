/// <summary>
/// Enumerates store view values, with Default as the zero value.
/// </summary>
public enum StoreViews {
	Default,
	Store,
	Stadium,
	Ball,
	Skin,
	Jersey,
	Crampon,
	Achievement
}
