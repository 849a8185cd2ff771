/*
 * Creates a material group with a title, optionally tied to a clinic or an office. Its response
 * record declares no members.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialGroups;

public record AccountingAddMaterialGroupModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public string Title { get; set; }
        public int? ClinicId { get; set; }
        public int? OfficeId { get; set; }
    }

    public record Response
    {
    }
}
