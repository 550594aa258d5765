/*
 * Describes one stored score entry keyed by a parameter name, with a send status that starts as
 * pending.
 */
using UnityEngine;
using System;

namespace TordeLix
{
    /// <summary>
    /// Score.
    /// </summary>
    [Serializable]
    public class Score : DbRecord<Score>
    {
        public enum Status
        {
            SENT = 1,
            PEND = 0,
            FAILED = -1
        }

        public int TraceId { get; set; }

        public string Point { get; set; }

        public string ParameterKey { get; set; }

        public long Timestamp { get; set; }

        public int SendStatus { get; set; }

        public Score()
        {
        }

        /// <summary>
        /// TraceId and Timestamp both come from GetTimeStamp in whole seconds, so two scores
        /// created in the same second get the same TraceId.
        /// </summary>
        public Score(string paramKey, string value)
        {
            TraceId = Utils.GetTimeStamp();
            ParameterKey = paramKey;
            Point = value;
            Timestamp = Utils.GetTimeStamp();
            SendStatus = (int) Status.PEND;
        }
    }
}
