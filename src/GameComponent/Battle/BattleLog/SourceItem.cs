/*
 * Fills the source panel of the battle log detail view. Show sets the owner colour, the log-type
 * icon and the damage, recovery and defeat badges from the source's shared fields. It then
 * instantiates one prefab under _sourceObjectContainerTransform that matches the source's runtime
 * type: a card for units and spells, a terrain panel, or a guardian power panel. Last, it
 * activates the panel. Hide destroys everything under that container and deactivates the panel;
 * Show never removes earlier children, so only Hide between calls keeps a single spawned object in
 * the container.
 */
using System;
using System.Collections.Generic;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Card;
using Mana.Model.Card;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.BattleLog.Source;
using Mana.Resource;
using Mana.Service.Deck;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using LogType = Mana.Model.Battle.BattleLog.LogType;
using ValueType = Mana.Model.Battle.BattleLog.ValueType;

namespace Mana.GameComponent.Battle.BattleLog
{
    /// <summary>
    /// バトルログの詳細画面のソースの項目を処理する.
    /// </summary>
    public class SourceItem : GameBehaviour
    {
        // それぞれのバトルログ自身の色.
        [SerializeField] private GameObject _ownerTypeColorSelf;
        [SerializeField] private GameObject _ownerTypeColorOpponent;

        // それぞれのアクションを起こした所持者アイコン.
        [SerializeField] private GameObject _attackLogTypeIconGameObject;
        [SerializeField] private GameObject _triggerLogTypeIconGameObject;
        /// <summary>
        /// One of these three icons is active when LogType is Attack, Trigger or Use; any other
        /// value hides all three.
        /// </summary>
        [SerializeField] private GameObject _useLogTypeIconGameObject;

        // ユニットやスペルやバトル適用される地形が配置される場所.
        [SerializeField] private Transform _sourceObjectContainerTransform;
        
        // 守護神、地形、その他プレハブ.
        [SerializeField] private GameObject _uiLogGuardianCommonPrefab;
        /// <summary>
        /// Spawned for GuardianPowerSource entries and driven through its UILogGuardianPowerCommon
        /// component.
        /// </summary>
        [SerializeField] private GameObject _uiLogGuardianPowerCommonPrefab;
        /// <summary>
        /// Spawned for TerrainSource entries and driven through its UILogTerrainCommon component.
        /// </summary>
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

        /// <summary>
        /// バトルログアイテムの情報を画面に表示する.
        /// </summary>
        /// <param name="source">バトルログソース.</param>
        public void Show(BattleLogSourceBase source)
        {
            // Shared badges are set before the type check, so an unsupported source type throws
            // with them already applied and the panel still inactive.
            _ShowCommonInformation(source);

            // ソースに応じて処理を分岐する.
            if (source is UnitSource)
            {
                _ShowUnitContents((UnitSource)source);
            }
            else if (source is SpellSource)
            {
                _ShowSpellContents((SpellSource)source);
            }
            else if (source is TerrainSource)
            {
                _ShowTerrainContents((TerrainSource)source);
            }
            else if (source is GuardianPowerSource)
            {
                _ShowGuardianPowerContents((GuardianPowerSource)source);
            }
            else
            {
                throw new NotImplementedException("バトルログ表示に対応いていないバトルログのターゲットです");
            }
            // Activated last, only after a layout has been spawned without an exception.
            CachedGameObject.SetActive(true);
        }

        /// <summary>
        /// 自身のGameObjectを非表示とする.
        /// </summary>
        public void Hide()
        {
            // コンテナ内のすべてのオブジェクトを取得した後に破棄する.
            var targetObjectContainerTransform = new List<Transform>();
            // Children are gathered into a list first and destroyed in a second loop, so the
            // destroying loop does not depend on the container's child indices.
            for (int hierarchy = 0; hierarchy < _sourceObjectContainerTransform.childCount; hierarchy++)
            {
                targetObjectContainerTransform.Add(_sourceObjectContainerTransform.GetChild(hierarchy));    
            }
            foreach (Transform containerTransform in targetObjectContainerTransform)
            {
                Destroy(containerTransform.gameObject);    
            }

            // Pairs with the activation at the end of Show.
            CachedGameObject.SetActive(false);
        }

