/*
 * Keeps the abilities one battle user holds and turns battle events into commands. Each On…
 * callback builds a list of TimingType values: a shared timing plus a Self or Enemy variant,
 * chosen by comparing the acting user or card with _controllerUserId. _ExecuteAbility then asks
 * every trigger ability to run each of those timings and queues the non-null commands for the
 * caller. Trigger and passive abilities share one list, so insertion order decides both command
 * order and which cost-fixing ability wins. The collection also adds and removes abilities, builds
 * activation status objects, expires passives whose source is gone, and deep-clones itself through
 * a shared cache.
 */
using static Mana.Model.Config;
namespace Mana.Model.Battle {
    using System.Collections.Generic;
    using Mana.Library;
    using System.Linq;
    using Mana.Model.Battle.Command;
    using Mana.Model.Battle.Skill;
    using Mana.Model.Battle.Skill.TimingInfo;
    using Mana.Model.Card;
    using Mana.Model.Card.Ability;
    using Mana.Model.MasterData;
    using Library;

    //Playerや自身より場にいるモンスターから受けるAbility等の管理を行う
	public class BattleUserAbilityCollection : IDeepCloneable<BattleUserAbilityCollection> {
        /// <summary>
        /// Holds both trigger and passive abilities, kept in insertion order; the typed views below
        /// filter this one list.
        /// </summary>
        List<AbilityBase> _abilityList;
		/// <summary>
		/// Next index handed out by GetAndIncrementTriggerAbilityIndex; it starts at 0 and is never
		/// reset, not even by RemoveAwakeAbility.
		/// </summary>
		uint _triggerAbilityIndex = 0;

        /// <summary>
        /// Passed to each BattleSkill built in AddTriggerAbilityBySkillId.
        /// </summary>
        Dictionary<string, SkillKeywordModel> _keyToSkillKeywordModelMap;

        /// <summary>
        /// Owner id; every Self versus Enemy timing choice in the callbacks is made against it.
        /// </summary>
        uint _controllerUserId;

        //--------
        // コンストラクタ
        //--------
		public BattleUserAbilityCollection( uint ownerBattleUserId, Dictionary<string, SkillKeywordModel> keyToSkillKeywordModelMap ) {
            _abilityList = new List<AbilityBase>();
			_controllerUserId = ownerBattleUserId;
            // The map reference is stored as given, so later changes to the caller's dictionary
            // show up here.
            _keyToSkillKeywordModelMap = keyToSkillKeywordModelMap;
        }

		#region クローン

		/// <summary>
		/// クラスの浅いクローンを作り出す。
		/// </summary>
		/// <returns>浅いクローン。</returns>
		public BattleUserAbilityCollection ShallowClone() {
			// MemberwiseClone copies field references, so the shallow clone shares the same
			// ability list and keyword map with this object.
			return ( BattleUserAbilityCollection )MemberwiseClone();
		}

		/// <summary>
		/// クラスのディープクローンを作り出す。
		/// </summary>
		/// <returns>ディープクローン。</returns>
		public BattleUserAbilityCollection DeepClone( CloneCache cloneCache ) {
			// Whatever cloneCache hands back, its ability list is then replaced by a new list of
			// abilities deep-cloned through the same cache, so the two collections never share
			// that list.
			BattleUserAbilityCollection cloneBattleUserAbilityCollection = cloneCache.GetCloneOrCache( this );

			cloneBattleUserAbilityCollection._abilityList = _abilityList.Select( a => a.DeepClone( cloneCache ) ).ToList();

			return cloneBattleUserAbilityCollection;
		}

		#endregion

		#region 各シチュエーションでのAbility発動用コールバック
		/// <summary>
		/// バトル開始時処理
		/// </summary>
		/// <param name="battleInfo"></param>
		/// <returns></returns>
		public Queue<ILogicCommand> OnBattleStart( BattleInfo battleInfo ) {
			// Only the BattleStart timing is checked; there is no Self or Enemy split here.
			List<TimingType> conditionList = new List<TimingType>();
			conditionList.Add( TimingType.BattleStart );

			return _ExecuteAbility( battleInfo, conditionList );
		}

