/*
 * Holds one player's battle state: life and mana counters, the library, hand and creature-grave
 * card lists, the current and initial guardian, and the cards on that player's field. Field cards
 * are indexed two ways: by field position, in separate maps for creatures and terrains, and in
 * UserCardAdditionalOrderList, in the order they were added. Create builds a player from optional
 * parameters, then SetGuardian and InitializeLibrary, with ShuffleLibrary, prepare it for play.
 * During play the deploy, move and remove methods update the position maps and, unless told not
 * to, the order list. The Trigger methods gather ILogicCommand queues from
 * BattleUserAbilityCollection and from each card in that list, and DeepClone copies the state and
 * rebuilds both maps from the cloned list.
 */
using Mana.Model.Battle.Command;
using Mana.Model.Card;
using Mana.Model.MasterData;
using Mana.Library;
using System.Collections.Generic;
using System;
using System.Linq;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle
{
	/// <summary>
	/// 対戦情報（ユーザー）クラス.
	/// </summary>
	public class BattleUser : ILifeModel, IDeepCloneable<BattleUser>
	{
		/// <summary>
		/// 山札のシャッフルに使われている内部乱数ジェネレータ
		/// </summary>
		private Random _internalRandom;

		/// <summary>
		/// 場にいるクリーチャーの辞書（Key:場の位置, Value:ユーザーカード情報）
		/// </summary>
		private Dictionary<uint, UserCard> _fieldIndexToCreatureUserCard;

		/// <summary>
		/// 場にいる地形の辞書（Key:場の位置, Value:ユーザーカード情報）
		/// </summary>
		private Dictionary<uint, UserCard> _fieldIndexToTerrainUserCard;

#region Property
		/// <summary>
		/// The GuardProperty backing values are public fields. The properties below read them
		/// through explicit casts and write them through Value. DeepClone gives each clone fresh
		/// instances, so a clone and its source never share one.
		/// </summary>
		public GuardProperty.GuardInt _Life = new GuardProperty.GuardInt();
		public GuardProperty.GuardInt _CurrentMaxLife = new GuardProperty.GuardInt();
		public GuardProperty.GuardInt _CurrentMana = new GuardProperty.GuardInt();
		public GuardProperty.GuardInt _MaxMana = new GuardProperty.GuardInt();
		public GuardProperty.GuardBool _IsHeroPowerUsed = new GuardProperty.GuardBool();
		/// <summary>
		/// The guardian currently in use, replaced by SetGuardian and restored to _initialGuardian
		/// by ResetGuardian.
		/// </summary>
		private Guardian _guardian;
		/// <summary>
		/// Set only by the first SetGuardian call; later calls leave it unchanged.
		/// </summary>
		private Guardian _initialGuardian;
#endregion

		/// <summary>
		/// カードタイプごとの使用回数を数えるのに使用するDictionary
		/// </summary>
		private Dictionary<CardType, int> _cardTypeToUsedCardCountDictionary = new Dictionary<CardType, int>();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="random">内部で使用する乱数ジェネレータ（nullの場合は新規作成）</param>
		public BattleUser(Random random = null)
		{
			// With no Random passed, a new unseeded System.Random is made, so the shuffle order
			// differs per run. Passing a seeded instance makes ShuffleLibrary repeatable.
			_internalRandom = random == null ? new Random() : random;
		}

		/// <summary>
		/// ユーザーID
		/// </summary>
		public uint UserId { get; private set; }

		/// <summary>
		/// このプレイヤーを誰がコントロールしているか（クロスプレイ、ハンドオーバー対応で用いる）
		/// 仕様上プレイヤーは1人ずつなのでリストではなく1人
		/// </summary>
		public uint ControllerUserId { get; private set; }

		/// <summary>
		/// ユーザー名
		/// </summary>
		public string UserName { get; private set; }

		/// <summary>
		/// 称号名
		/// </summary>
		public string TitleName { get; private set; }

		/// <summary>
		/// ランクID
		/// </summary>
		public uint RankId { get; private set; }

		/// <summary>
		/// タワーの新レート
		/// </summary>
		public Rate Rate { get; private set; }

		/// <summary>
		/// タワーの新たな順位
		/// </summary>
		public Ranking Ranking { get; private set; }

		/// <summary>
		/// ユーザーが操るガーディアンID
		/// </summary>
		public uint GuardianId
		{
			get
			{
				// Reads through _guardian, so SetGuardian must have been called first; before that
				// this getter throws a NullReferenceException.
				return _guardian.GuardianModel.ID;
			}
		}

		public uint CharacterId
		{
			get
			{
				// Like GuardianId, this follows the current guardian and changes when SetGuardian
				// or ResetGuardian swaps it.
				return _guardian.GuardianModel.CharacterId;
			}
		}

		/// <summary>
		/// どちら側のユーザーか
		/// </summary>
		public Side Side { get; private set; }

		/// <summary>
		/// ライフ
		/// </summary>
		public int Life {
			get
			{
				return (int)_Life;
			}
			private set
			{
				_Life.Value = value;
			}
		}

		/// <summary>
		/// 現在のライフの最大値
		/// </summary>
		public int CurrentMaxLife
		{
			get
			{
				return (int)_CurrentMaxLife;
			}
			private set
			{
				_CurrentMaxLife.Value = value;
			}
		}

		/// <summary>
		/// マナ
		/// </summary>
		public int CurrentMana
		{
			get
			{
				return (int)_CurrentMana;
			}
			private set
			{
				_CurrentMana.Value = value;
			}
		}

		/// <summary>
		/// マナの最大値
		/// </summary>
		public int MaxMana
		{
			get
			{
				return (int)_MaxMana;
			}
			private set
			{
				_MaxMana.Value = value;
			}
		}

		/// <summary>
		/// ヒーローの必殺技が使用済みかどうか
		/// </summary>
		public bool IsHeroPowerUsed
		{
			get
			{
				return (bool)_IsHeroPowerUsed;
			}
			private set
			{
				_IsHeroPowerUsed.Value = value;
			}
		}

		/// <summary>
		/// デッキが無かったときに引くカード枚数
		/// </summary>
		public uint DrawCardCountWhenNoLibrary { get; private set; }

		/// <summary>
		/// 配布したカードのリスト（リプレイ用）
		/// </summary>
		public uint[] InitCardIds { get; private set; }

		/// <summary>
		/// デッキに入っているカードリスト
		/// </summary>
		public List<CardInfo> CardInfoListInLibrary { get; private set; }

		/// <summary>
		/// 手札にあるカードリスト
		/// </summary>
		public List<CardInfo> CardInfoListInHand { get; private set; }

		/// <summary>
		/// 墓地にあるカードリスト
		/// </summary>
		public List<CardInfo> CreatureCardInfoListInGrave { get; private set; }

		/// <summary>
		/// 前のターンが時間切れで終了したかどうか
		/// </summary>
		public bool IsTimeUpBeforeTurn { get; private set; }

		/// <summary>
		/// 手札にあるカードのカードIDリスト
		/// </summary>
		public List<uint> CardIdListInHand
		{
			get
			{
				// Builds a new list on every read, so editing the returned list does not change
				// the hand.
				return CardInfoListInHand.Select(cardInfo => cardInfo.ID).ToList();
			}
		}

		/// <summary>
		/// ガーディアンの特殊スキル
		/// </summary>
		public BattleSkill GuardianPowerSkill
		{
			get
			{
				return _guardian.Skill;
			}
		}

		/// <summary>
		/// ガーディアンのマスターデータ
		/// </summary>
		public GuardianModel GuardianModel
		{
			get
			{
				return _guardian.GuardianModel;
			}
		}

		/// <summary>
		/// ガーディアン（リバイバル先も含む）
		/// </summary>
		public Guardian Guardian
		{
			get
			{
				return _guardian;
			}
		}

		/// <summary>
		/// 初期ガーディアン（リバイバル前のガーディアン）
		/// </summary>
		public Guardian InitialGuardian
		{
			get
			{
				return _initialGuardian;
			}
		}

		/// <summary>
		/// ユーザーが持つ能力のコレクション
		/// </summary>
		public BattleUserAbilityCollection BattleUserAbilityCollection { get; private set; }

		/// <summary>
		/// 覚醒までの残りターン数
		/// </summary>
		public uint RestAwakeTurnCount { get; private set; }

		/// <summary>
		/// 覚醒済みかどうか
		/// </summary>
		public bool IsAwake { get; private set; }

		/// <summary>
		/// マリガンが終了したかどうか
		/// </summary>
		public bool FinishedMulligan { get; set; }

		/// <summary>
		/// この人が手動で出したものかどうかを見分けるためのUserAdditionalOrderList
		/// </summary>
		public List<UserCard> UserCardAdditionalOrderList { get; private set; }

		/// <summary>
		/// 浅いコピーを作成する
		/// </summary>
		/// <returns>ユーザー情報（浅いコピー）</returns>
		public BattleUser ShallowClone()
		{
			// 自身の基礎メンバをバックアップ対象とする
			return (BattleUser)this.MemberwiseClone();
		}

		/// <summary>
		/// 深いコピーを作成
		/// </summary>
		/// <returns>ユーザー情報（深いコピー）</returns>
		public BattleUser DeepClone(CloneCache cloneCache)
		{
			// The clone comes from cloneCache; every reference member that must not be shared is
			// then replaced below.
			var clone = cloneCache.GetCloneOrCache(this);

			// プロパティ
			clone.Side = this.Side.DeepClone(cloneCache);
			// The order list is cloned card by card, and the two position maps are rebuilt from
			// these clones further down so they point at the cloned cards, not the originals.
			clone.UserCardAdditionalOrderList = this.UserCardAdditionalOrderList.Select(a => a.DeepClone(cloneCache)).ToList();
			clone._fieldIndexToCreatureUserCard = new Dictionary<uint, UserCard>();
			clone._fieldIndexToTerrainUserCard = new Dictionary<uint, UserCard>();
			// These are new lists holding the same CardInfo references, so adding or removing
			// cards in the clone leaves the source's hand, library and grave unchanged.
			clone.CardInfoListInHand = new List<CardInfo>(this.CardInfoListInHand);
			clone.CardInfoListInLibrary = new List<CardInfo>(this.CardInfoListInLibrary);
			clone.CreatureCardInfoListInGrave = new List<CardInfo>(this.CreatureCardInfoListInGrave);

			// Each guarded counter is rebuilt from the source's current value instead of being
			// shared with it.
			clone._Life = new GuardProperty.GuardInt(Life);
			clone._CurrentMaxLife = new GuardProperty.GuardInt(CurrentMaxLife);
			clone._CurrentMana = new GuardProperty.GuardInt(CurrentMana);
			clone._MaxMana = new GuardProperty.GuardInt(MaxMana);
			clone._IsHeroPowerUsed = new GuardProperty.GuardBool(IsHeroPowerUsed);

			clone.BattleUserAbilityCollection = this.BattleUserAbilityCollection.DeepClone(cloneCache);
			// The per-type usage counts are copied into a new dictionary, so counting in the clone
			// does not change the source's counts.
			clone._cardTypeToUsedCardCountDictionary = new Dictionary<CardType, int>(_cardTypeToUsedCardCountDictionary);

			// field indexから参照できるcreature, terrain
			foreach (UserCard userCard in clone.UserCardAdditionalOrderList)
			{
				// Only cards present in the order list reach the clone's maps. A creature placed
				// with withAdditionalOrderList set to false is absent from that list and so from
				// the cloned creature map.
				if (userCard.IsCreature())
				{
					clone._fieldIndexToCreatureUserCard[userCard.FieldIndex] = userCard;
				}
				else if (userCard.IsTerrain())
				{
					clone._fieldIndexToTerrainUserCard[userCard.FieldIndex] = userCard;
				}
				else
				{
					// A card that is neither a creature nor a terrain is reported through
					// MANA_ASSERT.Fail instead of being indexed.
					MANA_ASSERT.Fail(Config.ErrorCode.INVALID_PARAMETERS, "ユニットでも地形でもないUserCardインスタンスがUserCardAdditionalOrderListに含まれています");
				}
			}

			return clone;
		}

		/// <summary>
		/// プレイヤーのオプション値
		/// </summary>
		public enum OptionalParams : byte
		{
			/// <summary>
			/// 初期ライフ
			/// </summary>
			InitialLife = 0,

			/// <summary>
			/// ユーザー名
			/// </summary>
			UserName,

			/// <summary>
			/// 称号名
			/// </summary>
			UserTitleName,

			/// <summary>
			/// ユーザーランクID
			/// </summary>
			RankId,

			/// <summary>
			/// タワーレート
			/// </summary>
			Rate,

			/// <summary>
			/// タワー順位
			/// </summary>
			Ranking,

			/// <summary>
			/// マナ
			/// </summary>
			InitialMana,

			/// <summary>
			/// 最大マナ
			/// </summary>
			InitialMaxMana,

			/// <summary>
			/// 初期配置
			/// </summary>
			InitPlacementList,

			/// <summary>
			/// キーワードはSkillKeywordModelか、キーワード文字列があれば辞書を更新する
			/// </summary>
			KeyToSkillKeywordModelMap,
		}

		/// <summary>
		/// バトルユーザーを作成する
		/// </summary>
		/// <param name="userId">プレイヤーのユーザーID</param>
		/// <param name="side">プレイヤー側</param>
		/// <param name="random"></param>
		/// <param name="options">追加パラメータのDictionary</param>
		/// <returns>プレイヤー作成結果</returns>
		public static BattleUser Create(uint userId, Side side, Random random = null, Dictionary<OptionalParams, object> options = null)
		{
			// A null options argument is treated as an empty dictionary, so every optional value
			// falls back to its default in _Create.
			if (options == null)
			{
				options = new Dictionary<OptionalParams, object>();
			}
			var battleUser = _Create(userId, side, random, options);

			return battleUser;
		}

		/// <summary>
		/// Each option value is cast by unboxing, so its boxed type must match exactly. For
		/// example, InitialLife must hold a boxed int, and RankId a boxed uint; a boxed uint under
		/// InitialLife throws InvalidCastException.
		/// </summary>
		private static BattleUser _Create(uint userId, Side side, Random random, Dictionary<OptionalParams, object> options)
		{
			// 初期値設定
			var initLife = Config.INITIAL_LIFE;
			// An absent name or title stays an empty string rather than null.
			var userName = string.Empty;
			var titleName = string.Empty;
			var rankId = Config.DEFAULT_RANK_ID;
			var keyToSkillKeywordModelMap = new Dictionary<string, SkillKeywordModel>();

			// オプション値の取得
			if (options.ContainsKey(OptionalParams.InitialLife))
			{
				initLife = (int)options[OptionalParams.InitialLife];
			}

			if (options.ContainsKey(OptionalParams.UserName))
			{
				userName = (string)options[OptionalParams.UserName];
			}

			if (options.ContainsKey(OptionalParams.UserTitleName))
			{
				titleName = (string)options[OptionalParams.UserTitleName];
			}

			if (options.ContainsKey(OptionalParams.RankId))
			{
				rankId = (uint)options[OptionalParams.RankId];
			}

			// An absent Rate or Ranking becomes a new instance built from 0 instead of null.
			Rate rate = options.ContainsKey(OptionalParams.Rate) ? (Rate)options[OptionalParams.Rate] : new Rate(0);
			Ranking ranking = options.ContainsKey(OptionalParams.Ranking) ? (Ranking)options[OptionalParams.Ranking] : new Ranking(0);

			if (options.ContainsKey(OptionalParams.KeyToSkillKeywordModelMap))
			{
				keyToSkillKeywordModelMap = (Dictionary<string, SkillKeywordModel>)options[OptionalParams.KeyToSkillKeywordModelMap];
			}

			// バトルユーザーの生成
			var battleUser = new BattleUser(random);
			battleUser.UserId = userId;
			// The controller starts as the owning user itself.
			battleUser.ControllerUserId = userId;
			battleUser.Side = side;
			battleUser.UserName = userName;
			battleUser.TitleName = titleName;
			battleUser.RankId = rankId;
			// Life and its cap both start at the same value; with InitialLife set to 25, Life and
			// CurrentMaxLife are both 25.
			battleUser.Life = initLife;
			battleUser.CurrentMaxLife = initLife;
			// Both position maps, the order list and all three card lists start empty, so later
			// calls never find them null.
			battleUser._fieldIndexToCreatureUserCard = new Dictionary<uint, UserCard>();
			battleUser._fieldIndexToTerrainUserCard = new Dictionary<uint, UserCard>();
			battleUser.UserCardAdditionalOrderList = new List<UserCard>();
			battleUser.CardInfoListInLibrary = new List<CardInfo>();
			battleUser.CardInfoListInHand = new List<CardInfo>();
			battleUser.DrawCardCountWhenNoLibrary = 0;
			battleUser.FinishedMulligan = false;
			battleUser.Rate = rate;
			battleUser.Ranking = ranking;
			battleUser.CreatureCardInfoListInGrave = new List<CardInfo>();

			// Mana and max mana default to 0 when not given; the values given are stored without
			// clamping to Config.MAX_MANA.
			if (options.ContainsKey(OptionalParams.InitialMana))
			{
				battleUser.CurrentMana = (int)options[OptionalParams.InitialMana];
			} else
			{
				battleUser.CurrentMana = 0;
			}

			if (options.ContainsKey(OptionalParams.InitialMaxMana))
			{
				battleUser.MaxMana = (int)options[OptionalParams.InitialMaxMana];
			} else
			{
				battleUser.MaxMana = 0;
			}

			// Built after UserId is assigned, because the collection takes the user's ID; the
			// keyword map is either the one passed in options or a new empty one.
			battleUser.BattleUserAbilityCollection = new BattleUserAbilityCollection(battleUser.UserId, keyToSkillKeywordModelMap);
			battleUser.RestAwakeTurnCount = 0;

			return battleUser;
		}

		/// <summary>
		/// ガーディアンを変更する
		/// </summary>
		/// <param name="guardian">設定後のガーディアン</param>
		public void SetGuardian(Guardian guardian)
		{
			// The current guardian is always replaced, but the initial one is recorded only on the
			// first call. A later revival call therefore keeps the first guardian for
			// ResetGuardian.
			_guardian = guardian;
			if (_initialGuardian == null)
			{
				_initialGuardian = guardian;
			}
		}

		/// <summary>
		/// ガーディアンを覚醒前に戻す
		/// </summary>
		public void ResetGuardian()
		{
			_guardian = _initialGuardian;
		}

		/// <summary>
		/// デッキを設定する
		/// </summary>
		/// <param name="cardIds">初期デッキのカードIDリスト</param>
		public void InitializeLibrary(uint[] cardIds)
		{
			// Keeps the array passed in, not a copy, as the dealt-card record.
			this.InitCardIds = cardIds;

			var cardInfoList = new List<CardInfo>();
			// One CardInfo is created per ID, in array order; the library is not shuffled here, so
			// ShuffleLibrary must be called separately.
			foreach (uint cardId in cardIds)
			{
				cardInfoList.Add(CardInfo.Create(cardId));
			}

			this.SetLibrary(cardInfoList);
		}

		/// <summary>
		/// ライブラリをシャッフルする
		/// </summary>
		public void ShuffleLibrary()
		{
			// Shuffles in place with the instance's own Random, not the one passed to
			// ReanimateCard.
			this.CardInfoListInLibrary.Shuffle(_internalRandom);
		}

		/// <summary>
		/// カードの山を置く
		/// </summary>
		/// <param name="cardInfoList">カードの山となるCardInfoのリスト</param>
		public void SetLibrary(List<CardInfo> cardInfoList)
		{
			// Copies the list, so later changes to the caller's list do not alter the library.
			CardInfoListInLibrary = new List<CardInfo>(cardInfoList);
		}

		/// <summary>
		/// デッキの先頭からカードを取る
		/// </summary>
		/// <returns>引かれたカードの情報</returns>
		public CardInfo DrawCard()
		{
			// Index 0 is the top of the library. On an empty library the List indexer throws
			// ArgumentOutOfRangeException, so check IsRemainingCardInLibrary first.
			return RemoveCard(0);
		}

		/// <summary>
		/// 任意の位置のカードを取る
		/// </summary>
		/// <param name="index">デッキの任意の位置</param>
		/// <returns>引かれたカードの情報</returns>
		public CardInfo RemoveCard(int index)
		{
			// The card is read before RemoveAt shifts the later cards down; an index outside
			// 0..Count-1 throws ArgumentOutOfRangeException.
			var drawCardInfo = this.CardInfoListInLibrary[index];
			this.CardInfoListInLibrary.RemoveAt(index);
			return drawCardInfo;
		}

		/// <summary>
		/// カードを手札に加える
		/// </summary>
		/// <param name="newCardInfo">加えるカードの情報</param>
		public void AddCardToHand(CardInfo newCardInfo)
		{
			// No hand-size check is made here; CanAddCardToHand is the separate check.
			CardInfoListInHand.Add(newCardInfo);
		}

		/// <summary>
		/// カードを山札に戻す
		/// </summary>
		/// <param name="cardId">戻すカードID</param>
		public void ReturnCardToLibrary(uint cardId)
		{
			// Find takes the first hand card with a matching ID. If several copies are held, the
			// earliest one moves, and it goes to the end of the library, opposite the top that
			// DrawCard takes from.
			var cardInfo = CardInfoListInHand.Find(_cardInfo => _cardInfo.ID == cardId);
			CardInfoListInHand.Remove(cardInfo);
			CardInfoListInLibrary.Add(cardInfo);
		}

		/// <summary>
		/// カードを手札に戻す
		/// </summary>
		/// <param name="targetUserCard">カードを指すユーザーカード情報</param>
		/// <returns>カードを手札に戻せたならtrue, 戻せずにそのまま死んだならfalse</returns>
		public bool ReturnCardToHand(UserCard targetUserCard)
		{
			// The hand limit decides the outcome. If there is room, the card goes to hand and
			// leaves the field and order list without entering the grave. If the hand is full, the
			// creature is destroyed on the field, and this method does not remove it from the
			// maps.
			if (CanAddCardToHand())
			{
				AddCardToHand(targetUserCard.CardInfo);
				// isAddGrave is false because the card is returning to hand, not dying.
				RemoveCreatureAt(targetUserCard.FieldIndex, false);
				return true; // リターン成功
			}
			else
			{
				targetUserCard.DestroyCreature();
				return false; // リターン失敗
			}
		}


		/// <summary>
		/// UserIdが一致するか
		/// </summary>
		/// <param name="userId">比較対象のユーザーID</param>
		/// <returns>UserIdが等しいかどうか</returns>
		public bool Equals(uint userId)
		{
			// An overload taking a user ID, not an override of object.Equals; it compares only
			// UserId.
			return (UserId == userId);
		}

		/// <summary>
		/// 山札にカードがあるか
		/// </summary>
		/// <returns>カードが残っているかどうか</returns>
		public bool IsRemainingCardInLibrary()
		{
			return (RemainingCardNumInLibrary() > 0);
		}

		/// <summary>
		/// 手札に加えられるかどうか（加えられる状態かどうか）
		/// </summary>
		/// <returns>加えられる状態かどうか</returns>
		public bool CanAddCardToHand()
		{
			// A strict less-than; if the limit were 10, a hand of 9 allows one more card and a
			// hand of 10 does not.
			return (RemainingCardNumInHand() < Config.MAX_HAND_CARD_NUM);
		}

		/// <summary>
		/// 山札に残っているカード枚数を取得する
		/// </summary>
		/// <returns></returns>
		public int RemainingCardNumInLibrary()
		{
			return CardInfoListInLibrary.Count;
		}

		/// <summary>
		/// 手札に残っているカード枚数を取得する
		/// </summary>
		/// <returns></returns>
		public int RemainingCardNumInHand()
		{
			return CardInfoListInHand.Count;
		}

		/// <summary>
		/// デッキが無かったときに引くカード枚数を加算する
		/// </summary>
		/// <param name="num">加算するカード枚数</param>
		public void AddDrawCardCountWhenNoLibrary(uint num)
		{
			// The count accumulates across calls until ResetDrawCardCountWhenNoLibrary sets it
			// back to 0.
			DrawCardCountWhenNoLibrary += num;
		}

		/// <summary>
		/// デッキが無かったときに引くカード枚数リセットする
		/// </summary>
		public void ResetDrawCardCountWhenNoLibrary()
		{
			DrawCardCountWhenNoLibrary = 0;
		}

		/// <summary>
		/// 墓地からクリーチャーを再生
		/// </summary>
		/// <param name="random">ランダム生成</param>
		/// <returns>再生したクリーチャー</returns>
		public CardInfo ReanimateCard(Random random)
		{
			// Picks a random grave creature and returns it without removing it from the grave
			// list; on an empty grave it returns null.
			if (this.CreatureCardInfoListInGrave.Count > 0)
			{
				// Random.Next excludes its upper bound, so with 3 grave cards the index is 0, 1 or
				// 2.
				var resultIndex = random.Next(0, this.CreatureCardInfoListInGrave.Count);
				var nextUnit = this.CreatureCardInfoListInGrave[resultIndex];
				return nextUnit;
			}
			return null;
		}

		/// <summary>
		/// ライフを直接変更する
		/// </summary>
		/// <param name="life">変更するライフ</param>
		public void ChangeLife(uint life)
		{
			// Sets Life directly, without clamping to CurrentMaxLife.
			Life = (int)life;
		}

		/// <summary>
		/// ダメージを適用する
		/// </summary>
		/// <param name="damage">ダメージ量</param>
		/// <param name="shouldApplyReduceAndBarrierDamage">被ダメージ減少と防壁ダメージを適用するか</param>
		/// <returns>適用したダメージ</returns>
		public ApplyDamageResult ApplyDamage(uint damage, bool shouldApplyReduceAndBarrierDamage = true)
		{
			// Life may go below zero here; GetCurrentLife and IsDead handle the negative range.
			// The returned result always carries the full damage with both flags false.
			Life -= (int)damage;
			var result = new ApplyDamageResult(damage, false, false);
			return result;
		}

		/// <summary>
		/// ダメージを与える元からダメージを適用する
		/// </summary>
		/// <param name="damageSourceUserCard">ダメージを与える元のUserCard</param>
		/// <returns>適用したダメージ</returns>
		public uint ApplyDamage(UserCard damageSourceUserCard)
		{
			// The damage is the source card's current power, and the raw amount is returned
			// instead of an ApplyDamageResult.
			var damage = damageSourceUserCard.GetCurrentPower();
			ApplyDamage(damage);

			return damage;
		}

		/// <summary>
		/// 現在のライフから回復を適用する
		/// </summary>
		/// <param name="healValue">増やすライフ量</param>
		public void ApplyHeal(uint healValue)
		{
			// Healing is capped at CurrentMaxLife; with Life 25, max 30 and a heal of 10, Life
			// becomes 35 and is then set to 30.
			Life += (int)healValue;
			if (Life > CurrentMaxLife)
			{
				Life = CurrentMaxLife;
			}
		}

		/// <summary>
		/// 現在のライフを返す（0以下を許容しない）
		/// </summary>
		/// <returns>現在のライフ量</returns>
		public uint GetCurrentLife()
		{
			// Negative or zero life reports as 0, so a Life of -4 returns 0.
			if (Life > 0)
			{
				return (uint)Life;
			}
			return 0;
		}

		/// <summary>
		/// 死亡したかどうかを調べる
		/// </summary>
		/// <returns>死亡したかどうか</returns>
		public bool IsDead()
		{
			// Zero counts as dead, as well as any negative value left by ApplyDamage.
			return Life <= 0;
		}

		/// <summary>
		/// 現在のマナを増減する
		/// </summary>
		/// <param name="delta">増減する値（減らしたい場合はマイナス値を入れる）</param>
		public void IncreaseMana(int delta)
		{
			// Only the lower bound is enforced here: 3 with a delta of -5 gives -2, which is
			// raised to 0.
			CurrentMana += delta;
			if (CurrentMana < 0)
			{
				CurrentMana = 0;
			}
		}

		/// <summary>
		/// 次の最大マナ値を返す
		/// </summary>
		/// <returns></returns>
		public int GetNextMaxMana()
		{
			// Only computes the value and leaves MaxMana unchanged. The result never exceeds
			// Config.MAX_MANA; at the cap it returns the cap again.
			return Math.Min(Config.MAX_MANA, MaxMana + Config.INCREMENTAL_MAX_MANA);
		}

		/// <summary>
		/// 最大マナを増減する
		/// </summary>
		/// <param name="delta">増減する値（減らしたい場合はマイナス値を入れる）</param>
		public void IncreaseMaxMana(int delta)
		{
			// The result is clamped into 0..Config.MAX_MANA. CurrentMana is not changed, so it can
			// stay above the new maximum.
			var resultMaxMana = MaxMana + delta;
			if (resultMaxMana > Config.MAX_MANA)
			{
				resultMaxMana = Config.MAX_MANA;
			}

			if (resultMaxMana < 0)
			{
				resultMaxMana = 0;
			}

			MaxMana = resultMaxMana;
		}

		/// <summary>
		/// 必要なマナを用意できているかどうか
		/// </summary>
		/// <param name="cardInfo">判定するカードの情報</param>
		/// <returns>用意できているかどうか</returns>
		public bool HasEnoughManaForUse(CardInfo cardInfo)
		{
			// Uses the card's printed Cost, not any changed cost.
			return HasEnoughManaForUse(cardInfo.Cost);
		}

		/// <summary>
		/// 必要なマナを用意できているかどうか
		/// </summary>
		/// <param name="cost">判定するマナ数</param>
		/// <returns>用意できているかどうか</returns>
		public bool HasEnoughManaForUse(uint cost)
		{
			// C# compares int with uint by widening both to long, so a negative CurrentMana
			// correctly reads as not enough.
			return CurrentMana >= cost;
		}

		/// <summary>
		/// ガーディアンのスキル用のマナを用意できているか調べる
		/// </summary>
		/// <returns>スキルを使えるかどうか</returns>
		public bool HasEnoughManaForGuardianPowerUse()
		{
			return HasEnoughManaForUse((uint)GetGuardianPowerCost());
		}

		/// <summary>
		/// ガーディアンのスキル用のマナ数を取得する
		/// </summary>
		/// <returns></returns>
		public int GetGuardianPowerCost()
		{
			// Config.HERO_POWER_MANA is the base cost, and the ability collection returns the cost
			// after its own effects.
			return BattleUserAbilityCollection.GetCurrentGuardianPowerCost(Config.HERO_POWER_MANA);
		}

		/// <summary>
		/// ガーディアンのスキルを使えるかどうか
		/// </summary>
		/// <returns>技を使えるかどうか</returns>
		public bool CanUseGuardianPower()
		{
			var result = true;
			// Both conditions block use: an already used guardian power, or mana below the
			// possibly changed cost.
			if (IsHeroPowerUsed || CurrentMana < GetGuardianPowerCost())
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// 操作プレイヤーがガーディアンの必殺技を使ったかを設定する
		/// </summary>
		/// <param name="enable">設定する値</param>
		public void SetIsHeroPowerUsed(bool enable)
		{
			IsHeroPowerUsed = enable;
		}

		/// <summary>
		/// 任意のカードを捨てる
		/// </summary>
		/// <param name="targetCardInfo">捨てる対象となったカードの情報</param>
		public void Discard(CardInfo targetCardInfo)
		{
			// Matching is by card ID, so the first hand card with that ID is removed, which may be
			// a different instance than the one passed in.
			var discardCardInfo = CardInfoListInHand.Find(info => info.ID == targetCardInfo.ID);
			CardInfoListInHand.Remove(discardCardInfo);
		}

		/// <summary>
		/// 指定したインデックスにクリーチャーが存在しているかどうか
		/// </summary>
		/// <param name="index">クリーチャーの有無を調べるインデックス</param>
		/// <returns>クリーチャーがいるか</returns>
		public bool HasCreatureAt(uint index)
		{
			// Only the creature map is checked; a terrain at the same index does not count.
			return _fieldIndexToCreatureUserCard.ContainsKey(index);
		}

		/// <summary>
		/// 指定したインデックスにクリーチャーを置くことが出来るかどうか
		/// </summary>
		/// <param name="index">クリーチャーを展開したいインデックス</param>
		/// <returns>クリーチャーを展開できるかどうか</returns>
		public bool CanDeployCreatureAt(uint index)
		{
			// Placement depends only on creature occupancy, so a creature may be deployed on a
			// position that already holds a terrain.
			return !HasCreatureAt(index);
		}

		/// <summary>
		/// クリーチャー（注：地形は配置できない）をフィールドに配置する
		/// </summary>
		/// <param name="userCard">フィールドに配置するクリーチャーのユーザーカード情報</param>
		/// <param name="battleInfo">対戦情報</param>
		/// <param name="withAdditionalOrderList">AdditionalOrderListに追加するかどうか</param>
		public void DeployCreature(UserCard userCard, BattleInfo battleInfo, bool withAdditionalOrderList = true)
		{
			// The card is indexed before its trigger status is updated, so that update runs with
			// the card already on this user's field.
			UpdateCreatureIndex(userCard, withAdditionalOrderList);
			userCard.UpdateTriggerAbilityStatus(battleInfo);
		}

		/// <summary>
		/// クリーチャーのインデックスを更新する
		/// <param name="userCard">クリーチャーのユーザーカード情報</param>
		/// <param name="withAdditionalOrderList">AdditionalOrderListに追加するかどうか</param>
		/// </summary>
		public void UpdateCreatureIndex(UserCard userCard, bool withAdditionalOrderList)
		{
			// An existing creature at the same index is overwritten in the map but is not taken
			// out of the order list.
			if (_fieldIndexToCreatureUserCard.ContainsKey(userCard.FieldIndex))
			{
				_fieldIndexToCreatureUserCard[userCard.FieldIndex] = userCard;
			} else
			{
				_fieldIndexToCreatureUserCard.Add(userCard.FieldIndex, userCard);
			}

			// No check is made for a card already in the list, so a second call with true adds a
			// duplicate entry.
			if (withAdditionalOrderList)
			{
				UserCardAdditionalOrderList.Add(userCard);
			}
		}

		/// <summary>
		/// 地形（注：クリーチャーは配置できない）をフィールドに配置する
		/// </summary>
		/// <param name="userCard">フィールドに配置する地形のユーザーカード情報</param>
		public void DeployTerrain(UserCard userCard)
		{
			// Terrains use their own map, so a terrain and a creature can share one FieldIndex.
			if (_fieldIndexToTerrainUserCard.ContainsKey(userCard.FieldIndex))
			{
				_fieldIndexToTerrainUserCard[userCard.FieldIndex] = userCard;
			} else
			{
				_fieldIndexToTerrainUserCard.Add(userCard.FieldIndex, userCard);
			}

			// Unlike creatures, terrains are always added to the order list.
			UserCardAdditionalOrderList.Add(userCard);
		}

		/// <summary>
		/// クリーチャーを別のクリーチャーに変化させる
		/// </summary>
		/// <param name="fieldIndex">変化させるクリーチャーの場所</param>
		/// <param name="cardInfo">変化先のクリーチャーのカード情報</param>
		/// <param name="battleInfo">バトル情報</param>
		public void TransformCreature(uint fieldIndex, CardInfo cardInfo, BattleInfo battleInfo)
		{
			// The lookup returns null for an empty position, which would throw here, so a creature
			// must be present at fieldIndex.
			GetCreatureUserCardByFieldIndex(fieldIndex).TransformTo(cardInfo, battleInfo);
		}

		/// <summary>
		/// クリーチャーを動かす
		/// </summary>
		/// <param name="srcFieldIndex">移動前のクリーチャーインデックス</param>
		/// <param name="destFieldIndex">移動後のクリーチャーインデックス</param>
		public void MoveCreature(uint srcFieldIndex, uint destFieldIndex)
		{
			// The move happens only when the source is occupied and the destination is empty;
			// otherwise nothing changes.
			if (_fieldIndexToCreatureUserCard.ContainsKey(srcFieldIndex) && !_fieldIndexToCreatureUserCard.ContainsKey(destFieldIndex))
			{
				// The card's own FieldIndex is updated before it is re-keyed, so map key and card
				// index agree after the move. The order list keeps the same instance and needs no
				// change.
				_fieldIndexToCreatureUserCard[srcFieldIndex].FieldIndex = destFieldIndex;
				_fieldIndexToCreatureUserCard[destFieldIndex] = _fieldIndexToCreatureUserCard[srcFieldIndex];
				_fieldIndexToCreatureUserCard[srcFieldIndex] = null;
				_fieldIndexToCreatureUserCard.Remove(srcFieldIndex);
			}
		}

		/// <summary>
		/// クリーチャーを動かす（別コントローラー間を移動させる事も可）
		/// </summary>
		/// <param name="srcFieldIndex">移動元のインデックス</param>
		/// <param name="destBattleUser">移動先のバトルユーザー</param>
		/// <param name="destFieldIndex">移動後のインデックス</param>
		/// <param name="battleInfo">対戦情報</param>
		public void MoveCreature(uint srcFieldIndex, BattleUser destBattleUser, uint destFieldIndex, BattleInfo battleInfo)
		{
			// A move within one user uses the in-map version; only a move between users changes
			// the card's owner.
			if (UserId == destBattleUser.UserId)
			{
				MoveCreature(srcFieldIndex, destFieldIndex);
			} else
			{
				var userCard = GetCreatureUserCardByFieldIndex(srcFieldIndex);
				// Nothing happens when the source is empty or the target user's position already
				// holds a creature.
				if (userCard != null && destBattleUser.CanDeployCreatureAt(destFieldIndex))
				{
					// The card is handed to the target user and indexed there before it is removed
					// here.
					userCard.ChangeUserAndFieldIndex(destBattleUser.UserId, destFieldIndex, battleInfo, true);
					destBattleUser.UpdateCreatureIndex(userCard, true);
					// The removal still finds the card under srcFieldIndex in this user's map,
					// even though the card's FieldIndex now holds the new position. It leaves this
					// user's order list and does not enter the grave.
					RemoveCreatureAt(srcFieldIndex, false);
				}
			}
		}

		/// <summary>
		/// 指定したインデックスのクリーチャーを消す
		/// </summary>
		/// <param name="fieldIndex">削除するクリーチャーのインデックス</param>
		/// <param name="isAddGrave">trueの場合は墓地に追加する</param>
		/// <param name="withAdditionalOrderList">AdditionalOrderListも加味するかどうか（falseの場合はロジック的な追加による枠潰れを引き起こす可能性あり）</param>
		public void RemoveCreatureAt(uint fieldIndex, bool isAddGrave = true, bool withAdditionalOrderList = true)
		{
			// The map indexer throws KeyNotFoundException when no creature is at fieldIndex. The
			// card goes to the grave only when all three hold: withAdditionalOrderList is true,
			// the card was found in and removed from the list, and isAddGrave is true. A card
			// absent from the list never reaches the grave.
			if (withAdditionalOrderList && UserCardAdditionalOrderList.Remove(_fieldIndexToCreatureUserCard[fieldIndex]) && isAddGrave)
			{
				CreatureCardInfoListInGrave.Add(_fieldIndexToCreatureUserCard[fieldIndex].CardInfo);
			}

			// The entry is nulled before the key is removed; after Remove the key is gone either
			// way.
			_fieldIndexToCreatureUserCard[fieldIndex] = null;
			_fieldIndexToCreatureUserCard.Remove(fieldIndex);
		}

		/// <summary>
		/// 指定したインデックスの地形を削除する
		/// </summary>
		/// <param name="fieldIndex">削除する地形のインデックス</param>
		public void RemoveTerrainAt(uint fieldIndex)
		{
			// Terrains never go to the grave. The map indexer throws KeyNotFoundException when no
			// terrain is at fieldIndex.
			UserCardAdditionalOrderList.Remove(_fieldIndexToTerrainUserCard[fieldIndex]);
			_fieldIndexToTerrainUserCard[fieldIndex] = null;
			_fieldIndexToTerrainUserCard.Remove(fieldIndex);
		}

		/// <summary>
		/// 指定したユーザーカード情報がユーザー上にあるかどうか
		/// </summary>
		/// <param name="userCard">調べたいユーザーカード情報</param>
		/// <returns>指定したユーザーカード情報がユーザー上にあるかどうか</returns>
		public bool HasUserCard(UserCard userCard)
		{
			// Looks only at the order list, so a creature indexed without being added to that list
			// reports false.
			return UserCardAdditionalOrderList.Contains(userCard);
		}

		/// <summary>
		/// フィールドにいるクリーチャーのリストを取得する
		/// </summary>
		/// <returns>フィールドにいるクリーチャーのリスト</returns>
		public Dictionary<uint, UserCard> GetFieldIndexToCreatureCardId()
		{
			// Returns the live dictionary itself, so any change a caller makes alters this user's
			// field directly.
			return _fieldIndexToCreatureUserCard;
		}

		/// <summary>
		/// フィールドにいる地形のリストを取得する
		/// </summary>
		/// <returns>フィールドにいる地形のリスト</returns>
		public Dictionary<uint, UserCard> GetFieldIndexToTerrainCardId()
		{
			return _fieldIndexToTerrainUserCard;
		}

		/// <summary>
		/// 盤面上に出ているクリーチャーのリストを取得する
		/// </summary>
		/// <returns>盤面上に出ているクリーチャーのリスト</returns>
		public List<UserCard> GetCreatureUserCards()
		{
			// Returns a snapshot list. Dictionary value order is not specified, so use
			// UserCardAdditionalOrderList when entry order matters.
			return _fieldIndexToCreatureUserCard.Values.ToList();
		}

		/// <summary>
		/// 盤面上に出ている地形のリストを取得する
		/// </summary>
		/// <returns>盤面上に出ている地形のリスト</returns>
		public List<UserCard> GetTerrainUserCards()
		{
			return _fieldIndexToTerrainUserCard.Values.ToList();
		}

		/// <summary>
		/// 指定したインデックスに出ているクリーチャーを取得する
		/// </summary>
		/// <param name="fieldIndex">クリーチャーを調べるインデックス</param>
		/// <returns>nullの可能性あり</returns>
		public UserCard GetCreatureUserCardByFieldIndex(uint fieldIndex)
		{
			if (_fieldIndexToCreatureUserCard.ContainsKey(fieldIndex))
			{
				return _fieldIndexToCreatureUserCard[fieldIndex];
			}

			return null;
		}

		/// <summary>
		/// 指定したインデックスに出ている地形を取得する
		/// </summary>
		/// <param name="fieldIndex">地形を調べるインデックス</param>
		/// <returns>nullの可能性あり</returns>
		public UserCard GetTerrainUserCardByFieldIndex(uint fieldIndex)
		{
			if (_fieldIndexToTerrainUserCard.ContainsKey(fieldIndex))
			{
				return _fieldIndexToTerrainUserCard[fieldIndex];
			}

			return null;
		}

		/// <summary>
		/// 攻撃状態から復帰する
		/// </summary>
		public void RecoverFromAttackedStatus()
		{
			// The values are copied to a list first, so a callback that changes the creature map
			// does not break the loop.
			_fieldIndexToCreatureUserCard.Values.ToList().ForEach(userCard => userCard.RecoverFromAttackedStatus());
		}

		/// <summary>
		/// 指定したUserCardインスタンスがフィールド上のクリーチャーとして存在しているかどうか
		/// </summary>
		/// <param name="userCard">調べたいUserCard</param>
		/// <returns>存在していたらtrue</returns>
		public bool IsExistCreatureUserCard(UserCard userCard)
		{
			// Scans creature map values only, so a terrain, or a card held only in the order list,
			// returns false.
			var userCardList = GetCreatureUserCards();
			for (int i = 0; i < userCardList.Count; i++)
			{
				if (userCardList[i] == userCard)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 死亡する予定（死亡判定されたユーザーカード）の一覧を返す
		/// </summary>
		/// <returns></returns>
		public List<UserCard> ReadyToDieUserCardList()
		{
			// Works on the order list, so dead terrains are included along with creatures, in
			// order of entry.
			return UserCardAdditionalOrderList.Where(userCard => userCard.IsDead()).ToList();
		}

		/// <summary>
		/// 生きているユーザーカードの一覧を返す
		/// </summary>
		/// <returns></returns>
		public List<UserCard> AliveUserCardList()
		{
			return UserCardAdditionalOrderList.Where(userCard => !userCard.IsDead()).ToList();
		}

		/// <summary>
		/// 生きているクリーチャーの一覧を返す
		/// </summary>
		/// <returns></returns>
		public List<UserCard> AliveUnitCardList()
		{
			// The same filter as AliveUserCardList, restricted to creatures.
			return UserCardAdditionalOrderList.Where(userCard => !userCard.IsDead() && userCard.IsCreature()).ToList();
		}

		/// <summary>
		/// 生きているユーザーカードのFieldIndexの一覧を返す
		/// </summary>
		/// <returns></returns>
		public List<uint> AliveUserCardFieldIndexList()
		{
			// Terrains contribute their indexes too, so a live creature and a live terrain on the
			// same position give two equal entries.
			return AliveUserCardList().Select(userCard => userCard.FieldIndex).ToList();
		}

		/// <summary>
		/// 存在している地形の一覧を返す
		/// </summary>
		/// <returns></returns>
		public List<UserCard> TerrainUserCardList()
		{
			return _fieldIndexToTerrainUserCard.Values.ToList();
		}

		/// <summary>
		/// クリーチャーが配置できる場所の一覧を返す
		/// </summary>
		/// <returns></returns>
		public List<uint> SummonableFieldIndexList()
		{
			var list = new List<uint>();

			// Positions run from 0 to Config.FIELD_CARD_NUM - 1, and only creature occupancy
			// excludes one. If FIELD_CARD_NUM were 5 with creatures at 1 and 3, the result would
			// be [0, 2, 4].
			for (uint i = 0; i < Config.FIELD_CARD_NUM; i++)
			{
				if (_fieldIndexToCreatureUserCard.ContainsKey(i))
				{
					continue;
				}

				list.Add(i);
			}

			return list;
		}

		/// <summary>
		/// ターン開始時の処理
		/// </summary>
		public void OnTurnStart()
		{
			// The flag records only the turn just ended: cleared at turn start, set at turn end.
			IsTimeUpBeforeTurn = false;
		}

		/// <summary>
		/// ターン終了時の処理
		/// </summary>
		/// <param name="isTimeUp">時間切れなのかどうか</param>
		public void OnTurnEnd(bool isTimeUp)
		{
			IsTimeUpBeforeTurn = isTimeUp;
		}

		/// <summary>
		/// 呪文が使われた時の処理
		/// </summary>
		/// <param name="battleInfo">対戦情報</param>
		/// <param name="castingUser">呪文を使ったユーザー</param>
		/// <returns>処理の結果</returns>
		public Queue<ILogicCommand> OnCastingSpell(BattleInfo battleInfo, BattleUser castingUser)
		{
			var logicCommandQueue = new Queue<ILogicCommand>();
			// In every combined trigger, the user's ability commands are queued first, then each
			// card's commands in order-list order, so that list decides resolution order. ToList
			// runs all the callbacks before anything is queued. A callback that changes
			// UserCardAdditionalOrderList during this enumeration makes the List enumerator throw
			// InvalidOperationException.
			BattleUserAbilityCollection.OnCastingSpell(battleInfo, castingUser).ToList().ForEach(command => logicCommandQueue.Enqueue(command));
			UserCardAdditionalOrderList.SelectMany(userCard => userCard.OnCastingSpell(battleInfo, castingUser)).ToList().ForEach(command => logicCommandQueue.Enqueue(command));
			return logicCommandQueue;
		}

		/// <summary>
		/// 誰かが殺された時に、死んだのを見極めてユーザーカードの能力を発動する処理
		/// </summary>
		/// <param name="battleInfo">対戦情報</param>
		/// <param name="diedLifeModel">死んだモデル</param>
		/// <returns>発動により作成された、実行コマンドキュー</returns>
		public Queue<ILogicCommand> TriggerUserCardOnDie(BattleInfo battleInfo, ILifeModel diedLifeModel)
		{
			var logicCommandQueue = new Queue<ILogicCommand>();

			// Death triggers come from the user's abilities and from every card in the order list,
			// including the dying card if it is still listed.
			BattleUserAbilityCollection.OnDie(battleInfo, diedLifeModel).ToList().ForEach(command => logicCommandQueue.Enqueue(command));
			UserCardAdditionalOrderList.SelectMany(userCard => userCard.OnDie(battleInfo, diedLifeModel)).ToList().ForEach(command => logicCommandQueue.Enqueue(command));

			return logicCommandQueue;
		}

		/// <summary>
		/// 誰かが回復した時に、被回復側（このメソッドを呼んだオブジェクト）の能力を発動する処理
		/// </summary>
		/// <param name="battleInfo">対戦情報</param>
		/// <param name="healTargetLifeModel">回復対象ライフモデル</param>
		/// <returns>発動により作成された、実行コマンドキュー</returns>
		public Queue<ILogicCommand> TriggerUserCardOnHeal(BattleInfo battleInfo, ILifeModel healTargetLifeModel)
		{
			var logicCommandQueue = new Queue<ILogicCommand>();

			// Only cards react to healing; the ability collection is not consulted here.
			UserCardAdditionalOrderList.SelectMany(userCard => userCard.OnHeal(battleInfo, healTargetLifeModel)).ToList().ForEach(command => logicCommandQueue.Enqueue(command));

			return logicCommandQueue;
		}

		/// <summary>
		/// 誰かがダメージを受けた時に、被ダメージ側（このメソッドを呼んだオブジェクト）の能力を発動する処理
		/// </summary>
		/// <param name="battleInfo">対戦情報</param>
		/// <param name="damageSourceLifeModel">ダメージを与えた人のモデル</param>
		/// <param name="damageTargetLifeModel">ダメージを受けた人のモデル</param>
		/// <returns>発動により作成された、実行コマンドキュー</returns>
		public Queue<ILogicCommand> TriggerUserCardOnDamage(BattleInfo battleInfo, ILifeModel damageSourceLifeModel, ILifeModel damageTargetLifeModel)
		{
			var logicCommandQueue = new Queue<ILogicCommand>();

			// Both source and target are passed on, so each ability decides whether it cares about
			// dealing or taking damage.
			BattleUserAbilityCollection.OnDamage(battleInfo, damageSourceLifeModel, damageTargetLifeModel).ToList().ForEach(command => logicCommandQueue.Enqueue(command));
			UserCardAdditionalOrderList.SelectMany(userCard => userCard.OnDamage(battleInfo, damageSourceLifeModel, damageTargetLifeModel)).ToList().ForEach(command => logicCommandQueue.Enqueue(command));

			return logicCommandQueue;
		}

		/// <summary>
		/// 戦闘終了後の時の処理
		/// </summary>
		/// <param name="battleInfo">対戦情報</param>
		/// <param name="attackerLifeModel">攻撃したユニット</param>
		/// <param name="defenderLifeModel">対決したユニット</param>
		/// <returns>発動により作成された、実行コマンドキュー</returns>
		public Queue<ILogicCommand> TriggerUserCardOnPostAttack(BattleInfo battleInfo, ILifeModel attackerLifeModel, ILifeModel defenderLifeModel)
		{
			var logicCommandQueue = new Queue<ILogicCommand>();

			// Post-attack effects come from cards only, whereas TriggerUserCardOnPreAttack also
			// asks the ability collection.
			UserCardAdditionalOrderList.SelectMany(userCard => userCard.OnPostAttack(battleInfo, attackerLifeModel, defenderLifeModel)).ToList().ForEach(command => logicCommandQueue.Enqueue(command));

			return logicCommandQueue;
		}

		/// <summary>
		/// 戦闘を開始した時の処理
		/// </summary>
		/// <param name="battleInfo">対戦情報</param>
		/// <param name="attacker">攻撃するユニット</param>
		/// <param name="defender">対決するユニット</param>
		/// <returns>発動により作成された、実行コマンドキュー</returns>
		public Queue<ILogicCommand> TriggerUserCardOnPreAttack(BattleInfo battleInfo, ILifeModel attacker, ILifeModel defender)
		{
			var logicCommandQueue = new Queue<ILogicCommand>();

			BattleUserAbilityCollection.OnPreAttack(battleInfo, attacker, defender).ToList().ForEach(command => logicCommandQueue.Enqueue(command));
			UserCardAdditionalOrderList.SelectMany(userCard => userCard.OnPreAttack(battleInfo, attacker, defender)).ToList().ForEach(command => logicCommandQueue.Enqueue(command));

			return logicCommandQueue;
		}

		/// <summary>
		/// 場に展開した時の処理
		/// </summary>
		/// <param name="battleInfo">対戦情報</param>
		/// <param name="placedUserCard">場に展開したカード</param>
		/// <param name="isSummon">召喚されたかどうか（falseであれば配置済みかつ召喚していない扱い）</param>
		/// <param name="choiceBattleTargetInfo">効果の対象;自発能力の場合はどこを対象にしたか、トリガーの場合はイベント発生元</param>
		/// <returns>発動により作成された、実行コマンドキュー</returns>
		public Queue<ILogicCommand> TriggerUserCardOnEnterBattleField(BattleInfo battleInfo, UserCard placedUserCard, bool isSummon, BattleTargetInfo choiceBattleTargetInfo)
		{
			var logicCommandQueue = new Queue<ILogicCommand>();

			// isSummon separates a real summon from a card counted as already placed. Both the
			// abilities and every listed card see the same placed card and choice target.
			BattleUserAbilityCollection.CreatureOnEnterBattleField(battleInfo, placedUserCard, isSummon, choiceBattleTargetInfo).ToList().ForEach(command => logicCommandQueue.Enqueue(command));
			UserCardAdditionalOrderList.SelectMany(userCard => userCard.CreatureOnEnterBattleField(battleInfo, placedUserCard, isSummon, choiceBattleTargetInfo)).ToList().ForEach(command => logicCommandQueue.Enqueue(command));

			return logicCommandQueue;
		}

		/// <summary>
		/// 地形が場に配置された時の処理
		/// </summary>
		/// <param name="battleInfo">対戦情報</param>
		/// <param name="placedTerrain">配置した地形</param>
		/// <returns>発動により作成された、実行コマンドキュー</returns>
		public Queue<ILogicCommand> TriggerTerrainOnEnterBattleField(BattleInfo battleInfo, UserCard placedTerrain)
		{
			var logicCommandQueue = new Queue<ILogicCommand>();

			// Terrain entry and destruction triggers come from cards only.
			UserCardAdditionalOrderList.SelectMany(userCard => userCard.TerrainOnEnterBattleField(battleInfo, placedTerrain)).ToList().ForEach(command => logicCommandQueue.Enqueue(command));

			return logicCommandQueue;
		}

		/// <summary>
		/// 地形が場から消えた時の処理
		/// </summary>
		/// <param name="battleInfo">対戦情報</param>
		/// <param name="destroyLifeModel">消滅したモデル</param>
		public Queue<ILogicCommand> TriggerTerrainOnDestroy(BattleInfo battleInfo, ILifeModel destroyLifeModel)
		{
			var logicCommandQueue = new Queue<ILogicCommand>();

			UserCardAdditionalOrderList.SelectMany(userCard => userCard.OnDestroyTerrain(battleInfo, destroyLifeModel)).ToList().ForEach(command => logicCommandQueue.Enqueue(command));

			return logicCommandQueue;
		}

		/// <summary>
		/// バトルが開始した時の処理
		/// </summary>
		/// <param name="battleInfo">対戦情報</param>
		/// <returns>発動により作成された、実行コマンドキュー</returns>
		public Queue<ILogicCommand> TriggerBattleUserOnBattleStart(BattleInfo battleInfo)
		{
			// Returns the collection's own queue directly rather than a new one built here.
			return BattleUserAbilityCollection.OnBattleStart(battleInfo);
		}

		/// <summary>
		/// オーラチェック時の処理
		/// </summary>
		/// <param name="battleInfo">対戦情報</param>
		/// <param name="groupId">オーラ効果の群ID</param>
		/// <returns>発動により作成された、実行コマンドキュー</returns>
		public Queue<ILogicCommand> TriggerBattleUserOnAuraCheck(BattleInfo battleInfo, uint groupId = 0)
		{
			// A groupId of 0 is the default passed on to the collection.
			return BattleUserAbilityCollection.OnAuraCheck(battleInfo, groupId);
		}

		/// <summary>
		/// ターン開始に行う処理
		/// </summary>
		/// <param name="battleInfo">対戦情報</param>
		/// <returns>発動により作成された、実行コマンドキュー</returns>
		public Queue<ILogicCommand> TriggerBattleUserOnTurnStart(BattleInfo battleInfo)
		{
			// Only the user's abilities run here; card turn-start effects come from
			// TriggerUserCardOnTurnStart, which is a separate call.
			return BattleUserAbilityCollection.OnTurnStart(battleInfo);
		}

		/// <summary>
		/// ターン終了に行う処理
		/// </summary>
		/// <param name="battleInfo">対戦情報</param>
		/// <returns>発動により作成された、実行コマンドキュー</returns>
		public Queue<ILogicCommand> TriggerBattleUserOnTurnEnd(BattleInfo battleInfo)
		{
			return BattleUserAbilityCollection.OnTurnEnd(battleInfo);
		}

		/// <summary>
		/// ユーザーカード側でのターン開始時の処理
		/// </summary>
		/// <param name="battleInfo">対戦情報</param>
		/// <returns>発動により作成された、実行コマンドキュー</returns>
		public Queue<ILogicCommand> TriggerUserCardOnTurnStart(BattleInfo battleInfo)
		{
			var logicCommandQueue = new Queue<ILogicCommand>();

			// The card-side counterpart of TriggerBattleUserOnTurnStart; the two queues are built
			// independently.
			UserCardAdditionalOrderList.SelectMany(userCard => userCard.OnTurnStart(battleInfo)).ToList().ForEach(command => logicCommandQueue.Enqueue(command));

			return logicCommandQueue;
		}

		/// <summary>
		/// ユーザーカード側でのターン終了時の処理
		/// </summary>
		/// <param name="battleInfo">対戦情報</param>
		/// <returns>発動により作成された、実行コマンドキュー</returns>
		public Queue<ILogicCommand> TriggerUserCardOnTurnEnd(BattleInfo battleInfo)
		{
			var logicCommandQueue = new Queue<ILogicCommand>();

			UserCardAdditionalOrderList.SelectMany(userCard => userCard.OnTurnEnd(battleInfo)).ToList().ForEach(command => logicCommandQueue.Enqueue(command));

			return logicCommandQueue;
		}

		/// <summary>
		/// カードが引かれた時に行う処理
		/// </summary>
		/// <param name="battleInfo">対戦情報</param>
		/// <param name="drawCardUserId">カードを引いた人</param>
		/// <returns>発動により作成された、実行コマンドキュー</returns>
		public Queue<ILogicCommand> TriggerUserCardOnDrawCard(BattleInfo battleInfo, uint drawCardUserId)
		{
			var logicCommandQueue = new Queue<ILogicCommand>();

			// drawCardUserId lets each card tell this user's draws from the other player's.
			UserCardAdditionalOrderList.SelectMany(userCard => userCard.OnDrawCard(battleInfo, drawCardUserId)).ToList().ForEach(command => logicCommandQueue.Enqueue(command));

			return logicCommandQueue;
		}

		/// <summary>
		/// カードを交換した時に行う処理
		/// </summary>
		/// <param name="battleInfo">対戦情報</param>
		/// <returns>発動により作成された、実行コマンドキュー</returns>
		public Queue<ILogicCommand> TriggerUserCardOnSwap(BattleInfo battleInfo)
		{
			var logicCommandQueue = new Queue<ILogicCommand>();

			UserCardAdditionalOrderList.SelectMany(userCard => userCard.OnSwap(battleInfo)).ToList().ForEach(command => logicCommandQueue.Enqueue(command));

			return logicCommandQueue;
		}

		/// <summary>
		/// 移動した時に行う処理
		/// </summary>
		/// <param name="battleInfo">対戦情報</param>
		/// <returns>発動により作成された、実行コマンドキュー</returns>
		public Queue<ILogicCommand> TriggerUserCardOnMove(BattleInfo battleInfo)
		{
			var logicCommandQueue = new Queue<ILogicCommand>();

			UserCardAdditionalOrderList.SelectMany(userCard => userCard.OnMove(battleInfo)).ToList().ForEach(command => logicCommandQueue.Enqueue(command));

			return logicCommandQueue;
		}

		/// <summary>
		/// ユーザーのマナが変化した時の処理
		/// </summary>
		/// <param name="battleInfo">対戦情報</param>
		/// <param name="targetUser">マナが変化した対象</param>
		/// <param name="beforeMana">変化前</param>
		/// <param name="afterMana">変化後</param>
		/// <returns>発動により作成された、実行コマンドキュー</returns>
		public Queue<ILogicCommand> TriggerUserCardOnChangeMana(BattleInfo battleInfo, BattleUser targetUser, int beforeMana, int afterMana)
		{
			var logicCommandQueue = new Queue<ILogicCommand>();

			// The user whose mana changed is passed in, so this user's abilities and cards can
			// react to either player's mana.
			BattleUserAbilityCollection.OnChangeMana(battleInfo, targetUser, beforeMana, afterMana).ToList().ForEach(command => logicCommandQueue.Enqueue(command));
			UserCardAdditionalOrderList.SelectMany(userCard => userCard.OnChangeMana(battleInfo, targetUser, beforeMana, afterMana)).ToList().ForEach(command => logicCommandQueue.Enqueue(command));

			return logicCommandQueue;
		}

		/// <summary>
		/// カードが手札に戻った時に行う処理
		/// </summary>
		/// <param name="battleInfo">対戦情報</param>
		/// <param name="targetUserCard">手札に戻ったユニット</param>
		/// <returns>発動により作成された、実行コマンドキュー</returns>
		public Queue<ILogicCommand> TriggerUserCardOnReturnCardToHand(BattleInfo battleInfo, UserCard targetUserCard)
		{
			var logicCommandQueue = new Queue<ILogicCommand>();

			UserCardAdditionalOrderList.SelectMany(userCard => userCard.OnReturnCardToHand(battleInfo, targetUserCard)).ToList().ForEach(command => logicCommandQueue.Enqueue(command));

			return logicCommandQueue;
		}

		/// <summary>
		/// カードが場で使われた回数を足す
		/// </summary>
		/// <param name="cardType">カードのタイプ</param>
		public void IncrementUsedCardCount(CardType cardType)
		{
			// A missing type is seeded with 0 and then incremented, so the first use of a type
			// records 1.
			if (!_cardTypeToUsedCardCountDictionary.ContainsKey(cardType))
			{
				_cardTypeToUsedCardCountDictionary[cardType] = 0;
			}

			_cardTypeToUsedCardCountDictionary[cardType]++;
		}

		/// <summary>
		/// カードがが場で使われた回数を返す
		/// </summary>
		/// <param name="cardType">カードのタイプ</param>
		/// <returns>設定されたカードタイプの使用回数（使われていない場合は 0 ）</returns>
		public int GetUsedCardCount(CardType cardType)
		{
			// An unseen card type reads as 0 rather than throwing.
			if (_cardTypeToUsedCardCountDictionary.ContainsKey(cardType))
			{
				return _cardTypeToUsedCardCountDictionary[cardType];
			}

			return 0;
		}

		/// <summary>
		/// 覚醒状態にする
		/// </summary>
		/// <param name="awakeTurnCount">覚醒状態のままにするターン数</param>
		public void Awake(uint awakeTurnCount)
		{
			// Only the flag and remaining count are set; ShouldUnawake reports when the count has
			// reached 0.
			IsAwake = true;
			RestAwakeTurnCount = awakeTurnCount;
		}

		/// <summary>
		/// 覚醒状態から戻る
		/// </summary>
		public void Unawake()
		{
			// Clearing the awake state also removes awake abilities and restores the first
			// guardian. RestAwakeTurnCount is left as it is.
			IsAwake = false;
			BattleUserAbilityCollection.RemoveAwakeAbility();

			ResetGuardian();
		}

		/// <summary>
		/// 次回以降の覚醒ターン数を設定する
		/// </summary>
		/// <param name="nextAwakeCount">次回以降の覚醒ターン数</param>
		public void SetAwakeCount(uint nextAwakeCount)
		{
			// Changes only the count; IsAwake keeps its value.
			RestAwakeTurnCount = nextAwakeCount;
		}

		/// <summary>
		/// 覚醒状態から戻るべきかどうか
		/// </summary>
		/// <returns>戻るべきならtrue</returns>
		public bool ShouldUnawake()
		{
			// Both must hold: Awake(0) makes this true at once, while a count of 0 without IsAwake
			// returns false.
			if (IsAwake && RestAwakeTurnCount == 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// ターン終了時に消える状態異常を確認して、必要なら消去する
		/// </summary>
		/// <param name="battleInfo">対戦情報</param>
		public void CheckAndExpirePassiveAbility(BattleInfo battleInfo)
		{
			// Expiry of timed passive abilities is left entirely to the ability collection.
			BattleUserAbilityCollection.CheckAndExpirePassiveAbility(battleInfo);
		}
	}
}
