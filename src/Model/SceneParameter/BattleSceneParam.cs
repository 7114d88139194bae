/*
 * Carries everything the battle scene needs to start a match: the battle type, each side's user
 * id, cards, HP, names, titles, rank, random value, rate, ranking, guardian and win/loss counts,
 * plus who attacks first. The constructor fills the per-player data and stamps the creation time.
 * Optional setup such as background, title text, AI logic, story stage, CPU model, forced CPU
 * mode, starting mana with card placement, and event match id goes through separate setters after
 * construction. Each setter only overwrites its own fields, so they can be called in any order
 * before the scene reads them.
 */
using System;
using System.Collections.Generic;
using Mana.Framework.GameComponent;
using Mana.GameComponent;
using Mana.Library;
using Mana.Model.Battle;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.Story;

namespace Mana.Model.SceneParameter
{
    /// <summary>
    /// Scene parameter for a match; the base SceneParam also carries the tutorial step.
    /// </summary>
    public class BattleSceneParam : SceneParam
    {

        /// <summary>
        /// Leaves every field at its default (zeros, nulls, false). A scene that receives this
        /// instance has no players or cards set.
        /// </summary>
        public BattleSceneParam()
        {
        }

        /// <summary>
        /// Self and opponent arguments are stored field by field without checks, so null card
        /// arrays or guardians pass straight through. The two Ranking arguments are optional and
        /// stay null when omitted.
        /// </summary>
        public BattleSceneParam(BattleType battleType, uint selfUserId, uint opponentUserId, uint[] selfCardIs, uint[] opponentCardIds, Guardian selfGuardian, Guardian opponentGuardian, int selfHp, int opponentHp,
            string selfUserName, string opponentUserName, string selfTitleName, string opponentTitleName, uint selfRankId, uint opponentRankId, int selfInternalRandom, int opponentInternalRandom, int selfWinNum, int selfLoseNum, int opponentWinNum, int opponentLoseNum, uint firstAttackerUserId, 
            Rate selfRate, Rate opponentRate, Ranking selfRanking = null, Ranking opponentRanking = null)
        {
            // パラメータ初期値のセット
            Type = battleType;
            SelfUserId = selfUserId;
            // The array is stored by reference, so a later change to the caller's array shows up
            // here too; the same holds for OpponentCardIds.
            SelfCardIds = selfCardIs;
            SelfHp = selfHp;
            SelfUserName = selfUserName;
            SelfTitleName = selfTitleName;
            SelfRankId = selfRankId;
            // A caller passes 0 to ask for a generated value. UnityEngine.Random.value in [0, 1]
            // is scaled by Int32.MaxValue; for example, 0.5 gives about 1073741823. Any non-zero
            // argument is kept as given, so a replay or sync can pass the same value back in.
            SelfInternalRandom = selfInternalRandom != 0 ? selfInternalRandom : (int)(UnityEngine.Random.value * Int32.MaxValue);
            SelfGuardian = selfGuardian;
            SelfRate = selfRate;
            SelfRanking = selfRanking;
            // Starting mana is zero for both sides until SetInitialMana sets it.
            SelfInitialMana = 0;
            SelfInitialMaxMana = 0;
            SelfWinNum = selfWinNum;
            SelfLoseNum = selfLoseNum;

            OpponentUserId = opponentUserId;
            OpponentCardIds = opponentCardIds;
            OpponentHp = opponentHp;
            OpponentUserName = opponentUserName;
            OpponentTitleName = opponentTitleName;
            OpponentRankId = opponentRankId;
            // Same substitution as for the self side: 0 means generate, and any other value is
            // kept.
            OpponentInternalRandom = opponentInternalRandom != 0 ? opponentInternalRandom : (int)(UnityEngine.Random.value * Int32.MaxValue);
            OpponentGuardian = opponentGuardian;
            OpponentRate = opponentRate;
            OpponentRanking = opponentRanking;
            OpponentInitialMana = 0;
            OpponentInitialMaxMana = 0;
            OpponentWinNum = opponentWinNum;
            OpponentLoseNum = opponentLoseNum;

            FirstAttackerUserId = firstAttackerUserId;

            // Captured once, when the parameters are built, from TimeManager's JST clock, not when
            // the battle ends.
            CreatedAt = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
        }

        /// <summary>
        /// バトルタイプ
        /// </summary>
        public BattleType Type { get; private set; }

        /// <summary>
        /// デッキID
        /// </summary>
        public uint UserDeckId { get; private set; }

