/*
 * Renames the fund with the given Id, with Name limited to 200 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.InsuranceFunds
{
    public class UpdateInsuranceFundDto
    {
        public int Id { get; set; }

        [MaxLength(200)]
        public string Name { get; set; }
    }
}
