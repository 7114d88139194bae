/*
 * Holds one player's ranking scores as doubles keyed by string, serialised as {"ID", "Data": {key:
 * {"Score": value}}}. Reads and writes both go through GetScoreData, which creates a zero score
 * for an unknown key. SetScore and RemoveScoreData mark the entry dirty.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using UnityEngine.Scripting;

namespace Mana.Dao.PlayerData
{
    public class UserRankingScoreDataEntry : DaoEntry, ISchemaConvertible
    {
        private class ScoreData
        {
            public double Score { get; set; }

            public ScoreData()
            {
                Score = 0;
            }

            public ScoreData(Dictionary<string, object> dict)
            {
                // The value is parsed from its text, so a stored 1500 (int or long) becomes
                // 1500.0.
                Score = double.Parse(dict["Score"].ToString());
            }

            public IDictionary ToDict()
            {
                var dict = new Dictionary<string, object>();

                dict["Score"] = Score;

                return dict;
            }
        }

        /// <summary>
        /// The field initializer runs before any constructor, so Init always adds into a non-null
        /// map.
        /// </summary>
        private Dictionary<string, ScoreData> data = new Dictionary<string, ScoreData>();

        public UserRankingScoreDataEntry()
        {
        }

        public UserRankingScoreDataEntry(IDictionary dict)
            : base(dict)
        {
        }

        public bool Contains(string key)
        {
            return data.ContainsKey(key);
        }

        /// <summary>
        /// An unknown key returns 0 but also stores a new zero entry without calling SetDirty, and
        /// that entry then appears in ToDict's output.
        /// </summary>
        public double GetScore(string key)
        {
            var scoreData = GetScoreData(key);

            return scoreData.Score;
        }

        public void SetScore(string key, double value)
        {
            var scoreData = GetScoreData(key);

            scoreData.Score = value;

            SetDirty();
        }

        public void RemoveScoreData(string key)
        {
            // Removing an absent key does nothing and leaves the dirty flag alone.
            if (Contains(key))
            {
                data.Remove(key);
                SetDirty();
            }
        }

        private ScoreData GetScoreData(string key)
        {
            ScoreData scoreData;

            if (Contains(key))
            {
                scoreData = data[key];
            }
            else
            {
                scoreData = new ScoreData();
                data[key] = scoreData;
            }

            return scoreData;
        }

        public override void Init(IDictionary dict)
        {
            this.ID = uint.Parse(dict["ID"].ToString());

            var d = dict["Data"] as Dictionary<string, object>;

            // Keys already in the map but absent from "Data" are kept, and keys present in "Data"
            // are replaced.
            foreach ( var key in d.Keys)
            {
                data[key] = new ScoreData(d[key] as Dictionary<string, object>);
            }
        }

        public override IDictionary ToDict()
        {
            var d = new Dictionary<string, object>();

            foreach (var key in data.Keys)
            {
                // Each score is nested as its own {"Score": value} dictionary, which is the shape
                // ScoreData's dictionary constructor reads back.
                d[key] = data[key].ToDict();
            }

            var dict = new Dictionary<string, object>();

            dict["ID"] = ID;
            dict["Data"] = d;
            return dict;
        }

        public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
        {
        }
    }
}
