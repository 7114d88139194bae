/*
 * Holds the repositories and the profile service that gacha code needs, and answers the player's
 * current gem, dust, coin and ticket counts. Initialize must run before any getter, since every
 * property is null until then. Dust and coin come from a freshly built user profile on each call.
 * Gems come from the virtual currency repository and tickets from user items.
 */
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;

namespace Mana.Service.Gacha
{
    /// <summary>
    /// ガチャに関連するサービスを管理するクラス。
    /// </summary>
    public class GachaServiceManager
    {
        /// <summary>
        /// ユーザー情報管理サービス
        /// </summary>
        public UserProfileService UserProfileService { get; private set; }

        /// <summary>
        /// ガチャ演出リポジトリ
        /// </summary>
        public GachaAnimationLotRepository GachaAnimationLotRepository { get; private set; }

        /// <summary>
        /// ガチャピックアップカードリポジトリ
        /// </summary>
        public GachaFeatureCardRepository GachaFeatureCardRepository { get; private set; }

        /// <summary>
        /// ガチャ詳細リポジトリ
        /// </summary>
        public GachaHallRepository GachaHallRepository { get; private set; }

        /// <summary>
        /// ユーザー所有アイテムリポジトリ
        /// </summary>
        public UserItemRepository UserItemRepository { get; private set; }

        /// <summary>
        /// ユーザー情報リポジトリ
        /// </summary>
        public UserProfileRepository UserProfileRepository { get; private set; }

        /// <summary>
        /// ユーザー仮想通貨リポジトリ
        /// </summary>
        public UserVirtualCurrencyRepository UserVirtualCurrencyRepository { get; private set; }

        /// <summary>
        /// ユーザー実行ガチャ情報リポジトリ
        /// </summary>
        public UserExecutedGachaRepository UserExecutedGachaRepository { get; private set; }

        /// <summary>
        /// ユーザー時限ガチャ情報リポジトリ
        /// </summary>
        public UserTimeLimitedSaleGachaRepository UserTimeLimitedSaleGachaRepository { get; private set; }

        /// <summary>
        /// 各サービスを初期化する。
        /// </summary>
        public void Initialize()
        {
            this.UserProfileService = new UserProfileService();
            UserProfileRepository = new UserProfileRepository();

            // The gacha hall repository is obtained through GetRepository, whereas the others are
            // created with new.
            GachaHallRepository = GachaHallRepository.GetRepository();
            GachaFeatureCardRepository = new GachaFeatureCardRepository();
            GachaAnimationLotRepository = new GachaAnimationLotRepository();

            UserVirtualCurrencyRepository = new UserVirtualCurrencyRepository();
            UserItemRepository = new UserItemRepository();

            UserExecutedGachaRepository = new UserExecutedGachaRepository();
            UserTimeLimitedSaleGachaRepository = new UserTimeLimitedSaleGachaRepository();
        }

        /// <summary>
        /// 現在のジェム数を取得
        /// </summary>
        /// <returns>ジェム数</returns>
        public int GetUserGem()
        {
            // Reads the balance of the currency record fetched for the fixed ID in the call.
            return this.UserVirtualCurrencyRepository.Get(100u).Balance;
        }

        /// <summary>
        /// 現在のダスト数を取得
        /// </summary>
        /// <returns>ダスト数</returns>
        public int GetUserDust()
        {
            // Each call builds the current profile again, so dust and coin read in two calls come
            // from two separate loads.
            return this.UserProfileService.CreateCurrentUserProfile().UserProfileModel.DustNum;
        }

        /// <summary>
        /// 現在のコイン数を取得
        /// </summary>
        /// <returns>コイン数</returns>
        public int GetUserCoin()
        {
            return this.UserProfileService.CreateCurrentUserProfile().UserProfileModel.CoinNum;
        }

        /// <summary>
        /// 現在のチケット数を取得
        /// </summary>
        /// <returns>チケット数</returns>
        public int GetUserTicket(uint gachaHallId)
        {
            // Tickets are user items whose item ID is the gacha hall ID.
            var model = UserItemRepository.CreateByItemId(gachaHallId);

            if (model == null)
            {
                // With no item record the player holds no tickets, so 0 is returned instead of
                // failing.
                return 0;
            }
            return model.Num;
        }
    }
}
