/*
 * Central table of game-wide constants: deck, battle, timing, rank, reward item, text key, storage
 * and error code values, with nested classes grouping them further by area. Most values are static
 * readonly fields, and other code such as the ranking reward classes reads them directly.
 */
using System.Collections.Generic;

namespace Mana.Model
{
    /// <summary>
    /// Every member is static and is reached through the class name, as in Config.SRANK_ID.
    /// </summary>
    public class Config
    {
        public static readonly int MAX_DECK_NUM = 15;
        public static readonly int VALID_DECK_CARD_NUM = 30;
        public static readonly int MAX_DECK_CARD_NUM = 50;
        public static readonly int INITIAL_LIFE = 20;               // 初期ライフ
        public static readonly int INITIAL_MANA = 1;                // 初期マナ
        public static readonly int MAX_MANA = 10;                   // 最大マナ
        public static readonly int INCREMENTAL_MAX_MANA = 1;        // ターン終了ごとにマナが増加する値
        public static readonly string LOCALIZATION_TEXT_DIR_PATH = "Texts";
        public static readonly int MAX_HAND_CARD_NUM = 8;           // 最大手札数
        public static readonly uint INITIAL_CARD_NUM = 3;     // 最初に引くカード枚数
        public static readonly int FIELD_CARD_ROW = 2;              // フィールドの行
        public static readonly int FIELD_CARD_COLUMN = 3;           // フィールドの列
        /// <summary>
        /// Static field initializers run in declaration order, so this line must stay below
        /// FIELD_CARD_ROW and FIELD_CARD_COLUMN. With the current values it is 2 × 3 = 6, but
        /// placed above them it would read both as 0 and become 0.
        /// </summary>
        public static readonly int FIELD_CARD_NUM = FIELD_CARD_ROW * FIELD_CARD_COLUMN;     // フィールドカード最大数
        public static readonly int MAX_PLAYER_NUM = 2;              // 対戦人数
        public static readonly int VS_CPU_PLAYER_NUM = 1;           // CPU対戦時の敵の数
        public static readonly int HERO_POWER_MANA = 2;             // 英雄の力発動に必要なマナ
        public static readonly float ALLOTTED_TIME = 90;            // 制限時間
        public static readonly float MAX_TIME_BAR_ANGLE = 180;      // 最大角度
        public static readonly float WARNING_TIME_BAR_ANGLE = 120;  // Warmingカラーに変わる角度
        public static readonly float TURN_GAUGE_ADJUST_THRESHOLD = 0.2f; // ターンゲージ調整をしない閾値
        public static readonly int TURN_GAUGE_ADJUST_CHECK_INTERVAL = 1;  // ターンゲージ調整チェックの間隔
        public static readonly float MULLIGAN_SECONDS = 30;         // マリガン秒数
        public static readonly int MULLIGAN_WARNING_SEC = 20;       // マリガンカウント警告表示開始秒数
        public static readonly float LONG_TAP_DURATION = 0.5f;      // ロングタップ継続秒数
        public static readonly int NO_CARD_IN_LIBRARY = 0;          // ライブラリにカードがない
        public static readonly int MIN_MANA_CURVE_RANGE = 0;        // マナカーブ判定の下限値
        public static readonly int MAX_MANA_CURVE_RANGE = 7;        // マナカーブ判定の上限値
        public static readonly int WIN_STAR_NUM = 1;                // 勝利時の基礎ランクポイント
        public static readonly int LOSE_STAR_NUM = 1;               // 敗北時の基礎ランクポイント
        public static readonly int WIN_BONUS_STAR_NUM = 1;          // 連続勝利のボーナスランクポイント
        /// <summary>
        /// Following the labels, rank ids rise as rank falls: S is 101, A is 103, B+ is 104, D is
        /// 109 and the default G rank is 115. RankMatchRankingReward compares rank ids with &lt;=
        /// on this basis and treats SRANK_ID as the one rank with ordered ranking bands.
        /// </summary>
        public static readonly uint SRANK_ID = 101;                 // Sランク
        public static readonly uint ARANK_ID = 103;                 // Aランク
        public static readonly uint BPLUSRANK_ID = 104;             // B+ランク
        public static readonly uint DRANK_ID = 109;                 // Dランク
        public static readonly uint DEFAULT_RANK_ID = 115;          // Gランク

        public static readonly uint LARGE_DAMAGE_VALUE = 6;         // 自動応答時の大ダメージ量
        public static readonly uint MIDDLE_DAMAGE_VALUE = 4;        // 自動応答時の中ダメージ量
        public static readonly uint SMALL_DAMAGE_VALUE = 3;         // 自動応答時の小ダメージ量
        public static readonly int CRISIS_HP_VALUE_RATE = 25;       // HPバー表示用の危機的状況となる値
        public static readonly uint POST_ATTACKER_BONUS_CARD_ID = 1711040;

