/*
 * Read shape of a medical test: the add fields plus Id, declared without inheriting them.
 */
namespace VelraNo.Application.DTOs.Requests.MedicalTests;

public class GetMedicalTestResponse
{
    public int Id { get; set; }
    public string Title { get; set; }
    public decimal MinNormalValue { get; set; }
    public decimal MaxNormalValue { get; set; }
}
