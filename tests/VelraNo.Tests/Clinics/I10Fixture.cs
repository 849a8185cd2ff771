namespace VelraNo.Tests.Clinics;

public sealed class I10Fixture() : GroupFixture("velrano_i10");

[CollectionDefinition("I10")]
public class I10Collection : ICollectionFixture<I10Fixture>;
