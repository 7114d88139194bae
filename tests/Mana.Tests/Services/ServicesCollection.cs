using Xunit;

// The server stand-in, the heap of tables and the engine loop are process-wide, as in the game: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
