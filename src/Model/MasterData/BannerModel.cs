/*
 * Master data row for a banner: image path, banner and condition types, condition ID, display
 * order, beginner flag, start and end times and two parameters. Most values live in readonly guard
 * wrappers, set through Value and read by implicit conversion, while the two enum types and both
 * parameters are plain auto-properties. The constructor sets everything once.
 */
namespace Mana.Model.MasterData
{
    using Mana.Model.MainMenu;

    public class BannerModel
    {
        private readonly GuardProperty.GuardUint _ID = new GuardProperty.GuardUint();
        private readonly GuardProperty.GuardString _ImagePath = new GuardProperty.GuardString();
        private readonly GuardProperty.GuardUint _ConditionId = new GuardProperty.GuardUint();
        private readonly GuardProperty.GuardInt _DisplayOrder = new GuardProperty.GuardInt();
        private readonly GuardProperty.GuardBool _IsForBeginner = new GuardProperty.GuardBool();
        /// <summary>
        /// Start and end times are kept as strings rather than parsed dates, so this model checks
        /// neither their format nor their order.
        /// </summary>
        private readonly GuardProperty.GuardString _StartedAt = new GuardProperty.GuardString();
        private readonly GuardProperty.GuardString _EndedAt = new GuardProperty.GuardString();

        public BannerModel() { }

        /// <summary>
        /// Arguments map one to one onto properties, and nothing is validated. An end time earlier
        /// than the start time, or a negative display order, is stored as given.
        /// </summary>
        public BannerModel(uint id, string imagePath, BannerType bannerType, BannerConditionType conditionType,
            uint conditionId, int displayOrder, bool isForBeginner, string startedAt, string endedAt, string param1, string param2)
        {
            ID = id;
            ImagePath = imagePath;
            BannerType = bannerType;
            ConditionType = conditionType;
            ConditionId = conditionId;
            DisplayOrder = displayOrder;
            IsForBeginner = isForBeginner;
            StartedAt = startedAt;
            EndedAt = endedAt;
            // Param1 and Param2 are stored without a wrapper, unlike the other strings.
            Param1 = param1;
            Param2 = param2;
        }

        /// <summary> ID </summary>
        public uint ID
        {
            get { return _ID; }
            private set { _ID.Value = value; }
        }

        /// <summary> バナー画像のパス </summary>
        public string ImagePath
        {
            get { return _ImagePath; }
            private set { _ImagePath.Value = value; }
        }

        /// <summary> バナータイプ </summary>
        public BannerType BannerType { get; private set; }

        /// <summary> 表示条件タイプ </summary>
        public BannerConditionType ConditionType { get; private set; }

        /// <summary> 表示条件値 </summary>
        public uint ConditionId
        {
            get { return _ConditionId; }
            private set { _ConditionId.Value = value; }
        }

        /// <summary> 表示順 </summary>
        public int DisplayOrder
        {
            get { return _DisplayOrder; }
            private set { _DisplayOrder.Value = value; }
        }

        /// <summary> 初心者へのバナー </summary>
        public bool IsForBeginner
        {
            get { return _IsForBeginner; }
            private set { _IsForBeginner.Value = value; }
        }

        /// <summary> 表示開始時刻 </summary>
        public string StartedAt
        {
            get { return _StartedAt; }
            private set { _StartedAt.Value = value; }
        }

        /// <summary> 表示終了時刻 </summary>
        public string EndedAt
        {
            get { return _EndedAt; }
            private set { _EndedAt.Value = value; }
        }

        /// <summary> パラメータ1 </summary>
        public string Param1 { get; private set; }
        /// <summary> パラメータ2 </summary>
        public string Param2 { get; private set; }
    }
}