		/// <summary>
		/// ターン開始時のAbility処理（「ターンスタート時」）
		/// </summary>
		/// <param name="battleInfo"></param>
		/// <returns></returns>
		public Queue<ILogicCommand> OnTurnStart( BattleInfo battleInfo ) {
			List<TimingType> timingTypeList = new List<TimingType>();
			timingTypeList.Add( TimingType.TurnStart );

			// On the owner's own turn the timings are TurnStart and SelfTurnStart; on the other
			// side's turn they are TurnStart and EnemyTurnStart.
			if( battleInfo.AttackingSide.UserId == _controllerUserId ) {
				timingTypeList.Add( TimingType.SelfTurnStart );
			}
			else {
				timingTypeList.Add( TimingType.EnemyTurnStart );
			}

			return _ExecuteAbility( battleInfo, timingTypeList );
		}

		/// <summary>
		/// ターン終了時のAbility処理（「ターンエンド時」）
		/// </summary>
		/// <param name="battleInfo"></param>
		/// <returns></returns>
		public Queue<ILogicCommand> OnTurnEnd( BattleInfo battleInfo ) {
			List<TimingType> timingTypeList = new List<TimingType>();
			timingTypeList.Add( TimingType.TurnEnd );

			// Same split as OnTurnStart, keyed on the side that is attacking when the turn ends.
			if( battleInfo.AttackingSide.UserId == _controllerUserId ) {
				timingTypeList.Add( TimingType.SelfTurnEnd );
			}
			else {
				timingTypeList.Add( TimingType.EnemyTurnEnd );
			}

			return _ExecuteAbility( battleInfo, timingTypeList );
		}

		/// <summary>
		/// オーラチェック時にHALO系Abilityを発動させる
		/// </summary>
		/// <param name="battleInfo"></param>
		/// <returns></returns>
		public Queue<ILogicCommand> OnAuraCheck( BattleInfo battleInfo, uint groupId ) {
			// This is the only callback that passes a nonzero groupId; every other callback leaves
			// it at the default 0.
			return _ExecuteAbility( battleInfo, TimingType.AuraCheck, groupId );
		}

		/// <summary>
		/// 発動時処理
		/// </summary>
		/// <param name="battleInfo"></param>
		/// <param name="attacker"></param>
		/// <param name="defender"></param>
		/// <returns></returns>
		public Queue<ILogicCommand> OnPreAttack( BattleInfo battleInfo, ILifeModel attacker, ILifeModel defender ) {
			// Only the attacker's controller picks the Self or Enemy variant; defender plays no
			// part in choosing timings.
			List<TimingType> conditionList = new List<TimingType>();

			// 共通条件
			conditionList.Add( TimingType.AnyoneCreatutePreAttack );

			// attackerが自クリーチャーかチェック
			if( attacker.ControllerUserId == _controllerUserId ) {
				// 自クリーチャーの発動条件
				conditionList.Add( TimingType.SelfCreatutePreAttack );
			}
			else {
				// 相手クリーチャーの発動条件
				conditionList.Add( TimingType.EnemyCreatutePreAttack );
			}

			// Passes no timing info, so abilities receive null for it.
			return _ExecuteAbility( battleInfo, conditionList );
		}

		/// <summary>
		/// 呪文詠唱時
		/// </summary>
		/// <param name="battleInfo"></param>
		/// <param name="castingUser"></param>
		/// <returns></returns>
		public Queue<ILogicCommand> OnCastingSpell( BattleInfo battleInfo, BattleUser castingUser ) {
			// The shared CastingSpell timing is always included, plus one variant chosen by
			// whether castingUser is the owner.
			List<TimingType> conditionList = new List<TimingType>();

			//--------
			// 共通条件
			//--------
			conditionList.Add( TimingType.CastingSpell );

			// castingUserが自分かチェック
			if( castingUser.UserId == _controllerUserId ) {
				// 自分の発動条件
				conditionList.Add( TimingType.SelfCastingSpell );
			}
			else {
				// 相手の発動条件
				conditionList.Add( TimingType.EnemyCastingSpell );
			}

			return _ExecuteAbility( battleInfo, conditionList );
		}

