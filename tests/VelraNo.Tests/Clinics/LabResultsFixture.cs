/*
 * Shares one GroupFixture, built under its own name, across the LabResults collection's tests.
 */
namespace VelraNo.Tests.Clinics;

public sealed class LabResultsFixture() : GroupFixture("velrano_lab_results");

[CollectionDefinition("LabResults")]
public class LabResultsCollection : ICollectionFixture<LabResultsFixture>;
