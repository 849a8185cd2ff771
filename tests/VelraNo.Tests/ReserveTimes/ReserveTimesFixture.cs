/*
 * Declares the one fixture shared by every class in the ReserveTimes collection.
 */
namespace VelraNo.Tests.ReserveTimes;

public sealed class ReserveTimesFixture() : GroupFixture("velrano_reserve_times");

[CollectionDefinition("ReserveTimes")]
public class ReserveTimesCollection : ICollectionFixture<ReserveTimesFixture>;
