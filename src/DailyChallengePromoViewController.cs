// The daily challenge promo popup the main menu pushes when PromoScreenShower picks that promo. The game only pushes it.
using TSGUI;

public class DailyChallengePromoViewController : TSViewController
{
}
