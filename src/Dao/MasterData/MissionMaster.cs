/*
 * Holds the mission master: each entry carries a mission's type, its condition (a type, a numeric
 * target and up to five string arguments), its reward, its child mission IDs and its schedule and
 * display settings. MissionMasterEntry.Init turns an untyped row dictionary into typed, guarded
 * properties. Some columns are required and throw when absent or malformed; the others fall back
 * to empty or zero. ToDict writes every column back under the keys Init reads, and Clone and
 * CloneRaw copy through that dictionary form.
 */
using System.Collections;
using System.Linq;
using GuardProperty;
using Mana.Model.Mission;
using Mana.Model.Reward;
using UnityEngine.Scripting;
using TeldaRel.Transaction;

namespace Mana.Dao.MasterData
{
    /// <summary>
    /// ミッションマスタ
    /// </summary>
    public class MissionMaster : MasterDaoBase<MissionMasterEntry>
    {
        public MissionMaster( IList list )
            : base( list )
        {
        }

        public MissionMaster( IDictionary dict )
            : base( dict )
        {
        }

        /// <summary>
        /// バックアップ用にコピーを生成する処理
        /// </summary>
        [Preserve]
        public override TeldaRel.Transaction.Dao CloneRaw()
        {
            // The backup copy is built from ToDict output, so any column that ToDict leaves out
            // would be lost from the copy.
            return new MissionMaster( ToDict() );
        }
    }
    /// <summary>
    /// ミッションマスタDAO
    /// </summary>
    public class MissionMasterEntry : DaoEntry, ISchemaConvertible
    {
        #region Save data.

        /// <summary>Mission種別: CSV列「MissionType」</summary>
        public MissionType MissionType { get; protected set; }

        /// <summary>ミッション条件種別: CSV列「MissionConditionType」</summary>
        public MissionConditionType MissionConditionType { get; protected set; }

        /// <summary>MissionConditionType条件値: CSV列「ConditionNum」</summary>
        public GuardInt ConditionNum { get; protected set; }

        /// <summary>MissionConditionType条件参照1: CSV列「ConditionArg1」</summary>
        public GuardString ConditionArg1 { get; protected set; }
        /// <summary>MissionConditionType条件参照2: CSV列「ConditionArg2」</summary>
        public GuardString ConditionArg2 { get; protected set; }
        /// <summary>MissionConditionType条件参照3: CSV列「ConditionArg3」</summary>
        public GuardString ConditionArg3 { get; protected set; }
        /// <summary>MissionConditionType条件参照4: CSV列「ConditionArg4」</summary>
        public GuardString ConditionArg4 { get; protected set; }
        /// <summary>MissionConditionType条件参照5: CSV列「ConditionArg5」</summary>
        public GuardString ConditionArg5 { get; protected set; }

        /// <summary>報酬種別: CSV列「RewardItemType」</summary>
        public RewardType RewardItemType { get; protected set; }

        /// <summary>報酬キー: CSV列「RewardForeignKey」</summary>
        public GuardString RewardForeignKey { get; protected set; }
        
        /// <summary>報酬数: CSV列「RewardNum」</summary>
        public GuardInt RewardNum { get; protected set; }

        /// <summary>子ミッションIDリスト: CSVコラム「ChildMissionIds」</summary>
        public uint[] ChildMissionIds { get; protected set; }

        /// <summary>
        /// 開催優先度
        /// </summary>
        public int DisplayPriority { get; protected set; }

        /// <summary>
        /// スケジュールマスターId
        /// </summary>
        public uint ScheduleId { get; protected set; }

        /// <summary>
        /// 表示順
        /// </summary>
        public uint DisplayOrder { get; protected set; }

        #endregion

        /// <summary>
        /// An entry built without data still has non-null guarded fields and an empty child ID
        /// array, so readers need no null checks.
        /// </summary>
        public MissionMasterEntry()
        {
            this.ConditionNum = new GuardInt();
            this.ConditionArg1 = new GuardString();
            this.ConditionArg2 = new GuardString();
            this.ConditionArg3 = new GuardString();
            this.ConditionArg4 = new GuardString();
            this.ConditionArg5 = new GuardString();
            this.RewardForeignKey = new GuardString();
            this.RewardNum = new GuardInt();
            this.ChildMissionIds = new uint[0];
        }

        public MissionMasterEntry( IDictionary dict )
            : base( dict )
        {
        }

        /// <summary>
        /// スキーマ変換
        /// </summary>
        public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
        {

        }

