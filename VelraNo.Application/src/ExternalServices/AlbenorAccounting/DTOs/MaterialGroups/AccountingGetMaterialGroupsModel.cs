/*
 * Lists material groups filtered by optional clinic, office and department ids and a name. The
 * response record declares no members.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialGroups;

public record AccountingGetMaterialGroupsModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int? ClinicId { get; set; }
        public int? OfficeId { get; set; }
        public int? DepartmentId { get; set; }
        public string Name { get; set; }
    }

    public record Response
    {
    }
}
