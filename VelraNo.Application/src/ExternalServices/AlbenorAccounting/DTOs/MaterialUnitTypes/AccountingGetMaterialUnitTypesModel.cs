/*
 * Lists material unit types under optional clinic, office and department ids. The response record
 * declares no members.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialUnitTypes;

public record AccountingGetMaterialUnitTypesModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int? ClinicId { get; set; }
        public int? OfficeId { get; set; }
        public int? DepartmentId { get; set; }
    }

    public record Response
    {
    }
}
