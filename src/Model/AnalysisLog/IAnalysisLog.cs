/*
 * Log entry contract with a validity check, ToLtsv text output and a write-only indexer that sets
 * values by string key.
 */
namespace Mana.Model.AnalysisLog
{
    public interface IAnalysisLog : TeldaRel.HadoopLog.IHadoopLog
    {
        /// <summary>
        /// 正しく実装できているかどうか.
        /// </summary>
        /// <returns></returns>
        bool IsValid();


        string ToLtsv();

        object this[string key] { set; }
    }
}
