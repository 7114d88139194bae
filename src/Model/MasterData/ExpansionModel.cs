using System.Globalization;

namespace Mana.Model.MasterData
{
    /// <summary>
    /// Card expansion row: display order, release date ("yyyy/MM/dd HH:mm:ss", Japan time) and name.
    /// </summary>
    public class ExpansionModel
    {
        public ExpansionModel()
        {
        }

        public ExpansionModel(uint id, int displayOrder, string releaseDate, string name)
        {
            ID = id;
            DisplayOrder = displayOrder;
            ReleaseDate = releaseDate;
            Name = name;
        }

        public uint ID { get; private set; }

        public int DisplayOrder { get; private set; }

        public string ReleaseDate { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// True once the release date has passed in Japan time (UTC+9, the time master dates are
        /// written in). A null or empty date counts as released; a date in another format throws.
        /// </summary>
        public bool IsReleased
        {
            get { return IsReleasedAt(DateTime.UtcNow.AddHours(9)); }
        }

        /// <summary>
        /// Same check against a given Japan time.
        /// </summary>
        public bool IsReleasedAt(DateTime jstNow)
        {
            if (string.IsNullOrEmpty(ReleaseDate))
            {
                return true;
            }
            DateTime releaseDate = DateTime.ParseExact(ReleaseDate, "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
            return releaseDate <= jstNow;
        }
    }
}
