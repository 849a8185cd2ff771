/*
 * Gives the CenterTariffs test collection one shared GroupFixture named velrano_center_tariffs.
 */
namespace VelraNo.Tests.Clinics;

public sealed class CenterTariffsFixture() : GroupFixture("velrano_center_tariffs");

[CollectionDefinition("CenterTariffs")]
public class CenterTariffsCollection : ICollectionFixture<CenterTariffsFixture>;