        public static readonly float THINKING_AUTO_CHAT_THREASHOLD = 15;    // プレイヤーがオートチャットを有効化する思考時間閾値
        public static readonly uint SUMMONING_SICKNESS_TURN_THRESHOLD = 1;    // 召喚酔いを起こさないターン数閾値

        public static readonly uint DEFAULT_BATTLE_BACKGROUND_ID = 200701;    // 未指定のときに使う戦闘用背景画像のID
        public static readonly string DEFAULT_BATTLE_BGM_NAME = "bgm_btl_rankmid";     // 未指定のときに使う戦闘用BGMの名前

        /// <summary>
        /// Both caps are 999,999,999, which is under int.MaxValue (2,147,483,647), so the caps
        /// themselves fit in int with room to spare.
        /// </summary>
        public static readonly int MAX_DUST_NUM = 999999999; // ダスト上限値
        public static readonly int MAX_ARENA_CHIP_NUM = 999999999; // アリーナチップ上限値

        public static readonly uint BASIC_EXPANSION_ID = 2000010; // 基本弾ID
        public static readonly uint REWARD_EXPANSION_ID = 2000020; // リワード弾ID
        /// <summary>
        /// uint.MaxValue stands for all expansions at once, so it must never be given to a single
        /// real expansion.
        /// </summary>
        public static readonly uint ALL_EXPANSION_ID = uint.MaxValue; // 全弾指定ID

        public static readonly uint DEFAULT_NAVIGATION_CHARA_ID = 990001;   // ナビゲーション表示時のデフォルトキャラクターのID
        public static readonly uint SMILED_NAVIGATION_CHARA_ID = 990006;    // 笑顔キャラ

        public static readonly uint GEM_ITEM_IMAGE_ID = 1;          //ジェム
        public static readonly uint DUST_ITEM_IMAGE_ID = 2;         //ダスト
        public static readonly uint TITLE_ITEM_IMAGE_ID = 3;        //称号
        public static readonly uint COIN_ITEM_IMAGE_ID = 8;         //コイン
        public static readonly uint DEFAULT_GACHA_TICKET_ITEM_IMAGE_ID = 9;  //デフォルトのガチャチケット
        public static readonly uint ARENA_CHIP_ITEM_IMAGE_ID = 10;          //アリーナチップ
        /// <summary>
        /// RankingReward.GetRewardModelList treats any item type at or above 20000 as a ticket item
        /// id rather than a RewardType value.
        /// </summary>
        public static readonly uint TICKET_ITEM_THRESHOLD = 20000;  //チケットと識別のための閾値

        public static readonly string GEM_TEXT_KEY = "COMMON_ITEM_GEM"; //ジェムのテキストキー
        public static readonly string COIN_TEXT_KEY = "COMMON_ITEM_COIN"; //コインのテキストキー
        public static readonly string DUST_TEXT_KEY = "COMMON_ITEM_DUST"; //ダストのテキストキー
        public static readonly string TICKET_TEXT_KEY = "COMMON_ITEM_GACHA_TICKET"; //ガチャチケットのテキストキー
        public static readonly string ARENA_CHIP_TEXT_KEY = "COMMON_ITEM_ARENA_CHIP"; //アリーナチップのテキストキー

        public static readonly string COMMON_CARD_TEXT_KEY = "COMMON_CARD_NAME_COMMON"; //Nレアカードのテキストキー
        public static readonly string RARE_CARD_TEXT_KEY = "COMMON_CARD_NAME_RARE"; //Rレアカードのテキストキー
        public static readonly string EPIC_CARD_TEXT_KEY = "COMMON_CARD_NAME_EPIC"; //SRレアカードのテキストキー
        public static readonly string LEGENDARY_CARD_TEXT_KEY = "COMMON_CARD_NAME_LEGENDARY"; //SSRレアカードのテキストキー

        public static readonly string GOLDEN_COMMON_CARD_TEXT_KEY = "COMMON_CARD_NAME_COMMON_GOLDEN"; //金Nレアカードのテキストキー
        public static readonly string GOLDEN_RARE_CARD_TEXT_KEY = "COMMON_CARD_NAME_RARE_GOLDEN"; //金Rレアカードのテキストキー
        public static readonly string GOLDEN_EPIC_CARD_TEXT_KEY = "COMMON_CARD_NAME_EPIC_GOLDEN"; //金SRレアカードのテキストキー
        public static readonly string GOLDEN_LEGENDARY_CARD_TEXT_KEY = "COMMON_CARD_NAME_LEGENDARY_GOLDEN"; //金SSRレアカードのテキストキー