		/// <summary>
		/// クリーチャー死亡時処理
		/// </summary>
		/// <param name="battleInfo"></param>
		/// <param name="diedLifeModel"></param>
		/// <returns></returns>
		public Queue<ILogicCommand> OnDie( BattleInfo battleInfo, ILifeModel diedLifeModel ) {
			// If the dead model is not a UserCard, conditionList stays empty and terrainUserCard
			// stays null, so _ExecuteAbility returns an empty queue.
			List<TimingType> conditionList = new List<TimingType>();

			//--------
			// 他クリーチャー死亡時処理
			//--------
			if( diedLifeModel is UserCard ) {
				// 他クリーチャー死亡時共通
				conditionList.Add( TimingType.OtherCreatureDied );

                // Both tribe timings, OtherCreatureDied and OtherSpecifiedTribeCreatureDied, are
                // added for either side. The owner's cards add four more timings and an enemy's
                // cards add two, so one death checks six or four timings.
                UserCard diedUserCard = ( UserCard )diedLifeModel;

                // 指定の種族持ち他クリーチャー死亡時
                conditionList.Add(TimingType.OtherSpecifiedTribeCreatureDied);

                // controller毎のタイミング
                if ( diedUserCard.ControllerUserId == _controllerUserId ) {
					// 他自クリーチャー死亡時
					conditionList.Add( TimingType.OtherSelfCreatureDied );

                    // 自クリーチャー死亡時(ステータスIDが指定されていない死亡時)
                    conditionList.Add(TimingType.OtherSelfCreatureDiedWithoutArgsCardStatusId);

                    // 指定の種族持ち他自クリーチャー死亡時
                    conditionList.Add(TimingType.OtherSelfSpecifiedTribeCreatureDied);

                    // 場所が特定の属性の時の他自クリーチャー死亡時
                    conditionList.Add(TimingType.OtherSelfCreatureDiedTerrainIsSpecifiedElement);
                }
				else {
					// 他敵クリーチャー死亡時
					conditionList.Add( TimingType.OtherEnemyCreatureDied );

                    // 指定の種族持ち他敵クリーチャー死亡時
                    conditionList.Add(TimingType.OtherEnemySpecifiedTribeCreatureDied);
                }
			}
            
			//--------
			// 横槍で参照できるように死亡したクリーチャーの地形もセットして渡す
			//--------
			UserCard terrainUserCard = null;
			// The terrain is looked up from the dead card's controller at the card's FieldIndex,
			// so this runs only for cards.
			if( diedLifeModel is UserCard ) {
				terrainUserCard = battleInfo.GetUserByUserId( diedLifeModel.ControllerUserId ).
						GetTerrainUserCardByFieldIndex( 
							( ( UserCard )diedLifeModel ).FieldIndex );
			}

			//--------
			// 発動処理
			//--------
			return _ExecuteAbility( 
					battleInfo,
					conditionList, 
					new OnDieTimingInfo( diedLifeModel, terrainUserCard ) );
		}

		/// <summary>
		/// ダメージ処理
		/// </summary>
		/// <param name="battleInfo"></param>
		/// <param name="damageSourceLifeModel"></param>
		/// <returns></returns>
		public Queue<ILogicCommand> OnDamage( BattleInfo battleInfo, ILifeModel damageSourceLifeModel, ILifeModel damageTargetLifeModel ) {
			// Source and target are checked separately. Example: for owner A, when A's creature
			// damages player B the timings are AnyCreatureDealDamage, AnyPlayerDamaged and
			// EnemyPlayerDamaged.
			List<TimingType> conditionList = new List<TimingType>();

			//--------
			// クリーチャーがダメージを与えた時
			//--------
			if( damageSourceLifeModel is UserCard ) {
				// クリーチャーがダメージを与えた時
				conditionList.Add( TimingType.AnyCreatureDealDamage );
			}

			//--------
			// クリーチャーダメージ時
			//--------
			if( damageTargetLifeModel is UserCard ) {
				// クリーチャーダメージ時共通
				conditionList.Add( TimingType.OtherCreatureDamaged );

				// A target that is a UserCard takes this branch, so the player branch below is
				// skipped for it.
				UserCard damageTargetLifeUser = ( UserCard )damageTargetLifeModel;
				
				// controller毎のタイミング
				if( damageTargetLifeUser.ControllerUserId == _controllerUserId ) {
					// 自クリーチャーダメージ時
					conditionList.Add( TimingType.OtherSelfCreatureDamaged );
				}
				else {
					// 敵クリーチャーダメージ時
					conditionList.Add( TimingType.OtherEnemyCreatureDamaged );
				}
			}

			//--------
			// プレイヤーダメージ時
			//--------
			else if( damageTargetLifeModel is BattleUser ) {
				// プレイヤーダメージ時共通
				conditionList.Add( TimingType.AnyPlayerDamaged );

				// Reached only when the target is a BattleUser and not a UserCard.
				BattleUser damageTargetUser = ( BattleUser )damageTargetLifeModel;
				
				// controller毎のタイミング
				if( damageTargetUser.UserId == _controllerUserId ) {
					// 自プレイヤーダメージ時
					conditionList.Add( TimingType.SelfPlayerDamaged );
				}
				else {
					// 敵プレイヤーダメージ時
					conditionList.Add( TimingType.EnemyPlayerDamaged );
				}
			}
			
			// When the source is not a card and the target is neither a card nor a player, the
			// list is empty and the queue comes back empty.
			return _ExecuteAbility( battleInfo, conditionList );
		}

