/// <summary>
/// Observer of a full-screen ad: received, failed with a code, skipped or clicked.
/// </summary>
public interface FullAdsInterface
{
	void FullAdsReceived();
	void FullAdsErrorReceived(int errorCode);
	void FullAdsSkipped();
	void FullAdsClicked();
}
