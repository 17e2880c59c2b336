using System.Collections.Generic;

namespace GameAnalyticsSDK.Events
{
    /// <summary>
    /// Class responsible for event submission of Progression events
    ///
    /// Progression events are used to track standard player progression events like starting and completing levels
    /// An important use, is also to track a players success in clearing these attempts
    /// </summary>
    public static class GA_Progression
    {
        /// <summary>
        /// Support method for submitting Progression events
        /// Progression should be sent on completion of levels or accomplishment events in game design
        /// There are many supporting tables available: statuses, attempts, custom fields
        /// Score table is also available for some support metrics. In fact the majority of game analytics does not make use of it
        /// </summary>
        /// <param name="progressionStatus">Progression status (Start, Fail, Complete)</param>
        /// <param name="progression01">Progression world idenitifier</param>
        /// <param name="fields">Custom fields: Use this to associate custom information with the design event</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, IDictionary<string, object> fields)
        {
            // Unused tiers are passed as null with no score, so this reaches AddProgressionEvent.
            CreateEvent(progressionStatus, progression01, null, null, null, fields);
        }

        /// <summary>
        /// Support method for submitting Progression events
        /// </summary>
        /// <param name="progressionStatus">Progression status (Start, Fail, Complete)</param>
        /// <param name="progression01">Progression world idenitifier</param>
        /// <param name="progression02">Progression level number idenitifier</param>
        /// <param name="fields">Custom fields: Use this to associate custom information with the design event</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, IDictionary<string, object> fields)
        {
            // Tier 03 is null and there is no score, so this takes the wrapper path without a
            // score.
            CreateEvent(progressionStatus, progression01, progression02, null, null, fields);
        }

        /// <summary>
        /// Support method for submitting Progression events
        /// </summary>
        /// <param name="progressionStatus">Progression status (Start, Fail, Complete)</param>
        /// <param name="progression01">Progression world idenitifier</param>
        /// <param name="progression02">Progression level number idenitifier</param>
        /// <param name="progression03">Progression sublevel number idenitifier</param>
        /// <param name="fields">Custom fields: Use this to associate custom information with the design event</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, IDictionary<string, object> fields)
        {
            // All three tiers are given and there is no score, so this takes the wrapper path
            // without a score.
            CreateEvent(progressionStatus, progression01, progression02, progression03, null, fields);
        }

        /// <summary>
        /// Support method for submitting Progression events with score
        /// </summary>
        /// <param name="progressionStatus">Progression status (Start, Fail, Complete)</param>
        /// <param name="progression01">Progression world idenitifier</param>
        /// <param name="score">Score value meant for tracking metrics such as total time of progression</param>
        /// <param name="fields">Custom fields: Use this to associate custom information with the design event</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, int score, IDictionary<string, object> fields)
        {
            // The int becomes a present int?, so even a score of 0 selects the with-score wrapper
            // call.
            CreateEvent(progressionStatus, progression01, null, null, score, fields);
        }

        /// <summary>
        /// Support method for submitting Progression events with score
        /// </summary>
        /// <param name="progressionStatus">Progression status (Start, Fail, Complete)</param>
        /// <param name="progression01">Progression world idenitifier</param>
        /// <param name="progression02">Progression level number idenitifier</param>
        /// <param name="score">Score value meant for tracking metrics such as total time of progression</param>
        /// <param name="fields">Custom fields: Use this to associate custom information with the design event</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score, IDictionary<string, object> fields)
        {
            // Tier 03 is left null. The score is present, so the score path is used.
            CreateEvent(progressionStatus, progression01, progression02, null, score, fields);
        }

        /// <summary>
        /// Support method for submitting Progression events with score
        /// </summary>
        /// <param name="progressionStatus">Progression status (Start, Fail, Complete)</param>
        /// <param name="progression01">Progression world idenitifier</param>
        /// <param name="progression02">Progression level number idenitifier</param>
        /// <param name="progression03">Progression sublevel number idenitifier</param>
        /// <param name="score">Score value meant for tracking metrics such as total time of progression</param>
        /// <param name="fields">Custom fields: Use this to associate custom information with the design event</param>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score, IDictionary<string, object> fields)
        {
            // The full form: every tier plus a score, forwarded unchanged.
            CreateEvent(progressionStatus, progression01, progression02, progression03, score, fields);
        }

        /// <summary>
        /// Every overload funnels here. Whether a score is present, not its value, chooses between
        /// the two wrapper calls. Unused tiers always arrive as null, never as empty strings, and
        /// fields is passed through as given.
        /// </summary>
        private static void CreateEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int? score, IDictionary<string, object> fields)
        {
            if (score.HasValue)
            {
                Wrapper.GA_Wrapper.AddProgressionEventWithScore(progressionStatus, progression01, progression02, progression03, score.Value, fields);
            }
            else
            {
                Wrapper.GA_Wrapper.AddProgressionEvent(progressionStatus, progression01, progression02, progression03, fields);
            }

        }
    }
}