		/// <summary>
		/// マナ増加時の処理
		/// </summary>
		/// <param name="beforeMana"></param>
		/// <param name="afterMana"></param>
		public Queue<ILogicCommand> OnChangeMana( BattleInfo battleInfo, BattleUser targetUser, int beforeMana, int afterMana ) {
			// Only increases fire anything. With before 3 and after 5 for the owner, the timings
			// are OnIncreaseMana and OnIncreaseSelfMana; if the value stays equal or drops, an
			// empty queue is returned.
			List<TimingType> conditionList = new List<TimingType>();
			
			//--------
			// マナ増加変動な場合のみ各条件追加
			//--------
			if( afterMana > beforeMana ) {
				// 条件追加
				conditionList.Add( TimingType.OnIncreaseMana );

				// ユーザー識別条件追加
				if( targetUser.UserId == _controllerUserId ) {
					conditionList.Add( TimingType.OnIncreaseSelfMana );
				}
				else {
					conditionList.Add( TimingType.OnIncreaseEnemyMana );
				}
			}
			
			return _ExecuteAbility( battleInfo, conditionList );
		}
		
		/// <summary>
		/// クリーチャー配置時の発動条件処理
		/// </summary>
		public Queue<ILogicCommand> CreatureOnEnterBattleField( BattleInfo battleInfo, UserCard placedUserCard, bool isSummon, BattleTargetInfo choiceBattleTargetInfo ) {
			// CreatureEnterBattleField and SpecifiedTribeCreatureEnterBattleField are checked for
			// every placement, whoever controls the card.
			List<TimingType> conditionList = new List<TimingType>();
			conditionList.Add( TimingType.CreatureEnterBattleField );

            conditionList.Add(TimingType.SpecifiedTribeCreatureEnterBattleField);

			if( placedUserCard.ControllerUserId == _controllerUserId ) {

                // 支配者ごとの発動条件
                conditionList.Add( TimingType.OtherSelfCreatureEnterBattleField );
                conditionList.Add(TimingType.OtherSelfSpecifiedTribeCreatureEnterBattleField);

                // The terrain-element timing is added only for the owner's cards and only when the
                // placement is a summon; enemy summons never add it.
                if ( isSummon ) {
					conditionList.Add( TimingType.OtherSelfCreatureSummonedTerrainIsSpecifiedElement );
				}
			}
			else {
				// 支配者ごとの発動条件
				conditionList.Add( TimingType.OtherEnemyCreatureEnterBattleField );
                conditionList.Add(TimingType.OtherEnemySpecifiedTribeCreatureEnterBattleField);
            }

			//--------
			// 横槍で参照できるように配置したクリーチャーの地形もセットして渡す
			//--------
			UserCard terrainUserCard =  battleInfo.GetUserByUserId( placedUserCard.ControllerUserId ).
					GetTerrainUserCardByFieldIndex( placedUserCard.FieldIndex ); 
				
			//--------
			// 発動時キャラクタ配置時条件発動処理
			//--------
			return _ExecuteAbility( 
					battleInfo,
					conditionList, 
					new CreatureOnEnterBattleFieldTimingInfo( 
							placedUserCard, 
							terrainUserCard, 
							choiceBattleTargetInfo ) );
		}
		#endregion

