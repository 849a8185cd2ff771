/*
 * Carries one doctor's profile, the services tied to that doctor, and one reserve time with its
 * invoice and billed items. The nested InvoiceDto, Payment and CheckoutDetail types hold the
 * invoice, its payment and its line items, with amounts as long integers.
 */
namespace VelraNo.Application.DTOs.Requests.Departmetns;
public class IxlaLixGetDoctorSelectListResponse
{
    public int DoctorId { get; set; }
    public int DayVisitTime { get; set; }
    /// <summary>
    /// Holds any number of center Guids.
    /// </summary>
    public IEnumerable<Guid> CenterId { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? Bio { get; set; }
    public bool OverFifteenYearsExperience { get; set; }
    public string? ExpertiseName { get; set; }
    public string? NationalCode { get; set; }
    public string? Comment { get; set; }
    public string? CityName { get; set; }
    public string? StateName { get; set; }
    public string? NumberMedicalSystem { get; set; }
    public int Gender { get; set; }
    public string? Mobile { get; set; }

    /// <summary>
    /// Each entry is a record of service name, type and center Guid.
    /// </summary>
    public IEnumerable<IxlaLixGetServiceNamesResponse>? Services { get; set; }
    public string? DoctorName { get; set; }
    public int? ConsultReserveTimeId { get; set; }
    /// <summary>
    /// Not nullable, so an unset value reads as DateTime.MinValue.
    /// </summary>
    public DateTime ReserveDateTime { get; set; }
    public int ReserveTimeId { get; set; }
    public InvoiceDto? Invoice { get; set; }
    public bool IsDone { get; set; }
    public int? ServiceId { get; set; }
    /// <summary>
    /// These line items sit beside Invoice rather than inside it.
    /// </summary>
    public List<InvoiceDto.CheckoutDetail>? CheckoutDetails { get; set; }

    /// <summary>
    /// The invoice of a reserve time: its payment (none when the gateway was never asked) and the
    /// services it bills.
    /// </summary>
    public class InvoiceDto
    {
        public Guid Id { get; set; }
        public DateTime Date { get; set; }
        public Payment? Payments { get; set; }
        public string? PaymentMethod { get; set; }

        public class Payment
        {
            public DateTime? Date { get; set; }
            public string? TransactionNumber { get; set; }
            public long FinalPrice { get; set; }
            public long Tax { get; set; }
            public InvoicePaymentType PaymentType { get; set; }
            /// <summary>
            /// A separate settable string, not computed from PaymentType.
            /// </summary>
            public string? PaymentTypeTitle { get; set; }
        }

        public class CheckoutDetail
        {
            /// <summary>
            /// A Guid, unlike the int ServiceId on the outer class.
            /// </summary>
            public Guid ServiceId { get; set; }
            public string? ServiceName { get; set; }
            public long ServicePrice { get; set; }
        }
    }
}
