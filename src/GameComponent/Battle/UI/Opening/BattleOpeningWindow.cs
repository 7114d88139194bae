/*
 * Fills the pre-battle opening window with both players' names, titles, rank data, guardian art
 * and alliance symbols, then plays its Show animation. Callers fill each side through the four
 * setter methods, then call Open, which activates the object and passes the animation callbacks to
 * the AnimatorHandler cached in Awake. ShowAttackerSide marks which side attacks first. Battle
 * type decides what is visible: arena battles blank the titles and hide the rank icons, story
 * battles hide both user containers, and only rank battles can show a ranking number.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Mana.Model;
using Mana.Model.Battle;
using Mana.Model.MasterData;
using Mana.Resource;
using Mana.Library.Animation;
using Mana.Framework.GameComponent;

namespace Mana.GameComponent.Battle.UI.Opening
{
    /// <summary>
    /// Awake fetches this handler with GetComponent, so the attribute makes sure it exists on the
    /// same GameObject.
    /// </summary>
    [RequireComponent(typeof(AnimatorHandler))]
    public class BattleOpeningWindow : GameBehaviour
    {
        #region animation trigger parameter

        /// <summary>
        /// Members are passed to the animator as strings through ToString, so each name must match
        /// an Animator trigger exactly.
        /// </summary>
        private enum _Trigger
        {
            Show,
        }

        #endregion

        #region inspecter property

        [SerializeField]
        Text _selfNameText;

        [SerializeField]
        Text _selfRankingCountText;

        [SerializeField]
        Text _selfTitleText;

        [SerializeField]
        Text _opponentNameText;

        [SerializeField]
        Text _opponentRankingCountText;

        [SerializeField]
        Text _opponentTitleText;

        [SerializeField]
        Text _selfGuardianMainText;

        [SerializeField]
        Text _selfGuardianSubText;

        [SerializeField]
        Text _opponentGuardianMainText;

        [SerializeField]
        Text _opponentGuardianSubText;

        [SerializeField]
        RawImage _selfGuardianImage;

        [SerializeField]
        RawImage _opponentGuardianImage;

        [SerializeField]
        RawImage _selfAllianceSymbolImage;

        [SerializeField]
        RawImage _opponentAllianceSymbolImage;

        [SerializeField]
        RawImage _selfRankIconImage;

        [SerializeField]
        RawImage _opponentRankIconImage;

        [SerializeField]
        GameObject _selfFirstAttackerObject;

        [SerializeField]
        GameObject _opponentFirstAttackerObject;

        [SerializeField]
        GameObject _selfUserContainer;

        /// <summary>
        /// 自分側のランキング表示コンテナ
        /// </summary>
        [SerializeField]
        GameObject _selfRankingContainer;

        [SerializeField]
        GameObject _opponentUserContainer;

        /// <summary>
        /// 対戦相手側のランキング表示コンテナ
        /// </summary>
        [SerializeField]
        GameObject _opponentRankingContainer;

        [SerializeField]
        GameObject _winLoseNumContainer;

        [SerializeField]
        Text _winLoseNumText;

        #endregion

        #region private property

        AnimatorHandler _animatorHandler;

        #endregion

        #region private function

        void Awake()
        {
            // Awake runs on first activation, and Open activates the object before calling Play,
            // so the handler is cached even if the window starts inactive.
            _animatorHandler = GetComponent<AnimatorHandler>();
        }

        #endregion

        #region public function

        /// <summary>
        /// 自分の情報をセット
        /// </summary>
        public void SetSelfUser(BattleUser selfUser, BattleType battleType, bool isViewRanking)
        {
            _selfNameText.text = selfUser.UserName;

            // 闘技場であれば使用衣装のタイトル名は表示しない
            if (battleType == BattleType.ArenaBattle)
            {
                _selfTitleText.text = string.Empty;
            }
            else
            {
                _selfTitleText.text = selfUser.TitleName;
            }

            // ランキングバトルなら（ネット対戦ボタン選択で擬似的なランキングバトルが行われた場合でも）表示する
            // ランクを表示していないのなら枠ごと非表示にする
            if (battleType == BattleType.RankBattle && selfUser.RankId == 101u && isViewRanking)
            {
                // Reached only for rank battles where RankId equals 101 and the caller allows
                // ranking display. A ranking of 0 gives "0", which is swapped for
                // Config.VOID_TEXT; a ranking of 12 is shown as "12".
                string ranking = selfUser.Ranking.Value.ToString();

                if (string.IsNullOrEmpty(ranking) || ranking == "0") {
                    ranking = Model.Config.VOID_TEXT;
                }

                _selfRankingCountText.text = ranking;
            }
            else
            {
                // Hides the whole ranking frame rather than blanking the number. No method here
                // reactivates it, so it stays hidden on this instance for later calls.
                _selfRankingContainer.SetActive(false);
            }

            // The icon is loaded for every battle type and then hidden below for arena battles.
            _selfRankIconImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.RankIcon, selfUser.RankId);

            if (battleType == BattleType.ArenaBattle) {
                _selfRankIconImage.gameObject.SetActive(false);
            }

            // Story battles hide the whole self block, including the name and title set above.
            _selfUserContainer.SetActive(battleType != BattleType.StoryBattle);
        }

        /// <summary>
        /// Mirrors SetSelfUser for the opponent and adds the optional win/loss line. A null
        /// opponent skips every field update, so the texts keep whatever they held before, but the
        /// container is still toggled by battle type.
        /// </summary>
        public void SetOpponentUser(BattleUser opponentUser, BattleType battleType, int winNum, int loseNum, bool isViewRanking, bool shouldShowWinLoseNum)
        {
            // 意図的に消す場合があるので（対人戦）
            if (opponentUser != null) {
                _opponentNameText.text = opponentUser.UserName;

                // 闘技場であれば使用衣装のタイトル名は表示しない
                if (battleType == BattleType.ArenaBattle)
                {
                    _opponentTitleText.text = string.Empty;
                }
                else
                {
                    _opponentTitleText.text = opponentUser.TitleName;
                }

                // ランキングバトルなら（ネット対戦ボタン選択で擬似的なランキングバトルが行われた場合でも）表示する
                // ランクを表示していないのなら枠ごと非表示にする
                if (battleType == BattleType.RankBattle && opponentUser.RankId == 101u && isViewRanking)
                {
                    string ranking = opponentUser.Ranking.Value.ToString();

                    if (string.IsNullOrEmpty(ranking) || ranking == "0") {
                        ranking = Model.Config.VOID_TEXT;
                    }

                    _opponentRankingCountText.text = ranking;
                }
                else
                {
                    _opponentRankingContainer.SetActive(false);
                }

                _opponentRankIconImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.RankIcon, opponentUser.RankId);

                if (battleType == BattleType.ArenaBattle) {
                    _opponentRankIconImage.gameObject.SetActive(false);
                }

                // Visibility follows shouldShowWinLoseNum on each call. The text is rewritten only
                // when it is shown, formatted from the localization key with winNum and loseNum as
                // arguments.
                _winLoseNumContainer.SetActive(shouldShowWinLoseNum);

                if (shouldShowWinLoseNum)
                {
                    _winLoseNumText.text = GameSingleton<LocalizationManager>.Instance.GetText("BATTLE_SCENE_TRIPLE_ELIMINATION_DUEL_WIN_LOSS", winNum, loseNum);
                }
            }

            // This sits outside the null check, so a cleared opponent still shows the container in
            // non-story battles.
            _opponentUserContainer.SetActive(battleType != BattleType.StoryBattle);
        }

        /// <summary>
        /// Loads the big character art and alliance symbol from the model's ids and copies its name
        /// and subname. The self side has no battle-type checks.
        /// </summary>
        public void SetSelfGuardian(GuardianModel selfGuardianModel)
        {
            _selfGuardianImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.CharacterBig, selfGuardianModel.CharacterId);
            _selfAllianceSymbolImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.AllianceSymbol, selfGuardianModel.AllianceId);
            _selfGuardianMainText.text = selfGuardianModel.Name;
            _selfGuardianSubText.text = selfGuardianModel.SubName;
        }

        /// <summary>
        /// For the override parameters, an alliance id of 0 or a null/empty name means the model's
        /// value is used. For example, opotionalEnemyAllianceId 7 with an empty name shows alliance
        /// 7's symbol with the model's name and subname. The character art always comes from the
        /// model's CharacterId.
        /// </summary>
        public void SetOpponentGuardian(GuardianModel opponentGuardianModel, uint opotionalEnemyAllianceId, string opotionalEnemyName)
        {
            uint enemyAllianceId = opponentGuardianModel.AllianceId;
            if (opotionalEnemyAllianceId != 0)
            {
                enemyAllianceId = opotionalEnemyAllianceId;
            }


            string guardianName = opponentGuardianModel.Name;
            string guardianSubName = opponentGuardianModel.SubName;

            if (!string.IsNullOrEmpty(opotionalEnemyName))
            {
                guardianName = opotionalEnemyName;
                // A replacement name clears the subname so that the model's subname is not paired
                // with a different name.
                guardianSubName = string.Empty;
            }
            _opponentGuardianImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.CharacterBig, opponentGuardianModel.CharacterId);
            _opponentAllianceSymbolImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.AllianceSymbol, enemyAllianceId);
            _opponentGuardianMainText.text = guardianName;
            _opponentGuardianSubText.text = guardianSubName;
        }

        public void Open(Action<string> nextCallback, Action endCallback)
        {
            // Activation comes first so that Awake has run before Play. nextCallback receives the
            // string key that the handler passes at the animation's next point.
            gameObject.SetActive(true);
            _animatorHandler.Play(_Trigger.Show.ToString(), nextCallback, endCallback, false);
        }

        public void ShowAttackerSide(bool isSelfFirstAttacker) {
            // Only the chosen marker is activated; the other side's marker is never turned off
            // here.
            var attackerSideObject = isSelfFirstAttacker ? _selfFirstAttackerObject : _opponentFirstAttackerObject;
            attackerSideObject.SetActive(true);
        }

        #endregion
    }
}
