/*
 * A code that a material has for one insurance, with the insurance's name.
 */
namespace VelraNo.Application.DTOs.Responses.MaterialCustomCode;

public class GetMaterialCustomCodeDto
{
	public int Id { get; set; }
	public int MaterialId { get; set; }
	public int InsuranceId { get; set; }
	public string Code { get; set; }
	public string InsuranceName { get; set; }
}
