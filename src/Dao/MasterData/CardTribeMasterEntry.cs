/*
 * A card tribe table row whose only own field is the uint ID. Init reads the ID from a dictionary,
 * ToDict writes it back under the same "ID" key, and Clone builds a copy through the dictionary
 * constructor using ToDict's output. SchemaConvertion does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
    /// <summary>
    /// カード種族テーブルのエントリです。
    /// </summary>
    public class CardTribeMasterEntry : DaoEntry, ISchemaConvertible
    {
        public CardTribeMasterEntry()
        {
        }

        public CardTribeMasterEntry(IDictionary dict) : base(dict)
        {
        }

        public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
        {
            //AUTO_GENERATED_START(CardTribeMasterEntry):__VERSION_1__
            //IDは基底クラスで初期化済みなので初期化する必要はない
            //AUTO_GENERATED_END
        }

        [Preserve]
        public override void Init(IDictionary dict)
        {
            //AUTO_GENERATED_START(CardTribeMasterEntry):__VERSION_0__
            ID = uint.Parse(dict["ID"].ToString());
            //AUTO_GENERATED_END
        }

        [Preserve]
        public override IDictionary ToDict()
        {
            // ID is stored as a long, and Init later reads it back through its text.
            var ret = new Dictionary<string, object>();
            //AUTO_GENERATED_START(CardTribeMasterEntry):__VERSION_0__
            ret["ID"] = (long)this.ID;
            //AUTO_GENERATED_END
            return ret;
        }

        [Preserve]
        public override DaoEntry Clone()
        {
            // The copy is made from ToDict output, which holds only ID.
            return new CardTribeMasterEntry(ToDict());
        }
    }
}
