/*
 * Holds a mutable text record for one guardian: name, ruby name, descriptions, win and lose
 * messages, six chat messages and six auto-chat messages. Create builds it from a raw FlatBuffers
 * record by copying each field. The properties are publicly settable, so a change to an instance
 * cached by GuardianTextMaster's Entries is seen by every later lookup of that ID.
 */
using TeldaRel.Transaction;

namespace Mana.Dao.MasterData
{
public class GuardianTextMasterEntry : IDaoEntry, MIDEFEN.Repository.IFlatbuffersDaoEntry<uint>
{
	public GuardianTextMasterEntry()
	{
	}

	/// <summary>
	/// Decimal text of ID; for example, ID 1024 gives "1024".
	/// </summary>
	public string IDAsString
	{
		get
		{
			return ID.ToString();
		}
	}

	/// <summary>
	/// Key used by GuardianTextMaster's ID-to-index map.
	/// </summary>
	public uint ID { get; set; }

	public string Name { get; set; }

	public string RubyName { get; set; }

	public string SubName { get; set; }

	public string GuardianPowerName { get; set; }

	public string Description { get; set; }

	public string UnlockedConditionDescription { get; set; }

	public string WinMessage { get; set; }

	public string LoseMessage { get; set; }

	public string Chat1Message { get; set; }

	public string Chat2Message { get; set; }

	public string Chat3Message { get; set; }

	public string Chat4Message { get; set; }

	public string Chat5Message { get; set; }

	public string Chat6Message { get; set; }

	public string AutoChat1Message { get; set; }

	public string AutoChat2Message { get; set; }

	public string AutoChat3Message { get; set; }

	public string AutoChat4Message { get; set; }

	public string AutoChat5Message { get; set; }

	public string AutoChat6Message { get; set; }

	public string AwakeningAbilityDescription { get; set; }

	/// <summary>
	/// Each string property is read once from the raw record and assigned as is, so a null in the
	/// source stays null in the entry.
	/// </summary>
	public static GuardianTextMasterEntry Create (GuardianTextMasterRawEntry source)
	{
		var entry = new GuardianTextMasterEntry ();
		entry.ID = source.ID;
		entry.Name = source.Name;
		// Both branches leave RubyName equal to the source value, including when it is null.
		if (source.RubyName != null) {
			entry.RubyName = source.RubyName;
		} else {
			entry.RubyName = null;
		}
		entry.SubName = source.SubName;
		entry.GuardianPowerName = source.GuardianPowerName;
		entry.Description = source.Description;
		entry.UnlockedConditionDescription = source.UnlockedConditionDescription;
		entry.WinMessage = source.WinMessage;
		entry.LoseMessage = source.LoseMessage;
		entry.Chat1Message = source.Chat1Message;
		entry.Chat2Message = source.Chat2Message;
		entry.Chat3Message = source.Chat3Message;
		entry.Chat4Message = source.Chat4Message;
		entry.Chat5Message = source.Chat5Message;
		entry.Chat6Message = source.Chat6Message;
		entry.AutoChat1Message = source.AutoChat1Message;
		entry.AutoChat2Message = source.AutoChat2Message;
		entry.AutoChat3Message = source.AutoChat3Message;
		entry.AutoChat4Message = source.AutoChat4Message;
		entry.AutoChat5Message = source.AutoChat5Message;
		entry.AutoChat6Message = source.AutoChat6Message;
		// As with RubyName, the result matches the source value in either branch.
		if (source.AwakeningAbilityDescription != null) {
			entry.AwakeningAbilityDescription = source.AwakeningAbilityDescription;
		} else {
			entry.AwakeningAbilityDescription = null;
		}
		return entry;
	}
}
}