        [Preserve]
        public override void Init( IDictionary dict )
        {
            // ID, MissionType, MissionConditionType, ConditionNum, RewardItemType, ChildMissionIds
            // and ScheduleId are required. A missing or null value throws at ToString or at the
            // cast. The enum casts accept any integer, even one that matches no defined member.
            this.ID = uint.Parse( dict[ "ID" ].ToString() );
            this.MissionType = (MissionType)( int.Parse( dict[ "MissionType" ].ToString() ) );
            this.MissionConditionType = (MissionConditionType)( int.Parse( dict[ "MissionConditionType" ].ToString() ) );
            this.ConditionNum = GuardInt.Parse( dict[ "ConditionNum" ].ToString() );
            // Optional string column: a missing key or a null value both give an empty
            // GuardString. The same three-way pattern repeats for arguments 2 to 5 and for
            // RewardForeignKey.
            this.ConditionArg1 = dict.Contains( "ConditionArg1" ) ? ( dict[ "ConditionArg1" ] != null ? GuardString.Parse( dict[ "ConditionArg1" ] as string ) : new GuardString() ) : new GuardString();
            this.ConditionArg2 = dict.Contains( "ConditionArg2" ) ? ( dict[ "ConditionArg2" ] != null ? GuardString.Parse( dict[ "ConditionArg2" ] as string ) : new GuardString() ) : new GuardString();
            this.ConditionArg3 = dict.Contains( "ConditionArg3" ) ? ( dict[ "ConditionArg3" ] != null ? GuardString.Parse( dict[ "ConditionArg3" ] as string ) : new GuardString() ) : new GuardString();
            this.ConditionArg4 = dict.Contains( "ConditionArg4" ) ? ( dict[ "ConditionArg4" ] != null ? GuardString.Parse( dict[ "ConditionArg4" ] as string ) : new GuardString() ) : new GuardString();
            this.ConditionArg5 = dict.Contains( "ConditionArg5" ) ? ( dict[ "ConditionArg5" ] != null ? GuardString.Parse( dict[ "ConditionArg5" ] as string ) : new GuardString() ) : new GuardString();
            this.RewardItemType = (RewardType)( int.Parse( dict[ "RewardItemType" ].ToString() ) );
            this.RewardForeignKey = dict.Contains( "RewardForeignKey" ) ? ( dict[ "RewardForeignKey" ] != null ? GuardString.Parse( dict[ "RewardForeignKey" ] as string ) : new GuardString() ) : new GuardString();
            // RewardNum is optional, unlike ConditionNum: a missing key or a null value gives a
            // default GuardInt instead of throwing.
            this.RewardNum = dict.Contains( "RewardNum" ) ? ( dict[ "RewardNum" ] != null ? GuardInt.Parse( dict[ "RewardNum" ].ToString() ) : new GuardInt() ) : new GuardInt();
            // The value must be a list. Each element is parsed from its text, and null elements
            // become 0, so [3, null, 7] gives {3, 0, 7} with the length kept. A long[] written by
            // ToDict is accepted, because arrays implement IList.
            this.ChildMissionIds = ( (IList)dict[ "ChildMissionIds" ] ).OfType<object>().Select( _ => _ != null ? uint.Parse( _.ToString() ) : 0 ).ToArray();
            // DisplayPriority is a signed int, unlike the other ordering columns, and defaults to
            // 0 when it is missing or null.
            this.DisplayPriority = dict.Contains( "DisplayPriority" ) ? ( dict[ "DisplayPriority" ] != null ? int.Parse( dict[ "DisplayPriority" ].ToString() ) : 0 ) : 0;
            this.ScheduleId = uint.Parse( dict[ "ScheduleId" ].ToString() );
            // DisplayOrder defaults to 0u under the same missing-or-null rule. ScheduleId, just
            // above, has no default and throws instead.
            this.DisplayOrder = dict.Contains( "DisplayOrder" ) ? ( dict[ "DisplayOrder" ] != null ? uint.Parse( dict[ "DisplayOrder" ].ToString() ) : 0u ) : 0u;
        }

        [Preserve]
        public override IDictionary ToDict()
        {
            // Numbers are widened to long and enums are written as int. Init reads every value
            // through ToString, so either width parses back to the same value.
            return new System.Collections.Generic.Dictionary<string, object>
            {
                { "ID", (long)this.ID },
                { "MissionType", (int)this.MissionType },
                { "MissionConditionType", (int)this.MissionConditionType },
                { "ConditionNum", (long)this.ConditionNum },
                { "ConditionArg1", (string)this.ConditionArg1 },
                { "ConditionArg2", (string)this.ConditionArg2 },
                { "ConditionArg3", (string)this.ConditionArg3 },
                { "ConditionArg4", (string)this.ConditionArg4 },
                { "ConditionArg5", (string)this.ConditionArg5 },
                { "RewardItemType", (int)this.RewardItemType },
                { "RewardForeignKey", (string)this.RewardForeignKey },
                { "RewardNum", (long)this.RewardNum },
                { "ChildMissionIds", this.ChildMissionIds.Select( _ => (long)_ ).ToArray() },
                { "DisplayPriority", (long)this.DisplayPriority },
                { "ScheduleId", (long)this.ScheduleId },
                { "DisplayOrder", (long)this.DisplayOrder }
            };
        }

        [Preserve]
        public override DaoEntry Clone()
        {
            // Clone is a deep copy by round trip: ToDict output goes back through the dictionary
            // constructor.
            return new MissionMasterEntry( ToDict() );
        }
    }
}
