namespace VelraNo.Tests.Receptions;

public sealed class ReceptionSweepFixture() : GroupFixture("velrano_reception_sweep");

[CollectionDefinition("ReceptionSweep")]
public class ReceptionSweepCollection : ICollectionFixture<ReceptionSweepFixture>;
