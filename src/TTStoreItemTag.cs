/// <summary>
/// Tags of a store item in iap_data, written there as these lower-case names.
/// </summary>
public enum TTStoreItemTag
{
	cash,
	premium,
	energy_bundle,
	horse_texture,
	hud,
	interstitial,
	limited_bundle,
	spin,
	starter_bundle,
	targeted_bundle
}
