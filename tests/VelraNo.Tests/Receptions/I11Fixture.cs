namespace VelraNo.Tests.Receptions;

public sealed class I11Fixture() : GroupFixture("velrano_i11");

[CollectionDefinition("I11")]
public class I11Collection : ICollectionFixture<I11Fixture>;
