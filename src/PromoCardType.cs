/// <summary>
/// Three promo card kinds numbered 0 to 2.
/// </summary>
public enum PromoCardType {
	RaidingCompany,
	MoreGamesGeneric,
	BuyFullOpera
}
