namespace VelraNo.Tests.Accounting;

public sealed class I15Fixture() : GroupFixture("velrano_i15");

[CollectionDefinition("I15")]
public class I15Collection : ICollectionFixture<I15Fixture>;
