// Stand-in for the Sakasho game server SDK: an error answer (id, code text and a JSON detail).
public class SakashoError
{
    public SakashoError(SakashoErrorId errorId, string detail = null)
    {
        ErrorId = errorId;
        ErrorCode = errorId.ToString();
        Detail = detail;
    }

    public SakashoErrorId ErrorId { get; private set; }

    public string ErrorCode { get; private set; }

    /// <summary>JSON object text with extra fields of the error, or null.</summary>
    public string Detail { get; private set; }

    public override string ToString()
    {
        return "SakashoError(" + ErrorCode + (Detail != null ? " " + Detail : string.Empty) + ")";
    }
}