        /// <summary>
        /// 自身のユーザーID
        /// </summary>
        public uint SelfUserId { get; private set; }

        /// <summary>
        /// 自身のガーディアンID
        /// </summary>
        public uint SelfGuardianId { get; private set; }

        /// <summary>
        /// 自身のカードID一覧
        /// </summary>
        public uint[] SelfCardIds { get; private set; }

        /// <summary>
        /// 自身の体力
        /// </summary>
        public int SelfHp { get; private set; }

        /// <summary>
        /// 自身のユーザー名
        /// </summary>
        public string SelfUserName { get; private set; }

        /// <summary>
        /// 自身の所持称号
        /// </summary>
        public string SelfTitleName { get; private set; }

        /// <summary>
        /// 自身のランクID
        /// </summary>
        public uint SelfRankId { get; private set; }

        /// <summary>
        /// 自身の内部乱数
        /// </summary>
        public int SelfInternalRandom { get; private set; }

        /// <summary>
        /// 自身のレート情報
        /// </summary>
        public Rate SelfRate { get; private set; }

        /// <summary>
        /// 自身のランキング情報
        /// </summary>
        public Ranking SelfRanking { get; private set; }

        /// <summary>
        /// 自身のセットガーディアン
        /// </summary>
        public Guardian SelfGuardian { get; private set; }

        /// <summary>
        /// 自身の初期マナ
        /// </summary>
        public int SelfInitialMana { get; private set; }

        /// <summary>
        /// 自身の初期最大マナ
        /// </summary>
        public int SelfInitialMaxMana { get; private set; }

        /// <summary>
        /// 自身ユーザーの勝利数。対戦が終了した時点の値であること
        /// </summary>
        public int SelfWinNum { get; private set; }

        /// <summary>
        /// 自身ユーザーの敗北数。対戦が終了した時点の値であること
        /// </summary>
        public int SelfLoseNum { get; private set; }

        /// <summary>
        /// 対戦相手のユーザーID
        /// </summary>
        public uint OpponentUserId { get; private set; }

        /// <summary>
        /// 対戦相手のガーディアンID
        /// </summary>
        public uint OpponentGuardianId { get; private set; }

        /// <summary>
        /// 対戦相手のカードID一覧
        /// </summary>
        public uint[] OpponentCardIds { get; private set; }

        /// <summary>
        /// 対戦相手の体力
        /// </summary>
        public int OpponentHp { get; private set; }

        /// <summary>
        /// 対戦相手のユーザー名
        /// </summary>
        public string OpponentUserName { get; private set; }

        /// <summary>
        /// 対戦相手の所持称号
        /// </summary>
        public string OpponentTitleName { get; private set; }

        /// <summary>
        /// 対戦相手のランクID
        /// </summary>
        public uint OpponentRankId { get; private set; }

        /// <summary>
        /// 対戦相手の内部乱数
        /// </summary>
        public int OpponentInternalRandom { get; private set; }

        /// <summary>
        /// 対戦相手のレート情報
        /// </summary>
        public Rate OpponentRate { get; private set; }

        /// <summary>
        /// 対戦相手のランキング情報
        /// </summary>
        public Ranking OpponentRanking { get; private set; }

        /// <summary>
        /// 対戦相手のセットガーディアン
        /// </summary>
        public Guardian OpponentGuardian { get; private set; }

        /// <summary>
        /// 対戦相手の初期マナ
        /// </summary>
        public int OpponentInitialMana { get; private set; }

        /// <summary>
        /// 対戦相手ユーザーの勝利数。対戦が終了した時点の値であること
        /// </summary>
        public int OpponentWinNum { get; private set; }

        /// <summary>
        /// 対戦相手ユーザーの敗北数。対戦が終了した時点の値であること
        /// </summary>
        public int OpponentLoseNum { get; private set; }

        /// <summary>
        /// 対戦相手の初期最大マナ
        /// </summary>
        public int OpponentInitialMaxMana { get; private set; }

        /// <summary>
        /// 先行プレイヤーのユーザーID。０の場合はランダム決定
        /// </summary>
        public uint FirstAttackerUserId { get; private set; }

        /// <summary>
        /// CPUの対戦用モデル
        /// </summary>
        public CpuBattleModel CpuBattleModel { get; private set; }

        /// <summary>
        /// ストーリーバトルのステージモデル
        /// </summary>
        public StoryStage StoryStage { get; private set; }

        /// <summary>
        /// CPUプレイヤーを強制的に生成するか
        /// </summary>
        public bool ForceCPUMode { get; private set; }

