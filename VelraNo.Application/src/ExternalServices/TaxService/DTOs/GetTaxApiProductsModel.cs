/*
 * Request and Response for the tax products query are init-only records that share the same
 * descriptive fields. Request adds PageNumber and PageSize.
 */
namespace VelraNo.Application.ExternalServices.TaxService.DTOs;

public static class GetTaxApiProductsModel
{
    /// <summary>
    /// Being a record, instances compare by value and can be copied with a with expression. All
    /// filters except the paging pair are nullable.
    /// </summary>
    public record Request
    {
        /// <summary>
        /// نوع مالیات
        /// </summary>
        public long? TaxId { get; init; }
        public string? DescriptionOfID { get; init; }
        /// <summary>
        /// درصد مالیات 
        /// </summary>
        public decimal? Vat { get; init; }
        /// <summary>
        /// Taxable and every date field are strings, so these types do no format or range check on
        /// them.
        /// </summary>
        public string? Taxable { get; init; }
        public string? RunDate { get; init; }
        public string? ExpirationDate { get; init; }
        public string? CreateDate { get; init; }
        public string? LastEditDate { get; init; }
        public string? Type { get; init; }
        public string? PricingDescription { get; init; }
        
        /// <summary>
        /// PageNumber and PageSize are non-nullable ints, so they are 0 unless set explicitly.
        /// </summary>
        public int PageNumber { get; init; }
        /// <summary>
        /// هر بار مشخص شود چند رکورد دریافت شود
        /// </summary>
        public int PageSize { get; init; }
    }

    public record Response
    {
        /// <summary>
        /// نوع مالیات
        /// </summary>
        public long? TaxId { get; init; }
        public string? DescriptionOfID { get; init; }

        /// <summary>
        /// درصد مالیات 
        /// </summary>
        public decimal? Vat { get; init; }
        public string? Taxable { get; init; }
        public string? RunDate { get; init; }
        public string? ExpirationDate { get; init; }
        public string? CreateDate { get; init; }
        public string? LastEditDate { get; init; }
        public string? Type { get; init; }
        public string? PricingDescription { get; init; }
    }
}
