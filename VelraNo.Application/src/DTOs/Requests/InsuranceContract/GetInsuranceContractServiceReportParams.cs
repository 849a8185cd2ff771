/*
 * Filters an insurance contract's service report by one contract id and a From to UpTo date range.
 */
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.DTOs.Requests.InsuranceContract
{
    public class GetInsuranceContractServiceReportParams : BaseCenterDto
    {
        public DateTime From { get; set; }
        public DateTime UpTo { get; set; }
        public int InsuranceContractId { get; set; }
    }
}