        public static readonly string BATTLE_INIT_TOUCH_GUARD_KEY = "BattleInit";  // 戦闘初期化時のタッチガードキー
        public static readonly string STORY_RELEASE_TOUCH_GUARD_KEY = "StoryRelease";   // 紹介ストーリー解放時のタッチガードキー

        public static readonly string SAVE_AUDIO_ASSET_VERSION_KEY = "SAVE_AUDIO_ASSET_VERSION";   // オーディオバージョン保存用キー
        public static readonly string SAVE_MOVIE_ASSET_VERSION_KEY = "SAVE_MOVIE_ASSET_VERSION";   // 動画バージョン保存用キー


        /// <summary>
        /// PastRankingView stores this dash in place of the rating for rank matches that are not
        /// ELO-based.
        /// </summary>
        public static readonly string VOID_TEXT = "-"; // 空白を表示するときに使う文字列

        public static readonly uint RANKING_REWARD_EXPIRED_DAYS = 30;   // ランキング報酬受取の期限（日数）


        /// <summary>
        /// Indexing these dictionaries with any key other than "RankBattle" or "EventBattle" throws
        /// KeyNotFoundException, while TryGetValue returns false instead.
        /// </summary>
        public static readonly Dictionary<string, int> BATTLE_TYPE_TO_TOP_IPP_NUM = new Dictionary<string, int>
        {
            {"RankBattle", 50},    // ランクマッチランキング基本値
            {"EventBattle", 10},    // イベント周回ランキング基本値
        };                                                      // 各バトルランキングのトップランキング基本値
        /// <summary>
        /// Both battle types start from page 1.
        /// </summary>
        public static readonly Dictionary<string, int> BATTLE_TYPE_TO_TOP_PAGE_NUM = new Dictionary<string, int>
        {
            {"RankBattle", 1},  // ランクマッチランキング基本値
            {"EventBattle", 1},  // イベント周回ランキング基本値
        };                                                     // 各バトルランキングのトップページ番号基本値

        public static readonly int ASSET_BUNDLE_DOWNLOAD_RETRY_NUM = 15; // AssetBundleダウンロードのリトライ数
        /// <summary>
        /// LogType is the nested enum declared at the end of this class, and None is its first
        /// member, with value 0.
        /// </summary>
        public static readonly LogType LOG_TYPE = LogType.None; // アプリケーションログタイプ

        public static readonly List<uint> INITIAL_USABLE_GUARDIAN_ID_LIST = new List<uint> { 102, 201, 302, 403, 501 };   // 初期配布ガーディアンのID


        public static readonly uint ALLIANCE_TITANS_ID = 6;  // タイタンズ
        public static readonly uint ALLIANCE_NEUTRAL_ID = 7; // ニュートラル

        public static readonly string CrittercismAppID = "YOUR_CRITTERCISM_APP_ID"; //Crittercismアプリ識別コード

        //試合結果ログ送信用情報
        public static readonly string BATTLE_CACHE_KEY = "BattleCache";
        /// <summary>
        /// AES sizes are given in bits: the 128-bit block is 16 bytes, and a key size of 256
        /// selects AES-256.
        /// </summary>
        public static readonly int BATTLE_CACHE_AES_BLOCK_SIZE = 128;
        public static readonly int BATTLE_CACHE_AES_KEY_SIZE = 256;
        public static readonly string BATTLE_CACHE_AES_IV = "YOUR_AES_IV_0000";
        public static readonly string BATTLE_CACHE_AES_KEY = "YOUR_AES_KEY_000";

		/// <summary>
		/// RANK_ID_G and RANK_ID_S are const rather than static readonly, so they can serve as
		/// switch case labels, and their values are copied into calling assemblies at compile time.
		/// </summary>
		public class RankMatch
		{
			public static readonly uint INITIAL_ELO_RATE = 1500; // affects only ranking in ELO RankMatch
			public static readonly uint RANK_MATCH_ID_2017_08 = 10022;
			public static readonly uint RANK_MATCH_ID_2017_11 = 10025;
			public const uint RANK_ID_G = 115;
			public const uint RANK_ID_S = 101;
		}

        public class URL
        {
            public static readonly string EULA_EN = "http://legal.example/legal/EULA.html"; // EULA（利用規約・英語）
            public static readonly string PP_EN = "http://legal.example/legal/PP.html"; // PP（プライバシーポリシー・英語）

