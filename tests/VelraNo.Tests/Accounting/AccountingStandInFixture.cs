/*
 * Fixture for the AccountingStandIn collection, made by GroupFixture with the name
 * velrano_accounting_stand_in.
 */
namespace VelraNo.Tests.Accounting;

public sealed class AccountingStandInFixture() : GroupFixture("velrano_accounting_stand_in");

[CollectionDefinition("AccountingStandIn")]
public class AccountingStandInCollection : ICollectionFixture<AccountingStandInFixture>;