		#region Abilityの登録

		/// <summary>
		/// スキルIDで指定されたAbilityを追加する
		/// </summary>
		/// <param name="skillId"></param>
		public void AddTriggerAbilityBySkillId( uint skillId, bool isAwake = false ) {
			// The skill is built before the check, but an OnCreated timing throws before any index
			// is taken or any ability is added.
			var battleSkill = new BattleSkill( skillId, _keyToSkillKeywordModelMap );
			if( battleSkill.timingType == TimingType.OnCreated ) {
				throw new GameException( "BattleUserAbilityに許可されていないTimingType.OnCreatedが指定されました。" );
			}

			var triggerAbilityInfo = new Card.Ability.BattleUserTriggerAbilityInfo( _controllerUserId, battleSkill, isAwake );
			// The index is taken only after the timing check passes, so a rejected skill leaves
			// the counter unchanged.
			uint triggerAbilityIndex = GetAndIncrementTriggerAbilityIndex();
			var triggerAbility = new BattleUserTriggerAbility( triggerAbilityInfo, triggerAbilityIndex, true );
			AddTriggerAbility( triggerAbility );
		}

		/// <summary>
		/// AbilityをuserAbilityCollectionに追加する
		/// </summary>
		/// <param name="ability"></param>
		public void AddTriggerAbility( BattleUserTriggerAbility ability ) {
			// CanAddAbility returns true for any non-null trigger ability, so only null is dropped
			// here; OnAdded runs only after the ability is in the list.
			if ( CanAddAbility( ability ) ) {
				_abilityList.Add( ability );

				ability.OnAdded();
			}
		}

		public void AddPassiveAbility( BattleUserPassiveAbility ability ) {
			// A passive that matches an existing one through IsSameAbility is dropped without
			// notice, and OnAdded is not called for it.
			if ( CanAddAbility( ability ) ) {
				_abilityList.Add( ability );

				ability.OnAdded();
			}
		}

		/// <summary>
		/// 重複が禁止されたAbilityの場合は追加しないように
		/// </summary>
		/// <param name="ability"></param>
		/// <returns></returns>
		public bool CanAddAbility( AbilityBase ability ) {
			// Null is rejected before the type checks.
			if( ability == null ) {
				return false;
			}

			if( ability is BattleUserTriggerAbility ) {
				// TriggerAbilityはチェック不要
				return true;
			}

			if( ability is BattleUserPassiveAbility ) {
				// _PassiveAbilityList builds a new list on every access, so this check scans a
				// snapshot of the current passives.
				if( !( _PassiveAbilityList.Exists( _passiveAbility => _passiveAbility.IsSameAbility( ( BattleUserPassiveAbility )ability ) ) ) ) {
					return true;
				}
			}
			else {
				// 想定していないAbility種別を弾く
				MANA_ASSERT.Fail( ErrorCode.NOT_IMPLEMENTED, "Unknown Ability:" + ability.GetType().Name );
			}

			// Reached for a duplicate passive, or for an unknown ability type once the assert call
			// returns.
			return false;
		}
		#endregion

		#region プロパティ・プライベートプロパティ

		/// <summary>
		/// Returns the live list itself, so callers' changes affect this collection.
		/// </summary>
		public List<AbilityBase> AbilityList {
			get { return _abilityList; }
		}

        public List<AbilityBase> AcquiredAbilityList {
            // FindAll builds a new list that leaves out built-in abilities; changing it does not
            // touch this collection.
            get { return _abilityList.FindAll(a => !a.IsBuiltin); }
        }

		/// <summary>
		/// _abilityListから、発動条件を持っているAbilityだけを探す
		/// </summary>
		List<BattleUserTriggerAbility> _TriggerAbilityList {
			get { 
				// Rebuilt with ToList on each access, so callers iterate over a snapshot;
				// abilities added or removed while it is being iterated are not seen by that pass.
				return _abilityList
						.Where( ability => ability is BattleUserTriggerAbility )
						.Select( a => ( BattleUserTriggerAbility )a )
						.ToList(); 
			}
		}
		
