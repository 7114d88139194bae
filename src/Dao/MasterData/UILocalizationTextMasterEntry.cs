/*
 * Plain in-memory entry copied from a UILocalizationTextMasterRawEntry. Create reads ID, Key and
 * Value once each, so the strings are decoded at copy time and the entry no longer reads from the
 * buffer.
 */
using MIDEFEN.Repository;
using TeldaRel.Transaction;

namespace Mana.Dao.MasterData{
	public class UILocalizationTextMasterEntry : IDaoEntry, IFlatbuffersDaoEntry<uint> {
	  public UILocalizationTextMasterEntry() { }

		public string IDAsString { get { return ID.ToString(); } }
	  public uint ID { get; set; }
	  public string Key { get; set; }
	  public string Value { get; set; }

		public static UILocalizationTextMasterEntry Create(UILocalizationTextMasterRawEntry source) {
			return new UILocalizationTextMasterEntry() {
				ID = source.ID,
				Key = source.Key,
				Value = source.Value,
			};
		}
	}
}
