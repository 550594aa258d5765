/*
 * Serializable shapes for purchasable goods: a catalog entry, a cash check, and a buy result that
 * carries parameter response items.
 */
using System;
using Newtonsoft.Json;

namespace TordeLix
{
	[Serializable]
	public class Good
	{
		public string Key;
		public string Title;
		public string ThumbImage;
		public long Cash;
		public int Discount;
		public int FinalCash;
		public string CashUnit;
	}

	[Serializable]
	public class GoodPurchaseResult
	{
		public long Cash;
        public long NeededCash;
	}

	[Serializable]
	public class GoodBuyResult
	{
		public GoodType GoodType;
		/// <summary>
		/// The same response items that ParameterHelper.CheckResponse and UpdateLocal take.
		/// </summary>
		public ParameterResponseClass[] data;
		/// <summary>
		/// Both cash values stay -1 when the response does not supply them.
		/// </summary>
		public long sourceCash = -1;
		public long destinationCash = -1;
	}
}
