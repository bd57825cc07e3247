/// <summary>
/// Observer that is told when the user clicks a banner ad.
/// </summary>
public interface BannerAdsInterface
{
	void BannerAdsClicked();
}
