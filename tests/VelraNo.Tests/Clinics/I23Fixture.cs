namespace VelraNo.Tests.Clinics;

public sealed class I23Fixture() : GroupFixture("velrano_i23");

[CollectionDefinition("I23")]
public class I23Collection : ICollectionFixture<I23Fixture>;
