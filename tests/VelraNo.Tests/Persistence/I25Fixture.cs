namespace VelraNo.Tests.Persistence;

/// <summary>
/// The start on a database of its own, created empty once for the repository tests of issue 40.
/// </summary>
public sealed class I25Fixture() : GroupFixture("velrano_i25");

[CollectionDefinition("I25")]
public class I25Collection : ICollectionFixture<I25Fixture>;