		/// <summary>
		/// _abilityListから、自動能力Abilityだけを探す
		/// </summary>
		List<BattleUserPassiveAbility> _PassiveAbilityList {
			get { 
				return _abilityList
						.Where( ability => ability is BattleUserPassiveAbility )
						.Select( a => ( BattleUserPassiveAbility )a )
						.ToList(); 
			}
		}

		/// <summary>
		/// 呼ぶたびにインクリメントしていく
		/// </summary>
		/// <returns>発動条件Index</returns>
		public uint GetAndIncrementTriggerAbilityIndex() {
			// Post-increment: it returns the current value, then advances the counter, so the
			// first call gives 0 and the second gives 1.
			return _triggerAbilityIndex++;
		}
		#endregion

		#region プライベート
		/// <summary>
		/// 各タイミングごとの各Ability処理を返す
		/// </summary>
		/// <returns></returns>
		/// <param name="groupId">Group identifier.</param>
		Queue<ILogicCommand> _ExecuteAbility( BattleInfo battleInfo, TimingType timingType, uint groupId = 0 ) {
			// Wraps a single timing in a list; the chain ends in the four-argument overload with
			// null timing info.
			return _ExecuteAbility( battleInfo, new List<TimingType> { timingType }, groupId );
		}

		/// <summary>
		/// 各タイミングごとの各Ability処理を返す
		/// </summary>
		/// <returns>The ability.</returns>
		/// <param name="groupId">わちゃだっ！用</param>
		Queue<ILogicCommand> _ExecuteAbility( BattleInfo battleInfo, List<TimingType> timingTypeList, uint groupId = 0 ) {
			return _ExecuteAbility( battleInfo, timingTypeList, null, groupId );
		}

		/// <summary>
		/// 各タイミングごとの各Ability処理を返す
		/// </summary>
		/// <param name="timingInfo">横槍用の情報を入れる場合</param>
		/// <param name="groupId">わちゃだっ！用</param>
		/// <returns></returns>
		Queue<ILogicCommand> _ExecuteAbility( BattleInfo battleInfo, List<TimingType> timingTypeList, ITimingInfo timingInfo, uint groupId = 0 ) {
			// The ability loop is outside and the timing loop inside. For abilities X and Y with
			// timings [TurnStart, SelfTurnStart], the queue order is X/TurnStart, X/SelfTurnStart,
			// Y/TurnStart, Y/SelfTurnStart, with null results skipped.
			var logicCommandQueue = new Queue<ILogicCommand>();

			_TriggerAbilityList.ForEach( ( ability ) => {
				timingTypeList.ForEach( ( timingType ) => {
					// A null result means the ability produced no command for this timing, so
					// nothing is queued.
					var logicCommand = ability.Execute( timingType, battleInfo, timingInfo, groupId );				
					if( logicCommand != null ) {
						logicCommandQueue.Enqueue( logicCommand );
					}
				});
			} );

			return logicCommandQueue;
		}

		/// <summary>
		/// UserAbilityCollectionのトリガー能力を元にBattleUserTriggerAbilityStatusを作るファクトリー
		/// </summary>
		/// <returns></returns>
		public BattleUserTriggerAbilityStatus CreateTriggerAbilityStatus( BattleInfo battleInfo ) {
			// The two filters are separate passes, each over a fresh snapshot, so an ability that
			// is ready both to activate and to deactivate appears in both lists.
			var triggerActivatableAbilityList = _TriggerAbilityList.Where( 
					ability => ability.IsReadyToActivate( battleInfo ) ).ToList();

			var triggerDeactivatableAbilityList = _TriggerAbilityList.Where( 
					ability => ability.IsReadyToDeactivate( battleInfo ) ).ToList();

			return new BattleUserTriggerAbilityStatus( triggerActivatableAbilityList, triggerDeactivatableAbilityList );
		}

		/// <summary>
		/// Same two-pass split as the trigger version, applied to the passive abilities.
		/// </summary>
		public BattleUserPassiveAbilityStatus CreatePassiveAbilityStatus( BattleInfo battleInfo ) {
			var passiveActivatableAbilityList = _PassiveAbilityList.Where( 
					ability => ability.IsReadyToActivate( battleInfo ) ).ToList();

			var passiveDeactivatableAbilityList = _PassiveAbilityList.Where( 
					ability => ability.IsReadyToDeactivate( battleInfo ) ).ToList();

			return new BattleUserPassiveAbilityStatus( passiveActivatableAbilityList, passiveDeactivatableAbilityList );
		}

