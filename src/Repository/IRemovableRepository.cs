/*
 * Repositories implementing this clear every entry inside a caller-supplied transaction.
 */
using MIDEFEN.Repository;

namespace Mana.Repository
{
    /// <summary>
    /// リポジトリデータ削除機能
    /// </summary>
    public interface IRemovableRepository
    {
        void RemoveAllEntry(StorableDaoTransaction tx);
    }
}
