/*
 * Shares one GroupFixture, named velrano_clinics, across every test class in the Clinics
 * collection.
 */
namespace VelraNo.Tests.Clinics;

public sealed class ClinicsFixture() : GroupFixture("velrano_clinics");

[CollectionDefinition("Clinics")]
public class ClinicsCollection : ICollectionFixture<ClinicsFixture>;
