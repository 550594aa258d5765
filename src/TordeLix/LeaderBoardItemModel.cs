/*
 * Leaderboard shapes: user and club boards with the caller's own rank and points, a merged
 * variant, and a row type for each. No member has a JsonProperty, so Json.NET binds them by name.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TordeLix
{
	[Serializable]
	public class LeaderBoardItemUserModel
	{
		public int MyRank;
		public int MyPoint;
		public System.Collections.Generic.List<LeaderBoardUserRank> LeaderBoard;
	}

	[Serializable]
	public class LeaderBoardItemClubModel
	{
		public int MyRank;
		public int MyPoint;
		public System.Collections.Generic.List<LeaderBoardClubRank> LeaderBoard;
	}

	/// <summary>
	/// Unlike the other board models, its rows are held in LeaderBoardPoints rather than
	/// LeaderBoard.
	/// </summary>
	public class MergedLeaderBoardItemModel
	{
		public int MyRank;
		public int MyPoint;
		public System.Collections.Generic.List<MergedLeaderBoardRank> LeaderBoardPoints;
	}



	[Serializable]
	public class LeaderBoardModel
	{
		public int Id;
		public string Description;
		public string Title;
	}

	[Serializable]
	public class LeaderBoardUserRank
	{
		public int RN;
		public string UserId;
		public int Point;
		public string Nickname;
        public string Avatar;
	}

	public class LeaderBoardClubRank
	{
		public int RN;
		public int ClubId;
		public int Point;
		public string Title;
        public string ThumbImage;
	}

	/// <summary>
	/// Uses Rank instead of RN and adds LeaderBoardId and Project to each row.
	/// </summary>
	public class MergedLeaderBoardRank
	{
		public int Rank;
		public string UserId;
		public int Point;
		public string Nickname;
        public string Avatar;
		public int LeaderBoardId;
        public string Project;
	}
}
