using System.Collections.Generic;

/// <summary>
/// マスターデータレポジトリ
/// </summary>
/// <typeparam name="TModel">取り扱うモデルクラス</typeparam>
public interface IMasterDataRepository<TModel>
{
    /// <summary>
    /// 指定のid番目のマスターデータを取得
    /// </summary>
    TModel CreateById(uint id);

    /// <summary>
    /// 全てのマスターデータを取得
    /// </summary>
    List<TModel> CreateAll();
}
