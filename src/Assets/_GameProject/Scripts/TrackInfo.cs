/// <summary>
/// Describes a track by key, three description strings, a length and an offer type, whose options
/// carry the fixed integer values 0 to 3.
/// </summary>
public enum TrackOfferType
{
	/// <summary>
	/// Explicit numbers keep each option's integer value fixed even if the members are reordered.
	/// </summary>
	Redeemable = 0, UnlockWithAds = 1, Download = 2, Free = 3
}

public class TrackInfo
{
	public string trackKey;

	public string trackDesc00;
	public string trackDesc01;
	public string trackDesc02;

	public int trackLength;
	public TrackOfferType trackOfferType;

	/// <summary>
	/// Copies each argument straight into its field without checks.
	/// </summary>
	public TrackInfo(string pTrackKey, string pDesc00, string pDesc01, string pDesc02, int pLength, TrackOfferType pOfferType)
	{
		this.trackKey = pTrackKey;

		this.trackDesc00 = pDesc00;
		this.trackDesc01 = pDesc01;
		this.trackDesc02 = pDesc02;

		this.trackLength = pLength;
		this.trackOfferType = pOfferType;
	}
}
