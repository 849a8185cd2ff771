/*
 * A service detail offered by a clinic or an office under an insurance fund. It carries the
 * service cost, how the doctor's amount is computed, the insurance payment ceiling, and the
 * patient, insurance and optional discount percents.
 */
namespace VelraNo.Application.DTOs.Requests.CenterService;

public class AddCenterServiceDto
{
    public int ServiceDetailId { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int InsuranceFundsId { get; set; }
    public long ServiceCost { get; set; }
    public ComputingDoctorServiceAmountType PaymentMethod { get; set; }
    public long InsurancePaymentCeiling { get; set; }
    public float PatientPercent { get; set; }
    public int? DiscountPercent { get; set; }
    public float InsurancePercent { get; set; }
}