        /// <summary>
        /// Awake状態の発動条件をすべて除去する処理
        /// Awakeが解除された時に呼び出してください
        /// </summary>
        public void RemoveAwakeAbility() {
			// Awakeの発動条件をListから除去する
			_abilityList.RemoveAll( ability => { 
				// Only trigger abilities flagged IsAwake are removed; passives stay, whatever
				// their origin.
				return ( ( ability is BattleUserTriggerAbility ) && ( ( BattleUserTriggerAbility )ability ).IsAwake );
			});
		}

		/// <summary>
		/// UserAbilityCollectionのコスト変動能力を元に現在の自陣防御力コストを得る
		/// </summary>
		/// <param name="initialGuardianPowerCost"></param>
		/// <returns></returns>
		public int GetCurrentGuardianPowerCost( int initialGuardianPowerCost ) {
			// 条件：_abilityListから最後のFixGuardianPowerCostAbility(nullでない&IsActive)を取得
			var latestFixedGuardianPowerCostAbility = _abilityList.LastOrDefault( 
				ability => ability is FixGuardianPowerCostAbility && ability.IsActive );

			// LastOrDefault picks the most recently added active FixGuardianPowerCostAbility.
			// Example: with Fix(2, active) followed by Fix(4, inactive), the result is 2.
			if( latestFixedGuardianPowerCostAbility != null ) {
				return ( ( FixGuardianPowerCostAbility )latestFixedGuardianPowerCostAbility ).FixedGuardianPowerCost;
			}

			// When there is no active fixing ability, the cost passed in is returned unchanged.
			return initialGuardianPowerCost;
		}

		/// <summary>
		/// userAbilityCollection内のPassiveAbilityに紐づくTriggerAbilityが消滅していないかチェック<br/>
		/// 消滅している場合は、Expire状態にする<br/>
		/// </summary>
		/// <param name="battleInfo"></param>
		public void CheckAndExpirePassiveAbility( BattleInfo battleInfo ) {
			// AbilitySourceUserCardがある場合
			_PassiveAbilityList
					.Where( ability => {
						// Passives granted by a player are asserted against; if the assert
						// returns, they are still judged by the source-card check below.
						if( ability.HasSourceUserId() ) {
							MANA_ASSERT.Fail( ErrorCode.INVALID_PARAMETERS, "現状playerから付与されているabilityは想定されていません");
						}

						// Passives without a source card are never expired by this method.
						if( ability.AbilitySourceUserCard != null ) {
							return _IsExpireAbilityForUserCard( battleInfo, ability );
						}

						return false;
					} ).ToList()
					.ForEach( ability => {
						// The filter is materialised with ToList before Expire runs, so every
						// ability is judged before any of them is expired.
						ability.Expire();
					} );
		}

		/// <summary>
		/// debuffやExpireAtするAbilityに使用
		/// </summary>
		/// <param name="battleInfo"></param>
		/// <param name="ability"></param>
		/// <returns></returns>
		bool _IsExpireAbilityForUserCard( BattleInfo battleInfo, BattleUserPassiveAbility ability ) {
			// The source card's controller is looked up to ask whether the card is still held.
			var sourceCard = ability.AbilitySourceUserCard;
			var user = battleInfo.GetUserByUserId( sourceCard.ControllerUserId );

			// 条件：場にソースカードが存在しない
			if( !user.HasUserCard( sourceCard ) ) {
				return true;
			}

			// 条件：ソースカードが死亡している
			if( sourceCard.IsDead() ) {
				return true;
			}

			// 条件：ソースカードが元々付与したTriggetAbilityがExpireされている
			var triggerAbility = sourceCard.GetTriggerAbility( ability.triggerAbilityIndex );
			if( triggerAbility == null ) {
				return true;
			}

			// An ability that still exists but is expired or inactive also counts as gone.
			if( triggerAbility.IsExpired || !triggerAbility.IsActive ) {
				return true;
			}

			return false;
		}
		#endregion
	}
}
