/*
 * Shares one "velrano_warehouses" GroupFixture across all test classes in the xUnit "Warehouses"
 * collection.
 */
namespace VelraNo.Tests.Warehouses;

public sealed class WarehousesFixture() : GroupFixture("velrano_warehouses");

[CollectionDefinition("Warehouses")]
public class WarehousesCollection : ICollectionFixture<WarehousesFixture>;
