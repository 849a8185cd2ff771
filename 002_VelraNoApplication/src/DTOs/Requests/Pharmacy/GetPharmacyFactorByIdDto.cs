namespace VelraNo.Application.DTOs.Requests.Pharmacy;

public class GetPharmacyFactorByIdDto
{
}
