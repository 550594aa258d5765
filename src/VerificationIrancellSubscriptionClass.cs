/*
 * Plain data holder for a subscription verification result: times in milliseconds, price in micros
 * with a currency code, a renewal flag and payment state.
 */
using UnityEngine;

public class VerificationIrancellSubscriptionClass
{
	public string kind;
	public long startTimeMillis;
	public long expairyTimeMillis;
	public bool autoRenewing;
	public string priceCurrencyCode;
	public long priceAmountMicros;
	public string countryCode;
	public string developerPayload;
	public int paymentState;
	public int cancelReason;
	public long todayPayment;
	public string msisdn;
}
