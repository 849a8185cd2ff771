/*
 * Gives the "CenterRecords" collection its own GroupFixture, named "velrano_center_records".
 */
namespace VelraNo.Tests.Clinics;

public sealed class CenterRecordsFixture() : GroupFixture("velrano_center_records");

[CollectionDefinition("CenterRecords")]
public class CenterRecordsCollection : ICollectionFixture<CenterRecordsFixture>;
