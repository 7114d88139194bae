using System.Collections.Generic;

namespace Mana.Model.AnalysisLog
{
    /// <summary>
    /// One row when an arena challenge is entered: the arena chips held after paying and whether the fee was paid in gems.
    /// </summary>
    public class AnalysisLog_ARENA_START : AnalysisLogBase
    {
        private readonly HashSet<string> logFields = new HashSet<string>
        {
            "arena_chip_num",
            "is_gem"
        };

        private AnalysisLog_ARENA_START() { }

        public override string LogId
        {
            get { return "ARENA_START"; }
        }

        public override string SakashoLogLabel
        {
            get { return "ARENA_START"; }
        }

        protected override HashSet<string> LogFields
        {
            get { return logFields; }
        }

        public object arena_chip_num { set { SetField("arena_chip_num", value); } }

        public object is_gem { set { SetField("is_gem", value); } }

        /// <summary>
        /// arenaChipNum is the number of chips held after the entry fee; isGem is true for an entry paid in gems.
        /// </summary>
        public static AnalysisLog_ARENA_START Create(int arenaChipNum, bool isGem)
        {
            var ret = new AnalysisLog_ARENA_START();
            ret.arena_chip_num = arenaChipNum;
            ret.is_gem = isGem;
            return ret;
        }
    }
}
