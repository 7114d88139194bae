/*
 * Renders one battle log entry as a list row. Show stores the BattleLogData, clears the selection
 * mark and the three content groups, applies the owner-colour background and log-type icon shared
 * by every entry, and then picks a unit, spell, terrain or guardian power layout from the runtime
 * type of the entry's source. Each Show hides the content groups first, and each layout sets the
 * trigger icon's visibility, so one row can be shown again with different data without earlier
 * content showing through. Clicks reach subscribers through onLogListItemClicked, which passes the
 * row itself, and SetSelectedGameObjectActive lets the owner mark a row as selected.
 */
using System;
using DG.Tweening;
using Mana.GameComponent.Battle.UI.Field;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Mana.GameComponent.Battle.BattleLog
{
    /// <summary>
    /// バトルログリストで表示されるアイテムを処理する.
    /// </summary>
    public class LogListItem : GameBehaviour
    {
        // カードプロパティ用UI.
        [SerializeField] private GameObject _cardContentsGameObject;
        /// <summary>
        /// Holds a packed field-card texture for units or a directly loaded field-card texture for
        /// spells.
        /// </summary>
        [SerializeField] private RawImage _cardImage;
        [SerializeField] private GameObject _cardNormalContainerGameObject;
        /// <summary>
        /// Shown together with the normal container for units whose source has taunt, and hidden
        /// for spells.
        /// </summary>
        [SerializeField] private GameObject _cardTauntContainerGameObject;
        [SerializeField] private GameObject _cardSpellContainerGameObject;
        [SerializeField] private GameObject _hpIconNumContainerGameObject;
        /// <summary>
        /// Shows the logged life, coloured from the logged maximum life and the card's base
        /// toughness.
        /// </summary>
        [SerializeField] private Text _hpNumText;
        [SerializeField] private GameObject _attackIconContainerGameObject;
        /// <summary>
        /// Shows the logged attack, coloured against the card's base Power.
        /// </summary>
        [SerializeField] private Text _attackNumText;

        /// <summary>
        /// Selection mark that is hidden at the start of every Show and otherwise switched only
        /// through SetSelectedGameObjectActive.
        /// </summary>
        [SerializeField] private GameObject _selectedGameObject;

        /// <summary>
        /// Only the unit layout can show this image, using one of the two sprites below chosen by
        /// TriggerIconType; every other layout disables it.
        /// </summary>
        [SerializeField] private Image _triggerIconImage;
        [SerializeField] private Sprite _deathRattleTriggerIcon;
        [SerializeField] private Sprite _commonTriggerIcon;

        // 地形用UI.
        [SerializeField] private GameObject _terrainContentsGameObject;
        [SerializeField] private RawImage _terrainImage;

        // 守護神パワー用UI.
        [SerializeField] private GameObject _guardianPowerContentsGameObject;
        [SerializeField] private RawImage _guardianPowerImage;

        // それぞれのバトルログ自身の色.
        [SerializeField] private GameObject _logListItemBackSelfGameObject;
        /// <summary>
        /// At most one of the two backgrounds is active, chosen by the source's OwnerType; an owner
        /// type that is neither Self nor Opponent leaves both hidden.
        /// </summary>
        [SerializeField] private GameObject _logListItemBackOpponentGameObject;

        // それぞれのアクションを起こした所持者アイコン.
        [SerializeField] private GameObject _attackLogTypeIconGameObject;
        /// <summary>
        /// One of these three icons is active when LogType is Attack, Trigger or Use; any other
        /// value leaves all three hidden.
        /// </summary>
        [SerializeField] private GameObject _triggerLogTypeIconGameObject;
        [SerializeField] private GameObject _useLogTypeIconGameObject;

        /// <summary>
        /// バトルログアイテムをクリックしたときに実行される処理.
        /// </summary>
        public event Action<LogListItem> onLogListItemClicked = (a) => {};

        /// <summary>
        /// アイテムに表示するバトルログのデータ.
        /// </summary>
        public Model.Battle.BattleLog.BattleLogData BattleLogData
        {
            get;
            private set;
        }

        /// <summary>
        /// バトルログデータの情報を画面に表示する.
        /// </summary>
        /// <param name="battleLogData">表示するバトルログ.</param>
        public void Show(Model.Battle.BattleLog.BattleLogData battleLogData)
        {
            // Stored before the branch below, so the property already holds the new entry even if
            // its source type is unsupported and the method throws.
            BattleLogData = battleLogData;
            Model.Battle.BattleLog.Source.BattleLogSourceBase source = BattleLogData.Source;
            // Clears any selection mark left by the entry that this row showed before.
            SetSelectedGameObjectActive(false);

            // Needs to run before the type-specific layout, because each layout only turns its own
            // group on; without it, a terrain row reused for a unit would show both groups.
            _HideAllContents();
            _ShowCommonInformation(source);

            // ソースに応じて処理を分岐する.
            if (source is Model.Battle.BattleLog.Source.UnitSource)
            {
                _ShowUnitContents((Model.Battle.BattleLog.Source.UnitSource)source);
            }
            else if (source is Model.Battle.BattleLog.Source.SpellSource)
            {
                _ShowSpellContents((Model.Battle.BattleLog.Source.SpellSource)source);
            }
            else if (source is Model.Battle.BattleLog.Source.TerrainSource)
            {
                _ShowTerrainContents((Model.Battle.BattleLog.Source.TerrainSource)source);
            }
            else if (source is Model.Battle.BattleLog.Source.GuardianPowerSource)
            {
                _ShowGuardianPowerContents((Model.Battle.BattleLog.Source.GuardianPowerSource)source);
            }
            else
            {
                throw new NotImplementedException("バトルログ表示に対応いていないバトルログのソースです");
            }
        }

        /// <summary>
        /// バトルログアイテムのSelectedGameObjectのアクティブを設定する.
        /// </summary>
        /// <param name="isActive">アクティブにする場合（true）.</param>
        public void SetSelectedGameObjectActive(bool isActive)
        {
            // Only toggles the mark; it neither changes BattleLogData nor raises the click event.
            _selectedGameObject.SetActive(isActive);
        }

        /// <summary>
        /// バトルログがクリックされたときに実行される.
        /// </summary>
        public void OnLogListItemClicked()
        {
            // The event starts with an empty handler that outside code cannot remove, so this call
            // needs no null check; subscribers receive this row and can read its BattleLogData.
            onLogListItemClicked(this);
        }

        /// <summary>
        /// ソースやターゲットにあわせて画面の表示を行う為に、ソース項目のGameObjectを非表示にする.
        /// </summary>
        private void _HideAllContents()
        {
            // Only the three top-level groups are hidden here; the badges and frames inside the
            // card group are set one by one by the unit and spell layouts.
            _cardContentsGameObject.SetActive(false);
            _terrainContentsGameObject.SetActive(false);
            _guardianPowerContentsGameObject.SetActive(false);
        }

        /// <summary>
        /// ソースやターゲットを表示する前に共通の情報のGameObjectを表示する.
        /// </summary>
        /// <param name="source">バトルログのソース.</param>
        private void _ShowCommonInformation(Model.Battle.BattleLog.Source.BattleLogSourceBase source)
        {
            // Every flag is written on each call, so values from a previous entry are always
            // overwritten.
            _logListItemBackSelfGameObject.SetActive(source.OwnerType == Model.Battle.BattleLog.OwnerType.Self);
            _logListItemBackOpponentGameObject.SetActive(source.OwnerType == Model.Battle.BattleLog.OwnerType.Opponent);
            _attackLogTypeIconGameObject.SetActive(source.LogType == Model.Battle.BattleLog.LogType.Attack);
            _triggerLogTypeIconGameObject.SetActive(source.LogType == Model.Battle.BattleLog.LogType.Trigger);
            _useLogTypeIconGameObject.SetActive(source.LogType == Model.Battle.BattleLog.LogType.Use);
        }

        /// <summary>
        /// カード（ユニット）表示に必要なGameObjectをアクティブにし表示を行う.
        /// </summary>
        /// <param name="source">カードのバトルログソース.</param>
        private void _ShowUnitContents(Model.Battle.BattleLog.Source.UnitSource source)
        {
            // Unit rows turn on both stat badges and the normal frame, add the taunt frame only
            // when HasTaunt is true, and turn the spell frame off.
            _cardContentsGameObject.SetActive(true);
            _hpIconNumContainerGameObject.SetActive(true);
            _attackIconContainerGameObject.SetActive(true);
            _cardNormalContainerGameObject.SetActive(true);
            _cardTauntContainerGameObject.SetActive(source.HasTaunt);
            _cardSpellContainerGameObject.SetActive(false);

            // CardInfo supplies the image ID and the base stats used for colouring, while the
            // displayed numbers come from the logged source.
            Model.Card.CardInfo cardInfo = Model.Card.CardInfo.Create(source.CardId);
            // The image ID is first added to the shared FieldCardPacker, and _cardImage is then
            // set from the packed texture; spells skip the packer and load their texture directly.
            FieldCardPacker.Instance.AddTexture(cardInfo.ImageId);
            FieldCardPacker.Instance.SetPackedTexture(_cardImage, cardInfo.ImageId);
            
            _attackNumText.text = source.Power.ToString();
            // CardUtil derives the colour from two values, the logged attack and the card's base
            // Power.
            _attackNumText.color = Common.UI.Card.CardUtil.GetPowerColor(source.Power, cardInfo.Power);

            _hpNumText.text = source.Life.ToString();
            // Life colour takes three inputs: the logged life, the logged maximum life and the
            // card's base toughness.
            _hpNumText.color = Common.UI.Card.CardUtil.GetLifeColor(source.Life, source.MaxLife, cardInfo.Toughness);

            // トリガー（特技）アイコンを取得し表示を行う.
            _triggerIconImage.enabled = true;
            switch (source.TriggerIconType)
            {
                case Model.Battle.BattleLog.TriggerIconType.DeathRattle:
                    _triggerIconImage.sprite = _deathRattleTriggerIcon;
                    break;
                case Model.Battle.BattleLog.TriggerIconType.Common:
                    _triggerIconImage.sprite = _commonTriggerIcon;
                    break;
                default:
                    // なにもない場合は表示しない.
                    _triggerIconImage.enabled = false;
                    break;
            }
        }

        /// <summary>
        /// カード（スペル）表示に必要なGameObjectをアクティブにし表示を行う.
        /// </summary>
        /// <param name="source">カードのバトルログソース.</param>
        private void _ShowSpellContents(Model.Battle.BattleLog.Source.SpellSource source)
        {
            // Spell rows reuse the card group but hide both stat badges and the unit frames,
            // leaving only the spell frame.
            _cardContentsGameObject.SetActive(true);
            _hpIconNumContainerGameObject.SetActive(false);
            _attackIconContainerGameObject.SetActive(false);
            _cardNormalContainerGameObject.SetActive(false);
            _cardTauntContainerGameObject.SetActive(false);
            _cardSpellContainerGameObject.SetActive(true);

            Model.Card.CardInfo cardInfo = Model.Card.CardInfo.Create(source.CardId);
            // Loaded straight from ResourceManager as a FieldCard texture, without going through
            // FieldCardPacker.
            _cardImage.texture =
                Resource.ResourceManager.Instance.LoadTexture<Texture>(Resource.ResourceManager.TextureType.FieldCard, cardInfo.ImageId);
            // Turned off explicitly because a unit entry shown earlier on this row may have left
            // it enabled.
            _triggerIconImage.enabled = false;
        }

        /// <summary>
        /// 地形表示に必要なGameObjectをアクティブにし表示を行う.
        /// </summary>
        /// <param name="source">地形のバトルログソース.</param>
        private void _ShowTerrainContents(Model.Battle.BattleLog.Source.TerrainSource source)
        {
            // Only the terrain group becomes visible; the card group stays hidden from
            // _HideAllContents.
            _terrainContentsGameObject.SetActive(true);

            Model.Card.CardInfo cardInfo = Model.Card.CardInfo.Create(source.CardId);
            // Terrain images are looked up under TextureType.Terrain by the ImageId of the card
            // for CardId.
            _terrainImage.texture =
                Resource.ResourceManager.Instance.LoadTexture<Texture>(Resource.ResourceManager.TextureType.Terrain, cardInfo.ImageId);
            _triggerIconImage.enabled = false;
        }

        /// <summary>
        /// 守護神パワー表示に必要なGameObjectをアクティブにし表示を行う.
        /// </summary>
        /// <param name="source">守護神スキルのバトルログソース.</param>
        private void _ShowGuardianPowerContents(Model.Battle.BattleLog.Source.GuardianPowerSource source)
        {
            _guardianPowerContentsGameObject.SetActive(true);
                
            // Guardian power textures are keyed by the source's GuardianId directly, with no
            // CardInfo lookup.
            _guardianPowerImage.texture = Resource.ResourceManager.Instance.LoadTexture<Texture>(
                Resource.ResourceManager.TextureType.GuardianPower, source.GuardianId);
            _triggerIconImage.enabled = false;
        }
    }
}
