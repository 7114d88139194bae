// Stand-in for the TeldaRel library's error types (in-house, not in the first commit): the exception its calls fail with and its kinds.
namespace TeldaRel
{
    /// <summary>
    /// What went wrong in a TeldaRel operation (network, storage, asset data).
    /// </summary>
    public enum TeldaRelErrorType
    {
        EtcError,
        Network,
        ResponseError,
        NotFound,
        Operation,
        DiskFullError,
        CheckSumError,
        CryptoError,
        DecompressError
    }

    /// <summary>
    /// An error reported by a TeldaRel library call, with its kind.
    /// </summary>
    public interface IErrorObject
    {
        TeldaRelErrorType ErrorType { get; }
        string Message { get; }
    }

    /// <summary>
    /// The exception a TeldaRel operation fails with.
    /// </summary>
    public class TeldaRelException : System.Exception, IErrorObject
    {
        public TeldaRelErrorType ErrorType { get; private set; }

        public TeldaRelException(TeldaRelErrorType errorType, string message, System.Exception inner = null)
            : base(message, inner)
        {
            ErrorType = errorType;
        }

        public override string ToString()
        {
            return "TeldaRelException(" + ErrorType + "): " + Message;
        }
    }
}
