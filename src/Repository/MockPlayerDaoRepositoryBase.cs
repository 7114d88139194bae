/*
 * Test version of player-data repositories, keeping mutable DAO entries in an in-memory dictionary
 * keyed by ID. PutFixtures loads a JSON fixture from the player-data mock folder and resolves the
 * DAO type under Mana.Dao.PlayerData. It fills the dictionary with the first entry for each ID.
 * Protected helpers read, remove and create entries directly in that dictionary. New IDs are one
 * past the largest existing ID.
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
	public abstract class MockPlayerDaoRepositoryBase<TDao, TDaoEntry, TModel> : IPlayerDataRepository<TModel>
	where TDao : MutableDaoBase<TDaoEntry> 
	where TDaoEntry : DaoEntry, new() 
	where TModel : new()
	{
		protected Dictionary<uint, TDaoEntry> _cachedDaoEntry = new Dictionary<uint, TDaoEntry>();

		public MockPlayerDaoRepositoryBase() : base()
		{
		}

		public bool HasEntry(uint id)
		{
			return _cachedDaoEntry.ContainsKey(id);
		}

		public void PutFixtures(string tableName)
		{
			//tableNameには例えば"UserDeck"のようにテーブル名を指定する
			var executionPath = System.IO.Directory.GetCurrentDirectory();
			string tableFile = "../../../_dev/player_data/Mock/" + tableName + ".json";
			if (!File.Exists(tableFile))
			{
				// The fallback path is not checked for existence, so if neither file exists
				// ReadAllText throws instead of returning.
				tableFile = executionPath + "/_dev/player_data/Mock/" + tableName + ".json";
			}
			string value = File.ReadAllText(tableFile);
			object obj = Json.Deserialize(value);

			//まず名前空間付きの型名から型を取得する
			string typeName = "Mana.Dao.PlayerData." + tableName;
			Type type = Type.GetType(typeName, false);
			if (type == null)
			{
				//見つからなければAssembly-CSharpの中から探す
				Assembly asm = Assembly.Load("Assembly-CSharp");
				type = asm.GetType(typeName, true);
			}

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
					if (!_cachedDaoEntry.ContainsKey(d.ID))
					{
						_cachedDaoEntry.Add(d.ID, d);
					}
				}
			}
		}



		/// <summary>
		/// 引数で指定されたIDのエントリが存在したら返却、なければnullを返す
		/// </summary>
		/// <returns>The entry.</returns>
		/// <param name="id">Identifier.</param>
		protected TDaoEntry GetEntry(uint id)
		{
			if (_cachedDaoEntry.Keys.Contains(id))
			{
				return _cachedDaoEntry[id];
			}
			return null;
		}

		protected IList<TDaoEntry> GetAllEntries()
		{
			return _cachedDaoEntry.Values.ToList();
		}

		protected TDaoEntry RemoveEntry(TDaoEntry entry)
		{
			// Removal is by ID. The argument itself is returned, not the stored entry, and null
			// comes back when no entry has that ID.
			if (_cachedDaoEntry.Keys.Contains(entry.ID))
			{
				_cachedDaoEntry.Remove(entry.ID);
				return entry;
			}
			return null;
		}

		protected TDaoEntry GetEntryOrInsert(uint Id)
		{
			TDaoEntry t = GetEntry(Id);
			if (t == null)
			{
				t = new TDaoEntry();

				// Mockでは既存の最大ID+1を新しいIDとして採番する
				uint mockId = _cachedDaoEntry.Keys.Count > 0? _cachedDaoEntry.Keys.Max() + 1: 1;
				t.ID = mockId;
				_cachedDaoEntry[t.ID] = t;
			}
			return t;
		}
	}
}
