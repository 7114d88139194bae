/*
 * Holds the shop's products as entries keyed by the lowercase "id" of server-style dictionaries.
 * UpdateDaoEntry merges one product dictionary into the collection: it finds the entry with that
 * ID, or creates and registers a new one, then refreshes its fields through InitParams. Each entry
 * computes how many more units can be bought from the buy limit and the bought quantity.
 */
namespace Mana.Dao.MutableDao {
  using System;
  using System.Collections;
  using System.Linq;
  using TeldaRel.Transaction;

  /// <summary>
  /// ショップ購入情報
  /// </summary>
  public class ShopProductsDao : MutableDaoBase<ShopProductsDaoEntry> {
    public ShopProductsDao(IList list) : base(list) {
    }

    public ShopProductsDao(IDictionary dictionary) : base(dictionary) { }

    public void UpdateDaoEntry(IDictionary dictionary) {
      var id = uint.Parse(dictionary["id"].ToString());
      var daoEntry = GetFirstMatchedEntry<ShopProductsDaoEntry>(n => n.ID == id);
      if (daoEntry == null) {
        daoEntry = new ShopProductsDaoEntry(dictionary);
        // The new entry is added to entryDict under its DictionaryKey before its fields are
        // refreshed below.
        this.entryDict.Add(daoEntry.DictionaryKey, daoEntry);
      }

      // Runs for found and new entries alike, overwriting every field except ID with this
      // dictionary's values.
      daoEntry.InitParams(dictionary);
    }
  }

  /// <summary>
  /// ショップ商品DaoEntry
  /// </summary>
  public class ShopProductsDaoEntry : DaoEntry {
    public ShopProductsDaoEntry() { }
    public ShopProductsDaoEntry(IDictionary dictionary) : base(dictionary) { }

    /// <summary>
    /// 商品ID
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// 説明
    /// </summary>
    public string Description { get; private set; }

    /// <summary>
    /// 残り購入可能数
    /// </summary>
    public uint Rest { get; private set; }

    /// <summary>
    /// 価格
    /// </summary>
    public uint Price { get; private set; }

    /// <summary>
    /// 通貨のタイプ BA:バトルアニマ  TS:時空結晶
    /// </summary>
    public uint ProductType { get; private set; }

    /// <summary>
    /// データの最終更新日時
    /// </summary>
    public long LastUpdatedTime { get; private set; }

    /// <summary>
    /// ID is set only here. The remaining fields come from InitParams, which UpdateDaoEntry also
    /// calls.
    /// </summary>
    public override void Init(IDictionary dictionary) {
      ID = uint.Parse(dictionary["id"].ToString());
      InitParams(dictionary);
    }

    public void InitParams(IDictionary dictionary) {
      Name = dictionary["name"].ToString();
      Description = dictionary.Contains("description") && dictionary["description"] != null ? dictionary["description"].ToString() : null;
      // For example, buy_limit 5 and bought_quantity 2 give a Rest of 3. A null bought_quantity
      // means there is no limit, and Rest becomes UInt32.MaxValue.
      if (dictionary["bought_quantity"] != null) {
        var boughtQuantity = uint.Parse(dictionary["bought_quantity"].ToString());

        var buyLimit = uint.Parse(dictionary["buy_limit"].ToString());
        Rest = buyLimit - boughtQuantity;
      } else {
        //"bought_quantity"が送られてこない時は無制限に購入可能情報
        Rest = UInt32.MaxValue;
      }

      Price = uint.Parse(dictionary["price"].ToString());
      // The currency type is read from the "label" key.
      ProductType = uint.Parse(dictionary["label"].ToString());
    }

    public override string ToString() {
      return $"[ShopProductsDaoEntry: ID={ID}, Name={Name}, Description={Description}, Rest={Rest}, Price={Price}, ProductType={ProductType}]";
    }
  }
}
