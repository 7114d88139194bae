/*
 * Holds the user's virtual currency balances, one entry per currency. Init requires "id", "name",
 * "description" and "total" to be present and non-null. CurrencyID returns the same value as ID,
 * and Total has a public setter, so a balance can be changed after loading.
 */
namespace Mana.Dao.MutableDao {
  using System.Collections;
  using TeldaRel.Transaction;

  /// <summary>
  /// ユーザー所持通貨
  /// </summary>
  public class UserVirtualCurrency : MutableDaoBase<UserVirtualCurrencyEntry> {
    public UserVirtualCurrency(IList list) : base(list) {
    }

    public UserVirtualCurrency(IDictionary dictionary) : base(dictionary) {
    }
  }

  /// <summary>
  /// ユーザー所持通貨DaoEntry
  /// </summary>
  public class UserVirtualCurrencyEntry : DaoEntry {
    public UserVirtualCurrencyEntry() {}

    public UserVirtualCurrencyEntry(IDictionary dictionary) : base(dictionary){}

    /// <summary>
    /// バーチャル通貨ID
    /// </summary>
    /// <remarks>IDと値が一致しているので、キー以外はCurrencyIDプロパティを使用</remarks>
    public uint CurrencyID { get { return ID; } }

    /// <summary>
    /// 通貨名
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// 説明
    /// </summary>
    public string Description { get; private set; }

    /// <summary>
    /// ユーザーの持つ価値通貨の総数
    /// </summary>
    public uint Total { get; set; }

    /// <summary>
    /// Unlike Name and Description, "total" must parse as a uint, so a negative or fractional value
    /// throws.
    /// </summary>
    public override void Init(IDictionary dictionary){
      ID = uint.Parse(dictionary["id"].ToString());
      Name = dictionary["name"].ToString();
      Description = dictionary["description"].ToString();
      Total = uint.Parse(dictionary["total"].ToString());
    }

    public override string ToString() {
      return $"[UserVirtualCurrencyEntry: CurrencyID={CurrencyID}, Name={Name}, Description={Description}, Total={Total}]";
    }
  }
}
