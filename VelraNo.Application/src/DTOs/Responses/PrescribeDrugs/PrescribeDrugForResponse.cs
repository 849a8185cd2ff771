/*
 * Carries one prescribed drug of a reception: its title, format, count, usage and consumption
 * texts, insurance and identifying codes.
 */
namespace VelraNo.Application.DTOs.Responses.PrescribeDrugs;

public class PrescribeDrugForResponse
{
    public int Id { get; set; }
    public int InsuranceId { get; set; }
    /// <summary>
    /// CheckCode and SrvCode are non-nullable; NationalNumber and GenericCode may be null.
    /// </summary>
    public string CheckCode { get; set; }
    public string? Comment { get; set; }
    public string? Consumption { get; set; }
    public string? ConsumptionInstruction { get; set; }
    public int Count { get; set; }
    public string DrugTitle { get; set; }
    public string Format { get; set; }
    public string? NationalNumber { get; set; }
    public int ReceptionId { get; set; }
    public string? Usage { get; set; }
    public string? GenericCode { get; set; }
    public string SrvCode { get; set; }
}
