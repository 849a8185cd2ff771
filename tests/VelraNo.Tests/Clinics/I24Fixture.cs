namespace VelraNo.Tests.I24;

public sealed class I24Fixture() : GroupFixture("velrano_i24");

[CollectionDefinition("I24")]
public class I24Collection : ICollectionFixture<I24Fixture>;
