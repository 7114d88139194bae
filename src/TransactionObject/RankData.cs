/*
 * Builds one ranking entry from a response dictionary. Player id, rank and score are read directly
 * as integers. Name, guardian id and win/lose counts come from a JSON string under "extra", parsed
 * with JsonUtility. If that JSON is absent or fails to parse, placeholder values are used so the
 * entry still loads.
 */
using System;
using System.Collections;
using TeldaRel.Transaction;
using UnityEngine;

namespace Mana.TransactionObject
{
    public class RankData : IResponseEntry
    {
        public RankData()
        {
        }

        public RankData(int playerId, string playerName, int rank, int score)
        {
            PlayerId = playerId;
            PlayerName = playerName;
            Rank = rank;
            Score = score;
            // Entries built this way start with two zero counts, index 0 for wins and index 1 for
            // losses, the same layout Parse writes.
            WinLoseNum = new uint[2];
        }

        public int PlayerId { get; private set; }
        public string PlayerName { get; private set; }
        public int Rank { get; private set; }
        public int Score { get; private set; }
        public string Extra { get; private set; }
        public uint GuardianCharacterId { get; private set; }
        public uint[] WinLoseNum { get; private set; }

        public void Parse(IDictionary parameters)
        {
            RankDataExtra extra;
            try
            {
                // A missing "extra" key or a null value makes ToString throw. The catch then gives
                // the name "ERROR" with every count and the guardian id at zero.
                string extraJson = parameters["extra"].ToString();
                extra = JsonUtility.FromJson<RankDataExtra>(extraJson);
                if (extra == null)
                    extra = new RankDataExtra("ERROR", 0, 0, 0);
            }
            catch (Exception)
            {
                extra = new RankDataExtra("ERROR", 0, 0, 0);
            }
            // These parses sit outside the try, so a missing or non-integer player_id, rank or
            // score throws to the caller.
            PlayerId = int.Parse(parameters["player_id"].ToString());            
            PlayerName = extra.name;
            Rank = int.Parse(parameters["rank"].ToString());
            Score = int.Parse(parameters["score"].ToString());
            GuardianCharacterId = extra.guardianId;
            WinLoseNum = new uint[] { extra.numWin, extra.numLose };
        }
    }

    internal class RankDataExtra
    {
        public string name;
        public uint numWin;
        public uint numLose;
        public uint guardianId;
        public RankDataExtra(string name_ = "ERROR", uint numWin_ = 0, uint numLose_ = 0, uint guardianId_ = 0)
        {
            name = name_;
            numWin = numWin_;
            numLose = numLose_;
            guardianId = guardianId_;
        }
    }
}
