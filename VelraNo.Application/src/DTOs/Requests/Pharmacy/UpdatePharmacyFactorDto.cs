/*
 * The create payload plus the Id of the factor being updated; every other member comes from
 * CreatePharmacyFactorDto.
 */
namespace VelraNo.Application.DTOs.Requests.Pharmacy;

public class UpdatePharmacyFactorDto : CreatePharmacyFactorDto
{
    public int Id { get; set; }
}
