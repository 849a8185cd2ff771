/*
 * Creates an insurance fund under an insurance id, with Name limited to 200 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.InsuranceFunds
{
    public class AddInsuranceFundDto
    {
        [MaxLength(200)]
        public string Name { get; set; }    

        /// <summary>
        /// آیدی بیمه
        /// </summary>
        public int InsuranceId { get; set; }
    }
}
