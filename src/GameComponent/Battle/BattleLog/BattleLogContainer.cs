/*
 * Battle log screen: a scrolling list of log entries, and a detail panel with the source and a
 * grid of targets for the tapped entry. Initialize must run before Show because it creates the
 * item pool and the table that picks a target grid by count. Show fades the panel in, registers
 * Hide on the back key once the fade ends, clears the detail, and, unless keeping the cached list,
 * syncs the list with the queue. List items are pooled and reused, while target items are
 * destroyed on every detail change.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Common.UI;
using Mana.Library.Animation;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.BattleLog.Target;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Mana.GameComponent.Battle.BattleLog
{
	public class BattleLogContainer : GameBehaviour
	{
		/// <summary>
		/// Starts as an empty delegate, so raising it needs no null check.
		/// </summary>
		public event System.Action onBattleLogClicked = () => { };

		#region inspector

		[SerializeField]
		private GameObject _logListItemPrefab;

		[SerializeField]
		private Transform _logListParentTransform;

		[SerializeField]
		private ScrollRect _logListScrollView;

		[SerializeField]
		[Tooltip("ターゲットの数が1から4だったら_targetList4ContainerTransformに_targetList4ItemPrefabを生成する")]
		private Transform _targetList4ContainerTransform;

		[SerializeField]
		private GameObject _targetList4ItemPrefab;

		[SerializeField]
		[Tooltip("ターゲットの数が5から9だったら_targetList9ContainerTransformに_targetList9ItemPrefabを生成する")]
		private Transform _targetList9ContainerTransform;

		[SerializeField]
		private GameObject _targetList9ItemPrefab;

		[SerializeField]
		[Tooltip("ターゲットの数が10から16だったら_targetList16ContainerTransformに_targetList16ItemPrefabを生成する")]
		private Transform _targetList16ContainerTransform;

		[SerializeField]
		private GameObject _targetList16ItemPrefab;

		[SerializeField]
		[Tooltip("ターゲットの数が17以上だったら_targetListMaxNumContainerTransformに_targetListMaxNumItemPrefabを生成する")]
		private Transform _targetListMaxNumContainerTransform;

		[SerializeField]
		private GameObject _targetListMaxNumItemPrefab;

		[SerializeField]
		private ScreenAnimatorHandler _screenAnimatorHandler;

		[SerializeField]
		private SourceItem _sourceItem;

		#endregion

		/// <summary>
		/// Handle from pushing Hide on the back key stack; Hide replaces it with the value
		/// RemoveIfContains returns.
		/// </summary>
		private uint _backKeySeq;
		private bool _withCache;
		/// <summary>
		/// The item whose selection marker is on; tapping it again clears the selection, and Hide
		/// resets it after the fade out.
		/// </summary>
		private LogListItem _lastSelectedLogListItem;
		/// <summary>
		/// Every list item ever spawned; inactive ones are free for reuse and none is destroyed
		/// here.
		/// </summary>
		private List<LogListItem> _logListItemCacheList;
		/// <summary>
		/// Entries of maximum target count, container and prefab, searched in order; the first
		/// entry whose count is at least the target count wins.
		/// </summary>
		private List<Tuple<int, Transform, GameObject>> _targetContainerTupleList;
		private Transform _targetListContainerTransform;

		public void Initialize()
		{
			_logListItemCacheList = new List<LogListItem>();
			// The thresholds must stay ascending because the first match wins. Example: 7 targets
			// skip 4 and use the 9 grid, and 20 targets reach the int.MaxValue catch-all.
			_targetContainerTupleList = new List<Tuple<int, Transform, GameObject>>()
			{
				new Tuple<int, Transform, GameObject>(4, _targetList4ContainerTransform, _targetList4ItemPrefab),
				new Tuple<int, Transform, GameObject>(9, _targetList9ContainerTransform, _targetList9ItemPrefab),
				new Tuple<int, Transform, GameObject>(16, _targetList16ContainerTransform, _targetList16ItemPrefab),
				new Tuple<int, Transform, GameObject>(int.MaxValue, _targetListMaxNumContainerTransform, _targetListMaxNumItemPrefab)
			};
		}

		public void Show(Queue<BattleLogData> battleLogDataQueue, bool withCache)
		{
			_withCache = withCache;

			CachedGameObject.SetActive(true);
			// 1 scrolls to the top, where the newest entries sit because each added item becomes
			// the first sibling.
			_logListScrollView.verticalNormalizedPosition = 1;
			_screenAnimatorHandler.PlayFadeInAnimation(null, () =>
			{
				TouchGuardManager.Instance.Clear();
				_backKeySeq = BackKeyManager.Instance.PushBackKey(Hide);
			});

			_HideBattleLogDetail();

			// With the cache, the list from the previous Show stays as it is and the queue is
			// ignored.
			if (_withCache)
			{
				return;
			}

			_ReloadLogList(battleLogDataQueue);
		}

		/// <summary>
		/// The back key entry is removed at once, while the selection reset and deactivation wait
		/// for the fade out to finish.
		/// </summary>
		public void Hide()
		{
			_backKeySeq = BackKeyManager.Instance.RemoveIfContains(_backKeySeq);
			_screenAnimatorHandler.PlayFadeOutAnimation(null, () =>
			{
				if (_lastSelectedLogListItem != null)
				{
					_lastSelectedLogListItem.SetSelectedGameObjectActive(false);
					_lastSelectedLogListItem = null;
				}

				CachedGameObject.SetActive(false);
				TouchGuardManager.Instance.Clear();
			});
		}

		public void OnClickBattleLogButton()
		{
			onBattleLogClicked();
		}

		/// <summary>
		/// An empty queue returns before anything is hidden, so the old list stays on screen. New
		/// entries are added in queue order, each moved to first sibling, so the last queued entry
		/// ends up on top.
		/// </summary>
		private void _ReloadLogList(Queue<BattleLogData> battleLogDataQueue)
		{
			if (battleLogDataQueue.Count == 0)
			{
				return;
			}

			// Active items whose log is no longer in the incoming queue are hidden so their
			// slots can be reused.
			var reusedBattleLogItems = _logListItemCacheList.Where((item) => item.CachedGameObject.activeSelf == true && !battleLogDataQueue.Contains(item.BattleLogData)).ToList();

			// 完全に再利用できるログアイテムを非表示
			reusedBattleLogItems.ForEach((item) => item.CachedGameObject.SetActive(false));

			// 再利用できないログアイテム(キャッシュされていないログアイテム)のみ描画
			battleLogDataQueue.Where((battleLogData) => !_logListItemCacheList.Exists((item) => item.CachedGameObject.activeSelf == true && item.BattleLogData == battleLogData))
				.ToList()
				.ForEach((battleLogData) => _AddLogListItem(battleLogData));
		}
		
		/// <summary>
		/// Reuses the first inactive pooled item or spawns one. The click handler is attached only
		/// on spawn, so a reused item keeps its single subscription.
		/// </summary>
		private void _AddLogListItem(BattleLogData battleLogData)
		{
			var item = _logListItemCacheList.FirstOrDefault((_item) => _item.CachedGameObject.activeSelf == false);
			if (item == null)
			{
				var newLogListItem = CommonUITools.SpawnPrefab<LogListItem>(_logListItemPrefab, _logListParentTransform);
				newLogListItem.CachedTransform.SetAsFirstSibling();

				newLogListItem.onLogListItemClicked += _ShowBattleLogDetail;
				newLogListItem.Show(battleLogData);

				_logListItemCacheList.Add(newLogListItem);
			}
			else
			{
				item.CachedGameObject.SetActive(true);
				item.CachedTransform.SetAsFirstSibling();
				item.Show(battleLogData);
			}
		}

		/// <summary>
		/// Tapping the selected item again only closes the detail and clears the selection. Tapping
		/// another item moves the marker and rebuilds the detail. Both paths first clear the old
		/// marker and destroy the old target items.
		/// </summary>
		private void _ShowBattleLogDetail(LogListItem logListItem)
		{
			var battleLogData = logListItem.BattleLogData;

			_HideLastBattleLogSelection();
			_HideBattleLogDetail();

			if (_lastSelectedLogListItem == logListItem)
			{
				_lastSelectedLogListItem = null;
				return;
			}

			logListItem.SetSelectedGameObjectActive(true);
			_lastSelectedLogListItem = logListItem;

			_sourceItem.Show(battleLogData.Source);

			// With no targets, only the source is shown.
			if (battleLogData.TargetList.Count == 0)
			{
				return;
			}

			// どのコンテナを利用するか探す
			var tuple = _targetContainerTupleList.FirstOrDefault((tupleItem) =>
			{
				var listCountThreshold = tupleItem.Item1;
				return battleLogData.TargetList.Count <= listCountThreshold;
			});
			if (tuple.Equals(null))
			{
				return;
			}
			_targetListContainerTransform = tuple.Item2;
			var targetItemPrefab = tuple.Item3;

			// Self-owned targets come first; within each owner, guardians, then units, then
			// terrain, then other kinds, because a descending sort on a bool puts true first.
			// Example: a self unit is listed before an opponent guardian.
			battleLogData.TargetList.OrderByDescending((target) => target.OwnerType == OwnerType.Self)
				.ThenByDescending((target) => target is GuardianTarget)
				.ThenByDescending((target) => target is UnitTarget)
				.ThenByDescending((target) => target is TerrainTarget)
				.ToList()
				.ForEach((target) =>
				{
					var item = CommonUITools.SpawnPrefab<TargetListItem>(targetItemPrefab, _targetListContainerTransform);
					item.Show(target);
				});
		}

		private void _HideLastBattleLogSelection()
		{
			if (_lastSelectedLogListItem == null)
			{
				return;
			}

			_lastSelectedLogListItem.SetSelectedGameObjectActive(false);
		}

		/// <summary>
		/// Only the last used container is cleared. That is enough because each detail change runs
		/// this before spawning into a possibly different container.
		/// </summary>
		private void _HideBattleLogDetail()
		{
			_sourceItem.Hide();

			if (_targetListContainerTransform == null)
			{
				return;
			}

			// ターゲットは使いまわしは行わず、表示したアイテムはすべて削除する
			var removeTargetList = new List<Transform>();
			for (var i = 0; i < _targetListContainerTransform.childCount; i++)
			{
				removeTargetList.Add(_targetListContainerTransform.GetChild(i));
			}

			foreach (var target in removeTargetList)
			{
				GameObject.Destroy(target.gameObject);
			}
		}
	}
}
