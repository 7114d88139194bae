/*
 * Error code value type whose Value string identifies an error's source. The formats are S plus a
 * Sakasho error id number, D plus a TeldaRel error code string, DA plus a TeldaRel asset-bundle
 * error number, or -1 for debug errors.
 */
using System;
using Mana.Framework.GameComponent;

namespace Mana.Framework.Exception
{
    /// <summary>
    /// 何処でどういう事を理由として発生した例外かを特定して、カスタマーサポートが容易に判断できる用にするためのコード
    /// 
    /// ExceptionCode.Value の値はカスタマーサポートやスクリプト側の判断材料の一部と成り得るので、他の箇所には一切tostr 等をしないほうがいい
    /// </summary>
    public struct ExceptionCode
    {
        /// <summary>
        /// The private setter means Value is set only by the static members below;
        /// default(ExceptionCode) leaves it null.
        /// </summary>
        public string Value { get; private set; }

        // とりあえずこれは解析用だから、エラーコードに紐付けはしませんのよ
        public static readonly ExceptionCode DebugError = new ExceptionCode { Value = "-1" };

        // ---
        // ここから先は、種類別分別用の変数
        // どこかでやる分に関しては、 Create<内容>を使ってください
        // ---
        public static ExceptionCode Create(SakashoErrorId sakashoErrorId)
        {
            // The enum is cast to int, so an id whose value is 503 becomes "S503".
            return new ExceptionCode { Value = string.Format("S{0}", (int)sakashoErrorId) };
        }

        /// <summary>
        /// DeNAのエラーコード
        /// </summary>
        /// <param name="teldaRelErrorCode"></param>
        /// <returns></returns>
        public static ExceptionCode CreateByTeldaRelError(string teldaRelErrorCode)
        {
            return new ExceptionCode { Value = string.Format("D{0}", teldaRelErrorCode) };
        }

        /// <summary>
        /// AssetBundle のダウンロードエラーとか
        /// </summary>
        /// <param name="teldaRelAssetBundleErrorCode"></param>
        /// <returns></returns>
        public static ExceptionCode CreateByTeldaRelError(int teldaRelAssetBundleErrorCode)
        {
            // The overload is chosen by argument type: the int 12 gives "DA12", while the string
            // "12" gives "D12".
            return new ExceptionCode { Value = string.Format("DA{0}", teldaRelAssetBundleErrorCode) };
        }
    }
}
