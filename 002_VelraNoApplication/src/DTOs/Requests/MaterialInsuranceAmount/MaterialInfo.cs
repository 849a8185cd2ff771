namespace VelraNo.Application.DTOs.Requests.MaterialInsuranceAmount;

public class MaterialInfo
{
}
