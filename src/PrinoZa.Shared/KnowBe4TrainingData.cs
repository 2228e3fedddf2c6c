/*
 * Mirrors one training enrollment record, with lowercase underscore property names, a nested user,
 * and optional start, completion and score values.
 */
using System;

namespace PrinoZa.Shared.Models
{
    public class KnowBe4TrainingData
    {
        public int enrollment_id { get; set; }
        public string content_type { get; set; }
        public string module_name { get; set; }
        public User user { get; set; }
        public string campaign_name { get; set; }
        public DateTime enrollment_date { get; set; }
        /// <summary>
        /// start_date, completion_date and score are nullable, so a record may leave any of them
        /// null.
        /// </summary>
        public DateTime? start_date { get; set; }
        public DateTime? completion_date { get; set; }
        public string status { get; set; }
        public int time_spent { get; set; }
        public bool policy_acknowledged { get; set; }
        public double? score { get; set; }

        /// <summary>
        /// A nested type, named KnowBe4TrainingData.User from outside, holding the enrolled user's
        /// id, first and last names and email.
        /// </summary>
        public class User
        {
            public int id { get; set; }
            public string first_name { get; set; }
            public string last_name { get; set; }
            public string email { get; set; }
        }
    }
}