        /// <summary>
        /// ソースやターゲットを表示する前に共通で表示する情報について表示する.
        /// </summary>
        /// <param name="source">バトルログのソース.</param>
        private void _ShowCommonInformation(BattleLogSourceBase source)
        {
            _ownerTypeColorSelf.SetActive(source.OwnerType == OwnerType.Self);
            _ownerTypeColorOpponent.SetActive(source.OwnerType == OwnerType.Opponent);
            _attackLogTypeIconGameObject.SetActive(source.LogType == LogType.Attack);
            _triggerLogTypeIconGameObject.SetActive(source.LogType == LogType.Trigger);
            _useLogTypeIconGameObject.SetActive(source.LogType == LogType.Use);

            // The damage badge needs both the Damage type and a positive value, so a logged damage
            // of 0 keeps it hidden even though its text is still set to 0; the recovery badge
            // needs only the Heal type.
            _damageContainerGameObject.SetActive(source.Value > 0 && source.ValueType == ValueType.Damage);
            _recoveryContainerGameObject.SetActive(source.ValueType == ValueType.Heal);
            // The defeat badge depends only on ResultType and can show together with a damage
            // badge.
            _destructionContainerGameObject.SetActive(source.ResultType == ResultType.Dead);

            // Value types other than Damage and Heal leave both texts as they were.
            switch (source.ValueType)
            {
                case ValueType.Damage:
                    _damageNumText.text = source.Value.ToString();
                    break;
                case ValueType.Heal:
                    _recoveryNumText.text = source.Value.ToString();
                    break;
            }
        }

        /// <summary>
        /// カード（ユニット）表示に必要なGameObjectをアクティブにし表示を行う.
        /// </summary>
        /// <param name="source">カードのバトルログソース.</param>
        private void _ShowUnitContents(UnitSource source)
        {
            // Units get a full card that shows the logged Power, Life and MaxLife on top of the
            // CardInfo for CardId.
            var cardCommon = CommonUITools.SpawnPrefab<CardCommon>(_uiCardCommonPrefab, _sourceObjectContainerTransform, true);
            var cardInfo = CardInfo.Create(source.CardId);
            cardCommon.SetCardStatus(cardInfo, source.Power, source.Life, source.MaxLife,
                ResourceManager.TextureType.Card, false, true);
        }

        /// <summary>
        /// カード（スペル）表示に必要なGameObjectをアクティブにし表示を行う.
        /// </summary>
        /// <param name="source">カードのバトルログソース.</param>
        private void _ShowSpellContents(SpellSource source)
        {
            var cardCommon = CommonUITools.SpawnPrefab<CardCommon>(_uiCardCommonPrefab, _sourceObjectContainerTransform, true);
            var cardInfo = CardInfo.Create(source.CardId);
            // Spells use SetCard, which takes no stat values, with the same texture type and flags
            // as units.
            cardCommon.SetCard(cardInfo, ResourceManager.TextureType.Card, false, true);
        }

        /// <summary>
        /// 地形表示に必要なGameObjectをアクティブにし表示を行う.
        /// </summary>
        /// <param name="source">地形のバトルログソース.</param>
        private void _ShowTerrainContents(TerrainSource source)
        {
            UILogTerrainCommon terrainCommon = CommonUITools.SpawnPrefab<UILogTerrainCommon>(
                _uiLogTerrainCommonPrefab, _sourceObjectContainerTransform, true);
            var cardInfo = CardInfo.Create(source.CardId);
            // The terrain panel gets the card's image ID and description, both resolved from
            // CardId through CardInfo.
            terrainCommon.Show(cardInfo.ImageId, cardInfo.Description);
        }

        /// <summary>
        /// 守護神パワー表示に必要なGameObjectをアクティブにし表示を行う.
        /// </summary>
        /// <param name="source">守護神スキルのバトルログソース.</param>
        private void _ShowGuardianPowerContents(GuardianPowerSource source)
        {
            UILogGuardianPowerCommon uiLogGuardianPowerCommon =
                CommonUITools.SpawnPrefab<UILogGuardianPowerCommon>(_uiLogGuardianPowerCommonPrefab,
                    _sourceObjectContainerTransform, true);
            // A GuardianService is created on each call and used only to turn GuardianId into a
            // guardian whose skill description goes to the panel; the panel loads its image from
            // GuardianId itself.
            var guardianService = new GuardianService();
            var guardian = guardianService.CreateById(source.GuardianId);
            uiLogGuardianPowerCommon.Show(source.GuardianId, guardian.Skill.Description);
        }
    }
}
