namespace VelraNo.Tests.Clinics;

public sealed class I20Fixture() : GroupFixture("velrano_i20");

[CollectionDefinition("I20")]
public class I20Collection : ICollectionFixture<I20Fixture>;
