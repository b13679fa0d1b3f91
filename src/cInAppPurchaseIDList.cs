/// <summary>
/// The store product IDs the game sells, handed to billing at start so it can report which are
/// available. A product is only offered when billing lists it and an IAPu pack from the backend
/// matches it by stem (cIAPHelper.ProductMatches).
/// </summary>
public static class cInAppPurchaseIDList
{
	/// <summary>
	/// The shop's products: the six gem packs (SHOP_GEMS1..6), the starter bundle (SHOP_BUNDLE), the
	/// two jetski packs (SHOP_JETSKI_1/2) and the three store characters (CHARACTER_SELECT_PURCHASE). Named in the stem form cIAPHelper documents
	/// ("gems_1"); the shop's m_IDStem values must use the same names.
	/// </summary>
	public static string[] Items = new string[]
	{
		"gems_1",
		"gems_2",
		"gems_3",
		"gems_4",
		"gems_5",
		"gems_6",
		"starter_pack",
		"jetski_pack_1",
		"jetski_pack_2",
		"hank_kung_fu",
		"angela_princess",
		"ben_iron",
	};
}
