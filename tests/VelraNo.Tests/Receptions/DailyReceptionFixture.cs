/*
 * Gives the daily reception tests a velrano_daily_reception database, shared across the
 * DailyReception collection.
 */
namespace VelraNo.Tests.Receptions;

public sealed class DailyReceptionFixture() : GroupFixture("velrano_daily_reception");

[CollectionDefinition("DailyReception")]
public class DailyReceptionCollection : ICollectionFixture<DailyReceptionFixture>;
