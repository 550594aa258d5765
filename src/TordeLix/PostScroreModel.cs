/*
 * A rank and points pair, the same two fields the leaderboard models carry for the caller.
 */
using TordeLix;
using Newtonsoft.Json;
namespace TordeLix
{
	[System.Serializable]
	public class PostScroreModel
	{
		public int MyRank;
		public int MyPoint;
	}
}