        /// <summary>
        /// 背景ID。0は存在しない背景なので親で扱ってくれる
        /// </summary>
        public uint BackgroundId { get; private set; }

        /// <summary>
        /// 背景BGM名。空文字はBGM再生なしなので親で扱ってくれる
        /// </summary>
        public string BgmName { get; private set; }

        /// <summary>
        /// バトルタイトルの名前
        /// </summary>
        public string BattleName { get; private set; }

        /// <summary>
        /// バトルタイトルのサブ文言
        /// </summary>
        public string BattleSubName { get; private set; }

        /// <summary>
        /// 対戦相手のAIロジック指定
        /// </summary>
        public AILogicType AILogicType { get; private set; }

        /// <summary>
        /// 対戦相手に指定するAIロジックのID
        /// </summary>
        public uint AILogicId { get; private set; }
    
        /// <summary>
        /// カードの配置が指定された時のカードの配置リスト
        /// </summary>
        public List<InitPlacementModel> InitPlacementList { get; set; }

        /// <summary>
        /// facebookのシェア拡散文章に使われる時間
        /// </summary>
        public DateTime CreatedAt { get;private set; }

        /// <summary>
        /// 対戦ミッションのマッチIDを設定
        /// </summary>
        public uint EventMatchId { get; private set; }

        /// <summary>
        /// 背景IDとBGM名をセットする
        /// </summary>
        /// <param name="backgroundId"></param>
        /// <param name="bgmName"></param>
        public void SetBackground(uint backgroundId, string bgmName)
        {
            // Stored as given. The property comments say the receiving scene handles id 0 and an
            // empty BGM name.
            this.BackgroundId = backgroundId;
            this.BgmName = bgmName;
        }

        /// <summary>
        /// バトルタイトルを設定する
        /// </summary>
        /// <param name="battleName"></param>
        /// <param name="battleSubName"></param>
        public void SetBattleTitle(string battleName, string battleSubName)
        {
            // Sets the main title and the sub text together; pass both each time, because a call
            // replaces both.
            this.BattleName = battleName;
            this.BattleSubName = battleSubName;
        }

        /// <summary>
        /// 対戦相手のAIロジック指定とロジックのID設定する
        /// </summary>
        public void SetAILogic(AILogicType aiLogicType, uint aiLogicId)
        {
            // Type and id are set as a pair so the opponent's AI choice can't be half-updated.
            this.AILogicType = aiLogicType;
            this.AILogicId = aiLogicId;
        }
    
        /// <summary>
        /// ストーリー情報のセット
        /// </summary>
        /// <param name="storyStage"></param>
        public void SetStoryInfo(StoryStage storyStage)
        {
            // Only stores the stage reference; it does not copy the stage's CPU model or
            // placements into this object's own CpuBattleModel or InitPlacementList.
            this.StoryStage = storyStage;
        }

        /// <summary>
        /// CPU強制モードを変更する
        /// </summary>
        /// <param name="forceCpuMode"></param>
        public void ChangeForceCPUMode(bool forceCpuMode)
        {
            // Any caller can switch the flag back and forth; the last call before the scene reads
            // it wins.
            this.ForceCPUMode = forceCpuMode;
        }

        /// <summary>
        /// cpu対戦用モデル設定をする
        /// </summary>
        /// <param name="cpuBattleModel"></param>
        public void SetCpuBattleModel(CpuBattleModel cpuBattleModel)
        {
            // Replaces any CPU model set before; passing null clears it.
            this.CpuBattleModel = cpuBattleModel;
        }

        /// <summary>
        /// 対戦の初期マナ設定する
        /// </summary>
        public void SetInitialMana(int selfMana, int selfMaxMana, int opponentMana, int opponentMaxMana, List<InitPlacementModel> initPlacementList)
        {
            // All four mana values and the placement list are written at once. A later call
            // replaces the whole list, and InitPlacementList can also be set directly through its
            // public setter.
            this.SelfInitialMana = selfMana;
            this.SelfInitialMaxMana = selfMaxMana;
            this.OpponentInitialMana = opponentMana;
            this.OpponentInitialMaxMana = opponentMaxMana;
            this.InitPlacementList = initPlacementList;
        }
        
        /// <summary>
        /// 対戦ミッションのマッチIDを設定します
        /// </summary>
        /// <param name="eventMatchId"></param>
        public void SetEventMatchId(uint eventMatchId)
        {
            // Stays 0 unless this is called.
            EventMatchId = eventMatchId;
        }
    }
}
