namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;

public record AccountingGetMaterialsModel
{
    public record MainResponse
    {
        public List<Response> Data { get; set; }
    }

    public record Request : BaseAlbenorAccountingRequest
    {
        public int? ClinicId { get; set; }
        public int? OfficeId { get; set; }
        public int DepartmentId { get; set; }
        public string Name { get; set; }
        public int? ProvinceId { get; set; }
        public string InsuranceType { get; set; }
        public string ClinicGroupCode { get; set; }
        public string OfficeGroupCode { get; set; }
        public int WareHouseId { get; set; }
        public int MaterialId { get; set; }
        public DateTime From { get; set; }
        public DateTime UpTo { get; set; }
        public string PageNum { get; set; }
        public int PageSize { get; set; }
        public string Sorts { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    public record Response
    {
    }
}
