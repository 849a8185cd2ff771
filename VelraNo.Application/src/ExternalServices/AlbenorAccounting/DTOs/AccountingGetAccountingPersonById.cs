/*
 * Request and response for one accounting person by Id: names, phone numbers in the base phone
 * request shape, and a nullable list of domain accounting object entities.
 */
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetAccountingPersonById
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }

    public record Response
    {
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string? LastName { get; set; }
        public List<BaseAccountingPersonPhoneRequest> PhoneNumbers { get; set; } = [];
        public List<global::VelraNo.Domain.Entities.RecentlyAdded.AccountingObject>? AccountingObjects { get; set; }
    }
}
