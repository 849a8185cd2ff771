/*
 * Shapes of creating an accounting person on the by-center base request: creator, mobile and
 * province are non-nullable strings, address and city nullable; the new id comes back.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingCreateAccountingPerson
{
    public record Request : BaseAlbenorAccountingByCenterRequest
    {
        public string CreatorId { get; set; }
        public string Mobile { get; set; }
        public string? Address { get; set; }
        public string Province { get; set; }
        public string? City { get; set; }
    }

    public record Response
    {
        /// <summary>The id of the new accounting person.</summary>
        public int Id { get; set; }
    }
}
