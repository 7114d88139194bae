/*
 * Game exception types that carry a printable error code, plus the parser that builds those codes.
 * SakashoException-based errors get codes of the form "S<id> <code>", game-defined failures get
 * "U" plus a GameExceptionType value, and other exceptions get "U999". Fatal subclasses set their
 * code in the constructor. GameFatalForceUpdateException also reads a store URL from the inner
 * error's extra JSON.
 */
using System;
using TeldaRel;
using TeldaRel.Transaction;

namespace Mana
{
    public class GameException : Exception
    {
        public enum ReasonType
        {
            /// <summary> 致命的なエラー. </summary>
            Fatal,

            /// <summary> クライアント、サーバに問わないネットワークのエラー. </summary>
            Network,
        }

        /// <summary>
        /// エラーコード.
        /// </summary>
        public string ErrorCode { get; set; }

        /// <summary>
        /// エラー理由.
        /// </summary>
        public ReasonType Reason { get; protected set; }

        /// <summary>
        /// This constructor is chosen only when the inner argument's static type is
        /// SakashoException. The chained constructor sets the message and InnerException first.
        /// Example: ErrorId 2 and ErrorCode "E10" give "S2 E10".
        /// </summary>
        public GameException(string message, SakashoException inner, ReasonType reason) : this(message, inner)
        {
            Reason = reason;

            ErrorCode = ExceptionCodeParser.Parse(inner);
        }

        /// <summary>
        /// Any other inner exception gives an empty ErrorCode, not "U999".
        /// </summary>
        public GameException(string message, Exception inner, ReasonType reason) : this(message, inner)
        {
            Reason = reason;

            ErrorCode = string.Empty;
        }

        /// <summary>
        /// Constructors that take no reason leave Reason at Fatal, the enum's first value, and
        /// leave ErrorCode null.
        /// </summary>
        public GameException() : base()
        {
        }

        public GameException(string message) : base(message)
        {
        }

        public GameException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    /// <summary>
    /// 致命的なエラー.
    /// </summary>
    public class GameFatalException : GameException
    {
        public GameFatalException()
        {
        }

        public GameFatalException(string message) : base(message)
        {
        }

        public GameFatalException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    /// <summary>
    /// メンテナンス中の例外.
    /// </summary>
    public class GameFatalMaintenanceException : GameFatalException
    {
        /// <summary>
        /// エラーコード
        /// </summary>
        public string ErrorCode { get; set; }

        /// <summary>
        /// エラー詳細
        /// </summary>
        public string ErrorDescription { get; set; }

        /// <summary>
        /// 致命的なエラー.
        /// </summary>
        public GameFatalMaintenanceException(SakashoException inner) : base(inner.Message, inner)
        {
            // This sets the class's own ErrorCode, which hides GameException.ErrorCode; read
            // through a GameException reference, the code is null.
            ErrorCode = ExceptionCodeParser.Parse(inner);
            ErrorDescription = inner.ErrorDescription;
        }
    }

    /// <summary>
    /// 強制更新の例外.
    /// </summary>
    public class GameFatalForceUpdateException : GameFatalException
    {
        /// <summary>
        /// エラーコード
        /// </summary>
        public string ErrorCode { get; set; }

        /// <summary>
        /// ストアURL
        /// </summary>
        public string StoreUrl { get; set; }

        /// <summary>
        /// 致命的なエラー.
        /// </summary>
        public GameFatalForceUpdateException(SakashoException inner) : base(inner.Message, inner)
        {
            ErrorCode = ExceptionCodeParser.Parse(inner);

            try
            {
                // Any failure while deserializing, indexing or casting, such as JSON that isn't an
                // object or a storeUrl that isn't a string, lands in the catch and leaves StoreUrl
                // empty.
                var json = MiniJSON.Json.Deserialize(inner.ErrorExtra) as System.Collections.IDictionary;
                StoreUrl = (string)json["storeUrl"];
            }
            catch
            {
                StoreUrl = string.Empty;
            }
        }
    }

