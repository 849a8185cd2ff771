namespace VelraNo.Tests.ReserveTimes;

public sealed class I7Fixture() : GroupFixture("velrano_i7");

[CollectionDefinition("I7")]
public class I7Collection : ICollectionFixture<I7Fixture>;
