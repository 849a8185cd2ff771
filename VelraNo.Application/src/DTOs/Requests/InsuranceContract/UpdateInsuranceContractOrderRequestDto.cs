/*
 * Sets a contract's order, and Range rejects zero and negative orders.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.InsuranceContract
{
    public record UpdateInsuranceContractOrderRequestDto
    {
        public int InsuranceContractId { get; set; }

        [Range(1, int.MaxValue)]
        public int Order { get; set; }
    }
}
