namespace VelraNo.Tests.Receptions;

/// <summary>
/// The start on I5's own database, dropped once so the start creates it with the current model.
/// </summary>
public sealed class I5Fixture() : GroupFixture("velrano_i5");

[CollectionDefinition("I5")]
public class I5Collection : ICollectionFixture<I5Fixture>;
