/*
 * Binds the IxlaLixAppointments collection to a GroupFixture on its own named database.
 */
namespace VelraNo.Tests.Users;

public sealed class IxlaLixAppointmentsFixture() : GroupFixture("velrano_ixlalix_appointments");

[CollectionDefinition("IxlaLixAppointments")]
public class IxlaLixAppointmentsCollection : ICollectionFixture<IxlaLixAppointmentsFixture>;
