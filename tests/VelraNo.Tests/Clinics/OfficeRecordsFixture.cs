/*
 * Fixture for the "OfficeRecords" test collection, passing its name to GroupFixture.
 */
namespace VelraNo.Tests.Clinics;

public sealed class OfficeRecordsFixture() : GroupFixture("velrano_office_records");

[CollectionDefinition("OfficeRecords")]
public class OfficeRecordsCollection : ICollectionFixture<OfficeRecordsFixture>;
