/*
 * Counts a player's event and rank matches against the CPU and blocks further CPU matching for a
 * while once either count goes past its limit. CheckLimit stores a reset time and zeroes both
 * counts; until that time passes, CanMatchCPU is false and the Inc methods do nothing.
 */
using System;
using GuardProperty;

namespace Mana.Model.PlayerData
{
    public class UserMatchingAdjustModel
    {
        public UserMatchingAdjustModel() {}

        public UserMatchingAdjustModel(
            uint id,
            uint numCPUMatchedEvent,
            uint numCPUMatchedRank,
            string resetDateTime)
        {
            ID                   = id;
            NumCPUMatchedEvent   = numCPUMatchedEvent;
            NumCPUMatchedRank    = numCPUMatchedRank;
            ResetDateTime        = resetDateTime;
        }

        public uint ID { get; private set; }

        private GuardUint _NumCPUMatchedEvent = new GuardUint();
        public uint NumCPUMatchedEvent {
            get { return _NumCPUMatchedEvent; }
            private set { _NumCPUMatchedEvent.Value = value; }
        }

        private GuardUint _NumCPUMatchedRank = new GuardUint();
        public uint NumCPUMatchedRank {
            get { return _NumCPUMatchedRank; }
            private set { _NumCPUMatchedRank.Value = value; }
        }

        private GuardString _ResetDateTime = new GuardString();
        public string ResetDateTime {
            get { return _ResetDateTime; }
            private set { _ResetDateTime.Value = value; }
        }

        /// <summary>
        /// Skipped while a block set by CheckLimit is in effect, so counting restarts from zero
        /// only after the reset time.
        /// </summary>
        public void IncNumCPUMatchedEvent(DateTime now)
        {
            if (!CanMatchCPU(now))
            {
                return;
            }

            ++NumCPUMatchedEvent;
        }

        public void IncNumCPUMatchedRank(DateTime now)
        {
            if (!CanMatchCPU(now))
            {
                return;
            }

            ++NumCPUMatchedRank;
        }

        /// <summary>
        /// A count equal to its limit passes; only a higher one triggers the block. Example:
        /// extensionSec 3600 at 12:00 stores 13:00, and CPU matching stays off until then.
        /// </summary>
        public void CheckLimit(DateTime now, uint limitMatchRank, uint limitMatchEvent, double extensionSec)
        {
            if (NumCPUMatchedEvent > limitMatchEvent || NumCPUMatchedRank > limitMatchRank)
            {
                // Stored as the DateTime.ToBinary number in text, which CanMatchCPU turns back
                // with FromBinary, keeping the DateTimeKind.
                ResetDateTime = now.AddSeconds(extensionSec).ToBinary().ToString();
                ResetCount();
            }
        }

        public void ResetCount()
        {
            NumCPUMatchedEvent = 0;
            NumCPUMatchedRank = 0;
        }

        public bool CanMatchCPU(DateTime now)
        {
            // An empty string means no block has been set.
            if (ResetDateTime == string.Empty)
            {
                return true;
            }

            var resetDateTime = DateTime.FromBinary(Convert.ToInt64(ResetDateTime));

            // Strictly later: at exactly the reset time matching is still blocked.
            return now > resetDateTime;
        }
    }
}
