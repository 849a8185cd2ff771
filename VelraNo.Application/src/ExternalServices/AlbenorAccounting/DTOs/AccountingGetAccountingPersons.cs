/*
 * Search of accounting persons on the by-center paging base request, by id, custom id and name
 * fields; the response declares no members.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetAccountingPersons
{
    public record Request : BaseAlbenorAccountingByCenterPagingRequest
    {
        public int Id { get; set; }
        public int CustomId { get; set; }
        public string FirstName { get; set; }
        public string? LastName { get; set; }
        public string Name { get; set; }
    }

    public record Response
    {
    }
}
