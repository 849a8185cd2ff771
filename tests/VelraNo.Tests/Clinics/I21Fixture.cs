namespace VelraNo.Tests.Clinics;

public sealed class I21Fixture() : GroupFixture("velrano_i21");

[CollectionDefinition("I21")]
public class I21Collection : ICollectionFixture<I21Fixture>;
