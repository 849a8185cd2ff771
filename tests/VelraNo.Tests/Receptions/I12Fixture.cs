namespace VelraNo.Tests.Receptions;

public sealed class I12Fixture() : GroupFixture("velrano_i12");

[CollectionDefinition("I12")]
public class I12Collection : ICollectionFixture<I12Fixture>;
