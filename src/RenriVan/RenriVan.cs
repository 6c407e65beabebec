using System;
using System.Collections.Generic;

namespace RenriVan
{
	/// <summary>
	/// zalrivia's payload, filled by loadResultJSONObject.
	/// </summary>
	[Serializable]
	public class ApiBase
	{
		public List<ItemNews> news;
		public List<ItemMoreGames> moregames;
		/// <summary>
		/// Always three, in the payload's order (promoId, promoId2, promoId3).
		/// </summary>
		public List<Promo> promo;

		public int HasNewNews;
		public int HasNewUpdates;
		public int HasNewVersionAvailable;

		public int appodayId;
		public string appodayName;
		public string appodayUrl;
		public string appodayIconUrl;
	}

	[Serializable]
	public class ItemNews
	{
		public int NewsID;
		public string NewsLanguage;
		public string NewsTitle;
		public string NewsDesc;
		public DateTime NewsDate;
		public string NewsUrlLink;
		/// <summary>
		/// Ends with the referer: "&amp;-" or "?-" then zalrivia.RefererComplement.
		/// </summary>
		public string NewsUrlMarket;
		public string imgUrl;
	}

	[Serializable]
	public class ItemMoreGames
	{
		public string title;
		public string urlImg;
		public string urlMarket;
		public string pname;
		public int free;
	}

	[Serializable]
	public class Promo
	{
		/// <summary>
		/// 0 or less: no promo in this slot.
		/// </summary>
		public int promoId;
		public string promoTitle;
		public string promoDesc;
		public string promoUrl;
		public string promoIconUrl;
		public string promoPName;
	}
}
