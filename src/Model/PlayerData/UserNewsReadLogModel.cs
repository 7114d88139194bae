/*
 * Remembers that the player read a news item with a given open time; entries are matched by news
 * id and open time rather than by ID.
 */
using TeldaRel;
using GuardProperty;

namespace Mana.Model.PlayerData
{
    public class UserNewsReadLogModel
    {
        long _openAtCache;
        UnixTime _openAtUnixTime;

        public UserNewsReadLogModel()
        {
        }

        public UserNewsReadLogModel(uint id, int newsId, long openAt)
        {
            ID = id;
            NewsId = newsId;
            OpenAt = openAt;
        }

        public uint ID { get; private set; }

        public int NewsId { get; private set; }

        public long OpenAt { get; private set; }

        public UnixTime OpenAtUnixTime
        {
            get
            {
                // The UnixTime is rebuilt only when OpenAt differs from the value it was last
                // built from.
                if (_openAtCache != OpenAt)
                {
                    _openAtCache = OpenAt;
                    _openAtUnixTime = new UnixTime(OpenAt);
                }
                return _openAtUnixTime;
            }
        }

        /// <summary>
        /// Two logs match when news id and open time are equal; ID is ignored.
        /// </summary>
        public bool IsSame(UserNewsReadLogModel other)
        {
            return NewsId == other.NewsId && OpenAt.Equals(other.OpenAt);
        }
    }
}