            public static readonly string EULA_PP_EN = "http://legal.example/legal/";	// EULA・PP（英語）用のアドレス
		}

        public class Arena
        {
            /// <summary>
            /// Following the labels, win streaks are recorded up to 10 and loss streaks up to 3,
            /// and entry costs 100 arena chips.
            /// </summary>
            public static readonly int WIN_COUNT_CAP = 10;  // 連勝記録上限
            public static readonly int LOSE_COUNT_CAP = 3; // 連敗記録上限
            public static readonly int ARENA_CHIP_ENTRY_FEE = 100; // 参加費
            public static readonly int MAX_CHALLENGE_HISTORY_NUM = 30;  // 対戦履歴最大件数
        }

        public class Card
        {
            public static uint INVISIBLE_TRIBE_ID = 999;

            /// <summary>
            /// Rarity runs from 1 (basic) to 5 (SSR), and values 2 to 5 pair with the COMMON, RARE,
            /// EPIC and LEGENDARY card text keys above.
            /// </summary>
            public class Rarity
            {
                public static readonly uint BASIC = 1;// basic card
                public static readonly uint COMMON = 2;// Nカード
                public static readonly uint RARE = 3;// Rカード
                public static readonly uint EPIC = 4;// SRカード
                public static readonly uint LEGENDARY = 5;// SSRカード
            }

            public class Cost
            {
                public static readonly uint LIGHT_UNIT_COST_THRESHOLD = 3;
                public static readonly uint MEDIUM_UNIT_COST_THRESHOLD = 5;
            }

            /// <summary>
            /// Starting values of three id ranges spaced 1000 apart, for the first attacker, the
            /// last attacker and CPU dummies.
            /// </summary>
            public class SequentialID
            {
                public static readonly uint FIRST_ATTACK_USER_START_ID = 1000;
                public static readonly uint LAST_ATTACK_USER_START_ID = 2000;
                public static readonly uint CPU_DUMMY_START_ID = 3000;
            }
        }

        /// <summary>
        /// Keys for values kept under HeapManager; whatever stores and reads a value must use the
        /// same string.
        /// </summary>
        public class HeapManager
        {
            public static readonly string IS_VS_MODE = "IsVSMode";
            public static readonly string JOINED_USER_COLLECTION = "BattleScene.JoinedUserCollection";
            public static readonly string RANDOM_SEED = "RandomSeed";
        }

        public class Job
        {
            public static readonly string ASSET_BUNDLE_DOWNLOAD = "AssetBundleDownload";
        }

        /// <summary>
        /// Codes run from 1001 to 1011 in one sequence. RankingReward passes UNEXPECTED_VALUE
        /// (1010) to its assertion when an item entry carries a card type.
        /// </summary>
        public class ErrorCode
        {
            public static readonly int INVALID_PARAMETERS = 1001;
            public static readonly int JSON_PARSE_ERROR = 1002;
            public static readonly int KEY_NOT_FOUND = 1003;
            public static readonly int IS_NOT_NULL = 1004;
            public static readonly int IS_NOT_INITIALIZED = 1005;
            public static readonly int IS_NULL = 1006;
            public static readonly int OBSOLETED_API = 1007;
            public static readonly int NOT_IMPLEMENTED = 1008;
            public static readonly int INVALID_METHOD_CALL = 1009;
            public static readonly int UNEXPECTED_VALUE = 1010;
            public static readonly int INFINITE_LOOP = 1011;
        }

        public class Language
        {
            public static readonly uint JAPANESE_ID = 1;
            public static readonly uint ENGLISH_ID = 2;

            /// <summary>
            /// The initializer reads JAPANESE_ID and ENGLISH_ID, which must stay declared above so
            /// they are set before the dictionary is built; it maps 1 and 2 to language name text
            /// keys.
            /// </summary>
            public static readonly Dictionary<uint, string> ID_TO_TEXT_KEY = new Dictionary<uint, string>
            {
                { JAPANESE_ID, "COMMON_LANGUAGE_JAPANESE" },
                { ENGLISH_ID, "COMMON_LANGUAGE_ENGLISH" }
            };
        }

        public class Inventory
        {
            public static readonly int CLOSED_AT_LIMIT_DAYS = 100;    // クローズ可能期間（クローズ猶予）
            public static readonly int FORCE_CLOSED_AT_DATE = 30; // クローズ期間
        }

        /// <summary>
        /// None has value 0 and Console has value 1, and LOG_TYPE selects None.
        /// </summary>
        public enum LogType
        {
            None,
            Console,
        }
    }
}
