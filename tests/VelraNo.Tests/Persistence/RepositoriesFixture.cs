namespace VelraNo.Tests.Persistence;

/// <summary>
/// The start on a database of its own, created empty once for the repository tests.
/// </summary>
public sealed class RepositoriesFixture() : GroupFixture("velrano_repositories");

[CollectionDefinition("Repositories")]
public class RepositoriesCollection : ICollectionFixture<RepositoriesFixture>;
