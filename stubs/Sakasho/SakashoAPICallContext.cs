// Stand-in for the Sakasho game server SDK: the handle of one API call; the in-memory server answers at once.
public class SakashoAPICallContext
{
    public bool IsCancelled { get; private set; }

    public void Cancel()
    {
        IsCancelled = true;
    }
}

/// <summary>Success callback: the answer as JSON text.</summary>
public delegate void OnSuccess(string json);

/// <summary>Error callback.</summary>
public delegate void OnError(SakashoError error);
