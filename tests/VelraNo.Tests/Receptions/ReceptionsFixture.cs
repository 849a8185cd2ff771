namespace VelraNo.Tests.Receptions;

/// <summary>
/// The start on the reception tests' own database, dropped once so the start creates it with the current model.
/// </summary>
public sealed class ReceptionsFixture() : GroupFixture("velrano_receptions");

[CollectionDefinition("Receptions")]
public class ReceptionsCollection : ICollectionFixture<ReceptionsFixture>;
