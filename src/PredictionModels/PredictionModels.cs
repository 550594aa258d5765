/*
 * Json.NET data shapes for match predictions: matches, events, a user's own predictions,
 * leaderboards, counts and most-predicted scorelines. JsonProperty attributes bind camelCase JSON
 * keys to members; members without one bind by their own names, which Json.NET matches
 * case-insensitively. Every model derives from PredictionBaseModel, so they can be handled under
 * one type.
 */
using TordeLix;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PredictionModels
{
    /// <summary>
    /// Has no members; it only serves as the shared type.
    /// </summary>
    public class PredictionBaseModel
    {

    }

    public class PredictionMineModel : PredictionBaseModel
    {
        [JsonProperty("title")]
        public string Title;

        [JsonProperty("occurrenceDate")]
        public int OccurrenceDate;

        [JsonProperty("homeClubId")]
        public int HomeClubId;

        [JsonProperty("homeClubName")]
        public string HomeClubName;

        [JsonProperty("homeClubPredictedScore")]
        public int HomeClubPredictedScore;

        [JsonProperty("homeClubResultScore")]
        public int HomeClubResultScore;

        [JsonProperty("awayClubId")]
        public int AwayClubId;

        [JsonProperty("awayClubName")]
        public string AwayClubName;

        [JsonProperty("awayClubPredictedScore")]
        public int AwayClubPredictedScore;

        [JsonProperty("awayClubResultScore")]
        public int AwayClubResultScore;

        [JsonProperty("series")]
        public int Series;

        /// <summary>
        /// Stays -1 when the JSON has no point key, so a missing point can be told apart from zero.
        /// </summary>
        [JsonProperty("point")]
        public int Point = -1;
    }

    //Match Model
    [Serializable]
    public class PredictionMatchModel : PredictionBaseModel
    {
        /// <summary>
        /// ListParameter.SetLocalValueById looks up this exact lowercase field name by reflection,
        /// so renaming it breaks that lookup.
        /// </summary>
        [SerializeField, JsonProperty("id")]
        public int id;

        [SerializeField, JsonProperty("eventId")]
        public int EventId;

        [SerializeField, JsonProperty("title")]
        public string Title;

        [SerializeField, JsonProperty("eventTitle")]
        public string EventTitle;

        [SerializeField, JsonProperty("homeClubId")]
        public int HomeClubId;

        [SerializeField, JsonProperty("homeClubName")]
        public string HomeClubName;

        [SerializeField, JsonProperty("awayClubId")]
        public int AwayClubId;

        [SerializeField, JsonProperty("awayClubName")]
        public string AwayClubName;

        [SerializeField, JsonProperty("description")]
        public string Description;

        [SerializeField, JsonProperty("thumbnail")]
        public string Thumbnail;

        [SerializeField, JsonProperty("image")]
        public string Image;

        /// <summary>
        /// Binds only to a JSON key spelled exactly "prioriry".
        /// </summary>
        [SerializeField, JsonProperty("prioriry")]
        public string Prioriry;

        [SerializeField, JsonProperty("occurrenceDate")]
        public int OccurrenceDate;

        [JsonProperty("predictionDeadline")]
        public int PredictionDeadline;

        [SerializeField, JsonProperty("isPredicted")]
        public bool isPredicted;
    }

    //Leaderboard Model
    public class PredictionLeaderboardModel : PredictionBaseModel
    {
        [JsonProperty("nickName")]
        public string NickName;

        [JsonProperty("phone")]
        public string Phone;

        /// <summary>
        /// Typed object, so any JSON shape is accepted as-is.
        /// </summary>
        [JsonProperty("provider")]
        public object Provider;

        [JsonProperty("rank")]
        public int Rank;

        [JsonProperty("point")]
        public int Point;

        [JsonProperty("predictionCount")]
        public int PredictionCount;

        [JsonProperty("fullPointCount")]
        public int FullPointCount;
    }

    //Match Event Model
    public class PredictionEventModel : PredictionBaseModel
    {
        /// <summary>
        /// These are properties rather than fields; Json.NET binds both through JsonProperty.
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("description")]
        public string description { get; set; }

        [JsonProperty("thumbnail")]
        public string Thumbnail { get; set; }

        [JsonProperty("image")]
        public string Image { get; set; }

        [JsonProperty("priority")]
        public int Priority { get; set; }

        [JsonProperty("startedAt")]
        public long StartedAt { get; set; }

        [JsonProperty("endedAt")]
        public long EndedAt { get; set; }
    }

    public class MergedPredictionLeaderBoardItemModel
    {
        /// <summary>
        /// Has no JsonProperty, so it binds by its member name.
        /// </summary>
        public MyPosition myPosition;

        /// <summary>
        /// Filled from the "leaderboard" key.
        /// </summary>
        [JsonProperty("leaderboard")]
        public List<PredictionLeaderboardModel> LeaderBoardPoints;
    }

    //count Model
    [Serializable]
    public class PredictionCountModel : PredictionBaseModel
    {
        /// <summary>
        /// Neither field has a JsonProperty, so they bind by field name.
        /// </summary>
        [SerializeField]
        public long MatchCount;
        [SerializeField]
        public long TotalPredicted;
    }

    public class MostPredictionModel : PredictionBaseModel
    {
        [JsonProperty("homeClubId")]
        public long HomeClubId;

        [JsonProperty("homeClubName")]
        public string HomeClubName;

        [JsonProperty("homeClubScore")]
        public long HomeClubScore;

        [JsonProperty("awayClubId")]
        public long AwayClubId;

        [JsonProperty("awayClubName")]
        public string AwayClubName;

        [JsonProperty("awayClubScore")]
        public long AwayClubScore;

        [JsonProperty("occurrence")]
        public long Occurrence;
    }
}
