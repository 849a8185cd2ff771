namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialInsuranceAmounts;

public record AccountingGetMaterialInsuranceAmountsModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int? ClinicId { get; set; }
        public int? OfficeId { get; set; }
        public int DepartmentId { get; set; }
        public int CenterId { get; set; }
        public int MaterialId { get; set; }
        public int InsuranceId { get; set; }
        public DateTime DocumentDate { get; set; }
    }

    public record Response
    {
    }
}
