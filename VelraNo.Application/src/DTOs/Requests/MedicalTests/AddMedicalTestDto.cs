/*
 * A test's title and its normal range from MinNormalValue to MaxNormalValue.
 */
namespace VelraNo.Application.DTOs.Requests.MedicalTests;

public class AddMedicalTestDto
{
    public string Title { get; set; }
    public decimal MinNormalValue { get; set; }
    public decimal MaxNormalValue { get; set; }
}
