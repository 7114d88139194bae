/*
 * Holds a deck recipe: its card status IDs, alliance, guardian, featured card, up to three label
 * IDs, a user type, an open window given as two date strings, and text fields. LabelIdList
 * collapses the label slots into one list. IsOpened parses the window strings and tests them
 * against the current JST time on each read.
 */
using UniRx;
using Mana.Model.Deck;
using System.Linq;
using System.Collections.Generic;

namespace Mana.Model.MasterData
{
    public class DeckRecipeModel
    {
        public DeckRecipeModel()
        {
        }

        public DeckRecipeModel(uint id, uint[] cardStatusIds, uint allianceId, uint guardianId, uint featuredCardId, uint labelId1, uint labelId2, uint labelId3, Deck.Recipe.UserType userType, string openedAt, string closedAt, string name, string title, string description, string url)
        {
            ID = id;
            // Null card status IDs become an empty array. The parameterless constructor skips this
            // step and leaves the array null.
            CardStatusIds = cardStatusIds ?? new uint[0];
            AllianceId = allianceId;
            GuardianId = guardianId;
            FeaturedCardId = featuredCardId;
            LabelId1 = labelId1;
            LabelId2 = labelId2;
            LabelId3 = labelId3;
            UserType = userType;
            // OpenedAt and ClosedAt stay raw strings here; IsOpened reads them with the
            // "yyyy/MM/dd HH:mm:ss" pattern.
            OpenedAt = openedAt;
            ClosedAt = closedAt;
            Name = name;
            Title = title;
            Description = description;
            Url = url;
        }

        public uint ID
        {
            get;
            private set;
        }

        public uint[] CardStatusIds
        {
            get;
            private set;
        }

        public uint AllianceId
        {
            get;
            private set;
        }

        public uint GuardianId
        {
            get;
            private set;
        }

        public uint FeaturedCardId
        {
            get;
            private set;
        }

        public uint LabelId1
        {
            get;
            private set;
        }

        public uint LabelId2
        {
            get;
            private set;
        }

        public uint LabelId3
        {
            get;
            private set;
        }

        public Deck.Recipe.UserType UserType
        {
            get;
            private set;
        }

        public string OpenedAt
        {
            get;
            private set;
        }

        public string ClosedAt
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public string Title
        {
            get;
            private set;
        }

        public string Description
        {
            get;
            private set;
        }

        public string Url
        {
            get;
            private set;
        }

        private List<uint> _labelIdList;

        public List<uint> LabelIdList
        {
            get
            {
                // Built once from LabelId1 to LabelId3 in order, with zero IDs removed, and then
                // cached. For example, labels 4, 0, 0 give [4]. Later reads return the same list
                // instance.
                return _labelIdList ?? (_labelIdList = new List<uint>
                {
                    LabelId1,
                    LabelId2,
                    LabelId3
                }.Where(labelId => labelId != 0).ToList());
            }
        }

        public bool IsOpened
        {
            get
            {
                // Both dates are parsed again on every read and nothing is cached, so the result
                // follows the clock. The same record can give different answers before and after
                // its opening time.
                var openedAt = Mana.Library.DateTimeUtil.ParseDate(OpenedAt, "yyyy/MM/dd HH:mm:ss");
                var closedAt = Mana.Library.DateTimeUtil.ParseDate(ClosedAt, "yyyy/MM/dd HH:mm:ss");
                return Mana.Library.DateTimeUtil.IsInPeriod(TimeManager.Instance.GetCurrentJSTTime(), openedAt, closedAt);
            }
        }
    }
}
