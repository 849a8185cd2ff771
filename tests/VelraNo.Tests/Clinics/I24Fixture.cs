namespace VelraNo.Tests.Clinics;

public sealed class I24Fixture() : GroupFixture("velrano_i24");

[CollectionDefinition("I24")]
public class I24Collection : ICollectionFixture<I24Fixture>;
