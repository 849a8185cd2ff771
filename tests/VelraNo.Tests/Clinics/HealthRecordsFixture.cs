/*
 * Shares one GroupFixture, built under its own name, across the HealthRecords collection's tests.
 */
namespace VelraNo.Tests.Clinics;

public sealed class HealthRecordsFixture() : GroupFixture("velrano_health_records");

[CollectionDefinition("HealthRecords")]
public class HealthRecordsCollection : ICollectionFixture<HealthRecordsFixture>;
