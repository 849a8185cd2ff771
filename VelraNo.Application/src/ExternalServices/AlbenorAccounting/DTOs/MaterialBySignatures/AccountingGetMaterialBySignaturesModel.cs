/*
 * The request filters by optional clinic, office and department ids, a name and the signature
 * codes. Each response row gives only a material's id, title and code.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialBySignatures;

/// <summary>The accounting server's materials filtered by insurance signature (province, insurance, group codes).</summary>
public record AccountingGetMaterialBySignaturesModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int? ClinicId { get; set; }
        public int? OfficeId { get; set; }
        public int? DepartmentId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Province is matched by a Guid here, whereas AccountingGetMaterialsModel.Request takes an
        /// int ProvinceId.
        /// </summary>
        public Guid? ProvinceUid { get; set; }
        public string InsuranceType { get; set; }
        public string ClinicGroupCode { get; set; }
        public string OfficeGroupCode { get; set; }
    }

    public record Response
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Code { get; set; }
    }
}
