/*
 * Fills one player's panel in the battle menu modal: name, title, rank icon, optional ranking,
 * optional win/loss text, and the guardian and alliance images. The serialized side chooses
 * whether the panel follows the self rules or the opponent rules. The battle type decides which
 * rank-related parts stay visible. SetUserData and SetGuardianData touch different objects and can
 * be called in either order.
 */
using UnityEngine;
using UnityEngine.UI;
using Mana.Framework.GameComponent;
using Mana.Model;
using Mana.Model.Battle;
using Mana.Model.MasterData;
using Mana.Resource;

namespace Mana.GameComponent.Battle.UI.Menu
{
    /// <summary>
    /// MenuModalWindowのキャラ情報エリア
    /// </summary>
    public class MenuModalCharacterArea : GameBehaviour
    {
        public enum _SideType
        {
            Self,
            Opponent,
        }

        /// <summary>
        /// This is set in the inspector, and only the story-battle naming rule reads it.
        /// </summary>
        [SerializeField] private _SideType _side;
        [SerializeField] private RawImage _guardianImage;
        [SerializeField] private RawImage _allianceSymbolImage;
        [SerializeField] private RawImage _rankIconImage;
        [SerializeField] private Text _nameText;
        [SerializeField] private Text _titleText;
        [SerializeField] private Text _rankingText;
        [SerializeField] private GameObject _userContainer;
        [SerializeField] private GameObject _rankingContainer;

        /// <summary>
        /// This is optional: SetUserData checks it for null, so a panel without it skips the
        /// win/loss text.
        /// </summary>
        [SerializeField] private GameObject _winLoseNumContainer;
        [SerializeField] private Text _winLoseNumText;

        //--------------------------------------------------
        // Method
        //--------------------------------------------------

        /// <summary>
        /// ユーザ情報セット
        /// </summary>
        /// <param name="battleType"> バトルのタイプ </param>
        /// <param name="battleUser"> プレイヤー情報 </param>
        /// <param name="isViewRanking"> ランキング情報表示フラグ </param>
        /// <param name="winNum"> 勝利数 </param>
        /// <param name="loseNum"> 敗北数 </param>
        /// <param name="shouldShowWinLoseNum"> 勝敗文字列表示フラグ </param>
        public void SetUserData(BattleType battleType, BattleUser battleUser, bool isViewRanking, int winNum = 0, int loseNum = 0, bool shouldShowWinLoseNum = false)
        {
            // With a null user no text or rank part changes, but the user container is still
            // activated at the end.
            if (battleUser != null)
            {
                // Example: the opponent panel in a story battle shows the guardian's SubName,
                // while every other case, including the self panel in that same battle, shows
                // UserName.
                if (battleType == BattleType.StoryBattle && _side == _SideType.Opponent)
                {
                    _nameText.text = battleUser.GuardianModel.SubName;
                }
                else
                {
                    _nameText.text = battleUser.UserName;
                }

                // Story and arena battles hide the title, the rank icon and the ranking container;
                // other battle types fill the title and rank icon from the user.
                if (battleType == BattleType.StoryBattle || battleType == BattleType.ArenaBattle)
                {
                    _titleText.gameObject.SetActive(false);
                    _rankIconImage.gameObject.SetActive(false);
                    _rankingContainer.SetActive(false);
                }
                else
                {
                    _titleText.text = battleUser.TitleName;
                    _rankIconImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.RankIcon, battleUser.RankId);

                    //　ランキングバトルの場合で且つランクIDが101で且つランキング表示フラグがtrueだったら描画する
                    if (battleType == BattleType.RankBattle && battleUser.RankId==101 && isViewRanking)
                    {
                        // A ranking that prints as "0" is shown as Config.VOID_TEXT instead of the
                        // number.
                        string _ranking = battleUser.Ranking.Value.ToString();
                        if (string.IsNullOrEmpty (_ranking) || _ranking == "0")
                        {
                            _ranking = Config.VOID_TEXT;
                        }
                        _rankingText.text = _ranking;
                    }
                    else
                    {
                        _rankingContainer.SetActive(false);
                    }
                }

                // 勝敗文字列
                if (_winLoseNumContainer != null)
                {
                    // Visibility follows the flag on every call, so a later call with false hides
                    // text that was set earlier.
                    _winLoseNumContainer.SetActive(shouldShowWinLoseNum);
                    if (shouldShowWinLoseNum)
                    {
                        // The localized string gets winNum and then loseNum as its arguments.
                        // Calls that leave out the counts pass 0, 0 and false, which keeps the
                        // container hidden.
                        _winLoseNumText.text = GameSingleton<LocalizationManager>.Instance.GetText("BATTLE_SCENE_TRIPLE_ELIMINATION_DUEL_WIN_LOSS", winNum, loseNum);
                    }
                }
            }
            _userContainer.SetActive(true);
        }

        /// <summary>
        /// ガーディアンの情報をセット
        /// </summary>
        /// <param name="guardianModel"> ガーディアンのマスターデータ </param>
        public void SetGuardianData(GuardianModel guardianModel, uint optionalAllianceId = 0)
        {
            // Both textures are loaded by id from ResourceManager on every call, so a guardian
            // change just calls this method again.
            _guardianImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.CharacterSmall, guardianModel.CharacterId);
            uint allienceId = guardianModel.AllianceId;
            // Zero means no override: with optionalAllianceId 0 the model's AllianceId is used,
            // and any non-zero value replaces it.
            if (optionalAllianceId != 0)
            {
                allienceId = optionalAllianceId;
            }
            _allianceSymbolImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.AllianceSymbol, allienceId);
        }
    }
}
