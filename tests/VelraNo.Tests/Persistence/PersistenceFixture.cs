namespace VelraNo.Tests.Persistence;

/// <summary>
/// The start on a database of its own, created empty once for the persistence tests.
/// </summary>
public sealed class PersistenceFixture() : GroupFixture("velrano_persistence");

[CollectionDefinition("Persistence")]
public class PersistenceCollection : ICollectionFixture<PersistenceFixture>;
