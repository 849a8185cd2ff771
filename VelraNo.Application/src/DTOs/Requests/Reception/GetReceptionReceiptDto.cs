/*
 * Shape of a printed reception receipt. Info holds the single header with people, amounts, queue
 * numbers and an InfoPatient. List holds one ListDto per service row, each with the materials used
 * on it. Nothing here computes the totals.
 */
namespace VelraNo.Application.DTOs.Requests.Reception;

public class GetReceptionReceiptDto
{
    public InfoDto Info { get; set; }
    public IEnumerable<ListDto> List { get; set; }

    public class InfoDto
    {
        public DateTime CreateDate { get; set; }
        public DateTime ReceptionDate { get; set; }
        public string InsuranceContractName { get; set; }
        public int ReceptionId { get; set; }
        public string AssistantFullName { get; set; }
        public string ExternalDoctorFullName { get; set; }
        public long Balance { get; set; }
        public string? Comment { get; set; }
        public string InsuranceName { get; set; }
        public string DoctorFullName { get; set; }
        public long TotalServiceCost { get; set; }
        public long Payable { get; set; }
        public long Paid { get; set; }
        public long CenterDiscount { get; set; }
        public long ServiceDiscount { get; set; }
        public int? CustomId { get; set; }
        public string DepartmentName { get; set; }
        public int? DepartmentId { get; set; }
        /// <summary>
        /// Qualified through AppEnums to reach the DepartmentType enum.
        /// </summary>
        public AppEnums.DepartmentType DepartmentType { get; set; }
        public long DoctorDiscount { get; set; }
        public long InsuranceContractDiscount { get; set; }
        public long InsuranceShare { get; set; }
        public string RoomName { get; set; }
        public long SupplementInsuranceContractDiscount { get; set; }
        public string SupplementInsuranceName { get; set; }
        /// <summary>
        /// Nullable, unlike the other share amounts, so a receipt can carry null rather than 0
        /// here.
        /// </summary>
        public long? SupplemetInuranceShareAmount { get; set; }
        public long TotalInsuranceShareAmount { get; set; }
        public long UsedMaterialCost { get; set; }
        public string CreatorFullName { get; set; }
        public string TrackingCode { get; set; }
        /// <summary>
        /// A sequence, so one receipt can show several queue numbers.
        /// </summary>
        public IEnumerable<int> QueueNumbers { get; set; }
        /// <summary>
        /// How many times the receipt has been printed.
        /// </summary>
        public int PrintCount { get; set; }
        public InfoPatient Patient { get; set; }
    }

    public class ListDto
    {
        public string ServiceName { get; set; }
        public int Count { get; set; }
        public long ServiceCost { get; set; }
        /// <summary>
        /// Both tooth fields are nullable, so a row may name no tooth. ToothNumber is a single
        /// char, so it holds one character such as '6'.
        /// </summary>
        public ToothLocation? ToothLocation { get; set; }
        public char? ToothNumber { get; set; }
        /// <summary>
        /// When set, this links the row to a parent service detail by id; it is null otherwise.
        /// </summary>
        public int? ParentServiceDetailId { get; set; }
        public int? ServiceId { get; set; }
        /// <summary>
        /// Uses the response-side ReceptionMaterialForResponse type, reached through the
        /// Responses.Reception namespace.
        /// </summary>
        public IEnumerable<Responses.Reception.ReceptionMaterialForResponse> UsedMaterials { get; set; }
    }

    public class InfoPatient
    {
        public double? Weight { get; set; }
        /// <summary>
        /// BirthDate is a string, not a DateTime, so it carries the text form it was set in.
        /// </summary>
        public string BirthDate { get; set; }
        public string SmsPhone { get; set; }
        public string FullName { get; set; }
        public string NationalCode { get; set; }
    }
}
