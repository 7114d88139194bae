namespace TeldaRel.HadoopLog
{
	/// <summary>
	/// One analysis log record: the label it is filed under on the server and its LTSV line.
	/// </summary>
	public interface IHadoopLog
	{
		string SakashoLogLabel { get; }

		string ToLtsv();
	}
}
