namespace VelraNo.Tests.Clinics;

public sealed class I14Fixture() : GroupFixture("velrano_i14");

[CollectionDefinition("I14")]
public class I14Collection : ICollectionFixture<I14Fixture>;