    /// <summary>
    /// アクセス拒否の例外.
    /// </summary>
    public class GameFatalAccessDenyException : GameFatalException
    {
        /// <summary>
        /// エラーコード
        /// </summary>
        public string ErrorCode { get; set; }

        /// <summary>
        /// 致命的なエラー.
        /// </summary>
        public GameFatalAccessDenyException(SakashoException inner) : base(inner.Message, inner)
        {
            ErrorCode = ExceptionCodeParser.Parse(inner);
        }
    }

    /// <summary>
    /// ディスクフルの例外
    /// </summary>
    public class GameFatalDiskFullException : GameFatalException
    {
        ///<summary>
        ///エラーコード
        ///</summary>
        public string ErrorCode { get; set; }

        /// <summary>
        /// 致命的なエラー.
        /// </summary>
        public GameFatalDiskFullException(TeldaRelException inner) : base(inner.Message, inner)
        {
            // The cast selects the Parse(Exception) overload, so the code is always "U999"
            // whatever the inner error is.
            ErrorCode = ExceptionCodeParser.Parse((Exception)inner);
        }

    }

    /// <summary>
    /// ガチャスクロール購入の例外.
    /// </summary>
    public class GameFatalGachaPurchaseException : GameFatalException
    {
        /// <summary> エラーコード. </summary>
        public string ErrorCode { get; set; }

        /// <summary> エラー詳細. </summary>
        public string ErrorDescription { get; set; }

        /// <summary>
        /// 致命的なエラー.
        /// </summary>
        public GameFatalGachaPurchaseException()
        {
            // Parse(GameExceptionType) formats "U" followed by the enum's integer value.
            ErrorCode = ExceptionCodeParser.Parse(GameExceptionType.GachaPurchase);
        }
    }

    /// <summary>
    /// アリーナスクロール購入の例外.
    /// </summary>
    public class GameFatalArenaPurchaseException : GameFatalException
    {
        /// <summary> エラーコード. </summary>
        public string ErrorCode { get; set; }

        /// <summary> エラー詳細. </summary>
        public string ErrorDescription { get; set; }

        /// <summary>
        /// 致命的なエラー.
        /// </summary>
        public GameFatalArenaPurchaseException()
        {
            ErrorCode = ExceptionCodeParser.Parse(GameExceptionType.ArenaPurchase);
        }
    }

    /// <summary>
    /// DeAL初期化の例外.
    /// </summary>
    public class GameFatalDeALException : GameFatalException
    {
        /// <summary> エラーコード. </summary>
        public string ErrorCode { get; set; }

        /// <summary>
        /// 致命的なエラー.
        /// </summary>
        public GameFatalDeALException()
        {
            ErrorCode = ExceptionCodeParser.Parse(GameExceptionType.DeALInitialize);
        }
    }

    /// <summary>
    /// Common致命的な例外.
    /// </summary>
    public class GameFatalCommonException : GameFatalException
    {
        ///<summary>
        ///エラーコード
        ///</summary>
        public string ErrorCode { get; set; }

        /// <summary>
        /// 致命的なエラー.
        /// </summary>
        public GameFatalCommonException(TeldaRelException inner) : base(inner.Message, inner)
        {
            // As in the disk-full case, the cast makes the code "U999".
            ErrorCode = ExceptionCodeParser.Parse((Exception)inner);
        }
    }

    /// <summary>
    /// The overload is picked by the argument's compile-time type, so a SakashoException held in an
    /// Exception variable gets "U999".
    /// </summary>
    public static class ExceptionCodeParser
    {
        /// <summary>さくらしょのエラーからExceptionCode構造体を作成</summary>
        public static string Parse(SakashoException e)
        {
            return string.Format("S{0} {1}", ((int)e.ErrorId), e.ErrorCode);
        }

        /// <summary>.NETの通常エラーからExceptionCode構造体を作成</summary>
        public static string Parse(Exception e)
        {
            // The exception argument is not read; every call returns "U999".
            return string.Format("U{0}", 999);
        }

        /// <summary>GameExceptionから構造体を作成</summary>
        public static string Parse(GameExceptionType gameExceptionCode)
        {
            return string.Format("U{0}", (int)gameExceptionCode);
        }
    }
}
