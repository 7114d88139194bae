/*
 * Fills one row of the target list in the battle log detail view. Show sets the owner colour and
 * the damage, recovery, divide and defeat badges from the target's shared fields. It then
 * instantiates one prefab under _targetObjectContainerTransform, chosen by the target's runtime
 * type: a card for units, a terrain panel, or a guardian panel with life. Unlike SourceItem, this
 * row neither activates itself nor clears its container, so each Show adds one more spawned object
 * to whatever the container already holds.
 */
using System;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Card;
using Mana.Model.Card;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.BattleLog.Target;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using ValueType = Mana.Model.Battle.BattleLog.ValueType;

namespace Mana.GameComponent.Battle.BattleLog
{
    /// <summary>
    /// バトルログの詳細画面のターゲット（複数）のターゲットの項目を処理する.
    /// </summary>
    public class TargetListItem : GameBehaviour
    {
        // それぞれのバトルログ自身の色.
        [SerializeField] private GameObject _ownerTypeColorSelf;
        [SerializeField] private GameObject _ownerTypeColorOpponent;

        // ユニットやスペルやバトル適用される地形などが配置される場所.
        [SerializeField] private Transform _targetObjectContainerTransform;

        // 守護神、地形、その他プレハブ.
        [SerializeField] private GameObject _uiLogGuardianCommonPrefab;
        [SerializeField] private GameObject _uiLogGuardianPowerCommonPrefab;
        [SerializeField] private GameObject _uiLogTerrainCommonPrefab;
        
        // ユニットまたスペルカードのプレハブ.
        [SerializeField] private GameObject _uiCardCommonPrefab;

        // 撃破のGameObject.
        [SerializeField] private GameObject _destructionContainerGameObject; // 撃破.

        // 回復のGameObjectと効力の表示部.
        [SerializeField] private GameObject _recoveryContainerGameObject; // 回復.
        [SerializeField] private Text _recoveryNumText; // 回復値.

        // ダメージのGameObjectと効力の表示部.
        [SerializeField] private GameObject _damageContainerGameObject; // 被ダメージ.
        [SerializeField] private Text _damageNumText; // 被ダメージ値.

        // ディバイド（効力分散）のGameObjectと効力の表示部.
        [SerializeField] private GameObject _divideContainerGameObject; // ディバイド.
        [SerializeField] private Text _devideNumText; // ディバイド値.

        /// <summary>
        /// バトルログアイテムの情報を画面に表示する.
        /// </summary>
        /// <param name="target">バトルログターゲット.</param>
        public void Show(BattleLogTargetBase target)
        {
            // Shared badges are written before the type check, so an unsupported target type
            // throws after they have been applied.
            _ShowCommonInformation(target);

            // ターゲットに応じて処理を分岐する.
            if (target is UnitTarget)
            {
                _ShowUnitContents((UnitTarget)target);
            }
            else if (target is TerrainTarget)
            {
                _ShowTerrainContents((TerrainTarget)target);
            }
            else if (target is GuardianTarget)
            {
                _ShowGuardianContents((GuardianTarget)target);
            }
            else
            {
                throw new NotImplementedException("バトルログ表示に対応いていないバトルログのターゲットです");
            }
        }

        /// <summary>
        /// ターゲットを表示する前に共通で表示する情報について表示する.
        /// </summary>
        /// <param name="target">バトルログのターゲット.</param>
        private void _ShowCommonInformation(BattleLogTargetBase target)
        {
            _ownerTypeColorSelf.SetActive(target.OwnerType == OwnerType.Self);
            _ownerTypeColorOpponent.SetActive(target.OwnerType == OwnerType.Opponent);

            // The damage badge depends only on ValueType here, so a logged damage of 0 still
            // shows, with the text 0.
            _damageContainerGameObject.SetActive(target.ValueType == ValueType.Damage);
            _recoveryContainerGameObject.SetActive(target.ValueType == ValueType.Heal);
            // One of the damage, recovery and divide badges is active for those three value types;
            // any other ValueType hides all three and leaves their texts unchanged.
            _divideContainerGameObject.SetActive(target.ValueType == ValueType.Divide);
            // The defeat badge is independent of ValueType and can appear alongside any of the
            // value badges.
            _destructionContainerGameObject.SetActive(target.ResultType == ResultType.Dead);

            switch (target.ValueType)
            {
                case ValueType.Damage:
                    _damageNumText.text = target.Value.ToString();
                    break;
                case ValueType.Heal:
                    _recoveryNumText.text = target.Value.ToString();
                    break;
                case ValueType.Divide:
                    _devideNumText.text = target.Value.ToString();
                    break;
            }
        }

        /// <summary>
        /// カード（ユニット）表示に必要なGameObjectをアクティブにし表示を行う.
        /// </summary>
        /// <param name="target">カードのバトルログターゲット.</param>
        private void _ShowUnitContents(UnitTarget target)
        {
            // Unit targets show the logged Power, Life and MaxLife over the card data for CardId.
            var cardCommon = CommonUITools.SpawnPrefab<CardCommon>(_uiCardCommonPrefab, _targetObjectContainerTransform, true);
            var cardInfo = CardInfo.Create(target.CardId);
            cardCommon.SetCardStatus(cardInfo, target.Power, target.Life, target.MaxLife,
                ResourceManager.TextureType.Card, false, true);
        }

        /// <summary>
        /// 地形表示に必要なGameObjectをアクティブにし表示を行う.
        /// </summary>
        /// <param name="target">地形のバトルログターゲット.</param>
        private void _ShowTerrainContents(TerrainTarget target)
        {
            UILogTerrainCommon terrainCommon = CommonUITools.SpawnPrefab<UILogTerrainCommon>(
                _uiLogTerrainCommonPrefab, _targetObjectContainerTransform, true);
            var cardInfo = CardInfo.Create(target.CardId);
            // Image ID and description both come from the CardInfo for CardId.
            terrainCommon.Show(cardInfo.ImageId, cardInfo.Description);
        }

        /// <summary>
        /// 守護神表示に必要なGameObjectをアクティブにし表示を行う.
        /// </summary>
        /// <param name="target">守護神のバトルログターゲット.</param>
        private void _ShowGuardianContents(GuardianTarget target)
        {
            UILogGuardianCommon uiLogGuardianCommon = CommonUITools.SpawnPrefab<UILogGuardianCommon>(
                _uiLogGuardianCommonPrefab, _targetObjectContainerTransform, true);
            // The guardian panel takes CharacterId for the portrait and the logged Life and
            // MaxLife for the life text and its colours.
            uiLogGuardianCommon.Show(target.CharacterId, target.Life, target.MaxLife);
        }
    }
}
