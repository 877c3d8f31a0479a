/// <summary>
/// Promo popup the main menu shows on arrival; Unkown shows none.
/// </summary>
public enum PromoType
{
	Unkown,
	AnimatedPack,
	DailychallengePromo
}
