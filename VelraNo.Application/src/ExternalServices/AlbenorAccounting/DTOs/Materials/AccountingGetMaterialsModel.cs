/*
 * Material listing. MainResponse wraps a list of Response rows under Data, like
 * BaseAlbenorAccountingResponseDto<T> but without its Message. The request combines many filters:
 * clinic, office and department, a name, insurance signature codes, warehouse and material ids,
 * two date ranges, paging and sorts. Each row reports a material's codes, sale price, warehouse,
 * department, stock and order limit.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;

public record AccountingGetMaterialsModel
{
    public record MainResponse
    {
        /// <summary>
        /// Has no initializer, so unlike the list properties elsewhere it is null until assigned.
        /// </summary>
        public List<Response> Data { get; set; }
    }

    public record Request : BaseAlbenorAccountingRequest
    {
        public int? ClinicId { get; set; }
        public int? OfficeId { get; set; }
        public int? DepartmentId { get; set; }
        public string Name { get; set; }
        public int? ProvinceId { get; set; }
        public string InsuranceType { get; set; }
        public string ClinicGroupCode { get; set; }
        public string OfficeGroupCode { get; set; }
        public int WareHouseId { get; set; }
        public int MaterialId { get; set; }
        public DateTime From { get; set; }
        public DateTime UpTo { get; set; }
        /// <summary>
        /// The page number is a string while PageSize is a nullable int.
        /// </summary>
        public string PageNum { get; set; }
        public int? PageSize { get; set; }
        public string Sorts { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    public record Response
    {
        public int Id { get; set; }
        public string? MaterialName { get; set; }
        public string? Title { get; set; }
        public string? Code { get; set; }
        public string? Barcode { get; set; }
        public decimal? SalePrice { get; set; }
        public int? ClinicId { get; set; }
        public int? OfficeId { get; set; }
        public int WarehouseId { get; set; }
        public string? WareHouseName { get; set; }
        public int DepartmentId { get; set; }
        public string? DepartmentName { get; set; }
        /// <summary>The stock on hand, and the level at or below which the material is reordered.</summary>
        public decimal InventoryCount { get; set; }
        public int? OrderLimit { get; set; }
    }
}
