namespace VelraNo.Tests.Receptions;

public sealed class I16Fixture() : GroupFixture("velrano_i16");

[CollectionDefinition("I16")]
public class I16Collection : ICollectionFixture<I16Fixture>;
