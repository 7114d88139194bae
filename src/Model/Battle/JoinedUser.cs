/*
 * Defines the player data exchanged during matching. JoinedUser holds one player's id, name,
 * title, rank, deck card ids, guardian, win and loss counts, the random seed that decides the
 * first turn, and Rate and Ranking objects that each wrap a single int. JoinedUserCollection maps
 * user ids to these entries. All properties have private setters and every class also has a
 * parameterless constructor.
 */
namespace Mana.Model.Battle
{
    public class Rate
    {
        public Rate()
        {
            ;
        }

        public Rate(int value)
        {
            Value = value;
        }

        public int Value { get; private set; }
    }

    public class Ranking
    {
        public Ranking()
        {
            ;
        }

        public Ranking(int value)
        {
            Value = value;
        }

        public int Value { get; private set; }
    }

    public class JoinedUser
    {
        public JoinedUser()
        {
            ;
        }

        public JoinedUser(
            uint userId,
            string userName,
            string titleName,
            uint rankId,
            uint[] cardIds,
            uint guardianId,
            int winNum,
            int loseNum,
            int randomSeed,
            Rate rate,
            Ranking ranking)
        {
            UserId = userId;
            UserName = userName;
            TitleName = titleName;
            RankId = rankId;
            CardIds = cardIds;
            GuardianId = guardianId;
            WinNum = winNum;
            LoseNum = loseNum;
            RandomSeed = randomSeed;
            Rate = rate;
            Ranking = ranking;
        }

        #region プロパティ宣言

        public uint UserId { get; private set; }
        public string UserName { get; private set; }
        public string TitleName { get; private set; }
        public uint RankId { get; private set; }
        public uint[] CardIds { get; private set; }
        public uint GuardianId { get; private set; }
        public int WinNum { get; private set; }
        public int LoseNum { get; private set; }
        public int RandomSeed { get; private set; }
        public Rate Rate { get; private set; }
        public Ranking Ranking { get; private set; }

        #endregion
    }

    public class JoinedUserCollection : SerializableDictionary<uint, JoinedUser>
    {
        public JoinedUserCollection()
        {
            ;
        }

        public void Set(uint userId, JoinedUser joinedUser)
        {
            // Removing an existing entry first lets a second Set with the same id replace it
            // instead of reaching Add with a key that is already present.
            if (ContainsKey(userId))
            {
                Remove(userId);
            }
            Add(userId, joinedUser);
        }
    }
}
