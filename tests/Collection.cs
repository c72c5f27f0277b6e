using Xunit;

/// <summary>The engine stand-in is one process-wide world, so every test runs in this one collection.</summary>
[CollectionDefinition("game", DisableParallelization = true)]
public class GameCollection { }
