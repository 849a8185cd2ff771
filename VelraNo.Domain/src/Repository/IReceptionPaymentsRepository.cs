/*
 * Loads all payments of one reception and removes a given list of those payments.
 */
using VelraNo.Domain.Entities;

namespace VelraNo.Domain.Repository;

public interface IReceptionPaymentsRepository
{
    Task<List<ReceptionPayment>> GetAllByReceptionIdAsync(int id);

    void Remove(List<ReceptionPayment> items);
}
