/*
 * Records when a player last ran a given gacha hall and decides whether it may be run again,
 * allowing one run per calendar day of the JST-converted time. The stored time text is parsed to
 * UTC, and both it and the current UTC time are converted before their dates are compared.
 */
using System.Diagnostics;
using Mana.Library;

using GuardProperty;

namespace Mana.Model.PlayerData {
    public class UserExecutedGachaModel {
        public UserExecutedGachaModel() {}

        public UserExecutedGachaModel(uint id, uint gachaHallId, string lastExecutedDateTime) {

            ID                  = id;
            GachaHallId         = gachaHallId;
            LastExecutedDateTime = lastExecutedDateTime;
        }

        public uint ID { get; private set; }

        private GuardUint _GachaHallId = new GuardUint();
        public uint GachaHallId {
            get { return _GachaHallId; }
            private set { _GachaHallId.Value = value; }
        }

        private GuardString _LastExecutedDateTime = new GuardString();
        public string LastExecutedDateTime {
            get { return _LastExecutedDateTime; }
            private set { _LastExecutedDateTime.Value = value; }
        }

        public bool CanExecuteGacha()
        {

            // No stored time means the gacha has not been run, so it is allowed.
            if( string.IsNullOrEmpty( LastExecutedDateTime) )
                return true;

            var last = DateTimeUtil.ParseToUTC( LastExecutedDateTime );
            var lastJSTTime = DateTimeUtil.ConvertFromUTCtoJST( last );

            var nowDt            = DateTimeUtil.UtcDateTime();
            var nowJSTTime = DateTimeUtil.ConvertFromUTCtoJST( nowDt );
            // Example: last run at 23:50 on one day and now 00:10 the next gives different dates
            // and a later now, so true; any later time on the same day gives false.
            if ( nowJSTTime.Year != lastJSTTime.Year || nowJSTTime.Month != lastJSTTime.Month || nowJSTTime.Day != lastJSTTime.Day ) {
                if ( nowJSTTime > lastJSTTime ) {
                    return true;
                }
            }
            return false;
        }

        [Conditional("ENABLED_LOG")]
        void _Log(string format, params object[] args) {
        }
    }
}
