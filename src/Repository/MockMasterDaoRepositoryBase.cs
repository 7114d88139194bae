/*
 * Base for test master repositories that fill an in-memory, ID-keyed cache from JSON fixture
 * files. PutFixtures finds the table file and resolves the DAO type by name under
 * Mana.Dao.MasterData, falling back to the Assembly-CSharp assembly. It then builds the DAO from
 * the parsed list and copies its entries into the cache. _LoadText does the same for plain entry
 * types by setting properties that match the JSON keys. The query methods read the cache, and
 * subclasses supply CreateById and CreateAll.
 */
using System; 
using System.IO;
using System.Collections; 
using System.Collections.Generic; 
using System.Reflection;
using System.Linq;
using Mana.Repository;
using TeldaRel.Transaction;
using MiniJSON;

namespace Mana.Repository
{
	/// <summary>
	/// マスターデータ用DaoのRepositoryBase
	/// </summary>
	public abstract class MockMasterDaoRepositoryBase<TDao, TDaoEntry, TModel> : IMasterDataRepository<TModel>
	where TDao : MasterDaoBase<TDaoEntry>
	where TDaoEntry : DaoEntry, new()
	where TModel : new()
	{
		protected Dictionary<uint, TDaoEntry> _cachedDaoEntry = new Dictionary<uint, TDaoEntry>();

		protected MockMasterDaoRepositoryBase() : base()
		{
		}

		public abstract TModel CreateById(uint id);

		public abstract List<TModel> CreateAll();

		public bool HasEntry(uint id)
		{
			return _cachedDaoEntry.ContainsKey(id);
		}

		/// <summary>
		/// 引数で指定されたテーブルを読み込みます。
		/// テーブル名は名前空間なしの型名で指定します（例えば"CardMaster"）。
		/// </summary>
		/// <param name="tableName">Table名.</param>
		public virtual void PutFixtures(string tableName)
		{
			// Repeated calls add to the same cache. An ID that is already present keeps its
			// earlier entry.
			_Load(tableName, _cachedDaoEntry);
		}

		/// <summary>
		/// 引数で指定されたテーブル名のfixtureデータの読み込みを行ないます。
		/// 型情報をリフレクションで取得してから、そこからDaoのコンストラクタを取得し、JSONのデータをバインドする流れです。
		/// </summary>
		/// <param name="tableName">Table name.</param>
		/// <param name="dict">Dict.</param>
		private void _Load(string tableName, Dictionary<uint, TDaoEntry> dict)
		{
			string executionPath = Directory.GetCurrentDirectory();
			// The relative path is resolved against the working directory. If neither candidate
			// file exists, loading stops silently and the cache is unchanged.
			string tableFile = "../../../_dev/master/master_data/master/" + tableName + ".json";
			if (!File.Exists(tableFile))
			{
				tableFile = executionPath + "/_dev/master/master_data/master/" + tableName + ".json";
				if (!File.Exists(tableFile))
				{
					return;
				}
			}
			string value = File.ReadAllText(tableFile);
			object obj = Json.Deserialize(value);

			//まず名前空間付きの型名から型を取得する
			string typeName = "Mana.Dao.MasterData." + tableName;
			// A namespace-qualified name without an assembly only finds types in the calling
			// assembly or the core library. The fallback lookup passes true, so it throws if the
			// type is still not found.
			Type type = Type.GetType(typeName, false);
			if (type == null)
			{
				//見つからなければAssembly-CSharpの中から探す
				Assembly asm = Assembly.Load("Assembly-CSharp");
				type = asm.GetType(typeName, true);
			}

			// JSON whose top level is not an array loads nothing.
			if (obj is IList)
			{
				//リストのオブジェクトが返されているならば、それを取得
				IList lst = (IList)obj;
				//IListを引数に取るコンストラクタを取得
				var ctr = type.GetConstructor(new Type[] { typeof(IList) });
				if (ctr == null)
				{
					Console.WriteLine(tableName + " doesn't have ctor with parameter of IList");
					return;
				}

				//Dao自体のデシリアライズ
				TDao daoData = (TDao)ctr.Invoke(new object[] { lst });

				//同じIDのデータは先勝ちにする
				foreach (TDaoEntry d in daoData.Entries<TDaoEntry>())
				{
					// When several entries share an ID, the first one wins.
					if (!dict.ContainsKey(d.ID))
					{
						dict.Add(d.ID, d);
					}
				}
			}
		}

		/// <summary>
		/// Reads a text table's fixture (a JSON array of rows) into entries keyed by ID. Each JSON key sets the
		/// entry's property of the same name; a missing file leaves the dictionary as it was.
		/// </summary>
		protected void _LoadText<TTextEntry>(string tableName, Dictionary<uint, TTextEntry> dict) where TTextEntry : new()
		{
			string tableFile = "../../../_dev/master/master_data/master/" + tableName + ".json";
			if (!File.Exists(tableFile))
			{
				tableFile = Directory.GetCurrentDirectory() + "/_dev/master/master_data/master/" + tableName + ".json";
				if (!File.Exists(tableFile))
				{
					return;
				}
			}
			var rows = Json.Deserialize(File.ReadAllText(tableFile)) as IList;
			if (rows == null)
			{
				return;
			}
			foreach (IDictionary row in rows)
			{
				var entry = new TTextEntry();
				foreach (DictionaryEntry field in row)
				{
					// JSON keys with no matching writable property, and null values, are skipped.
					// Convert.ChangeType turns each parsed JSON value into the property's type,
					// for example a number into a uint, and throws if it cannot.
					var property = typeof(TTextEntry).GetProperty((string)field.Key);
					if (property != null && property.CanWrite && field.Value != null)
					{
						property.SetValue(entry, Convert.ChangeType(field.Value, property.PropertyType), null);
					}
				}
				// The ID is read from the row's "ID" field, not from the entry, so a row without
				// that field fails here.
				uint id = uint.Parse(row["ID"].ToString());
				if (!dict.ContainsKey(id))
				{
					dict.Add(id, entry);
				}
			}
		}

		/// <summary>
		/// 全テーブルのデータを取得する
		/// </summary>
		/// <returns>The all entries.</returns>
		public IList<TDaoEntry> GetAllEntries()
		{
			// Returns a new list each call, in the dictionary's enumeration order.
			return _cachedDaoEntry.Values.ToList();
		}

		/// <summary>
		/// クエリを引数で指定して、取得したいレコードを絞って取得する
		/// </summary>
		/// <param name="predicate">Predicate.</param>
		public IList<TDaoEntry> GetAllMatchedEntry(Func<TDaoEntry, bool> predicate)
		{
			return GetAllEntries().Where(predicate).ToList();
		}
	}
}
