// Stands in for the Google in-app billing controller: only its billing-support answers, which
// GooglePlay.GetIabSupported returns (1 is supported).
public class GoogleIabController
{
	public static class BillingSupported
	{
		public const int UUNKNOWN = 0;
		public const int UNSUPPORTED = 2;
	}
}
