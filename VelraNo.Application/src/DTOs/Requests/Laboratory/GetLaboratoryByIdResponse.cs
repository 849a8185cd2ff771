/*
 * Full view of one laboratory reception: a header with patient and reception data, and the
 * reception's tests gathered into ordered groups.
 */
namespace VelraNo.Application.DTOs.Requests.Laboratory;

public class GetLaboratoryByIdResponse
{
    public ReceptionInfo Info { get; set; }
    /// <summary>
    /// Starts as an empty list, so a reception without tests yields no groups instead of null.
    /// </summary>
    public List<TestGroup> Groups { get; set; } = [];

    /// <summary>
    /// Reception and patient header. Age, gender, custom id, insurance and answer date are
    /// nullable; the reception date and status are always set.
    /// </summary>
    public class ReceptionInfo
    {
        public string ExternalDoctorFullName { get; set; }
        public string PatientFullName { get; set; }
        public string DoctorFullName { get; set; }
        public Gender? PatientGender { get; set; }
        public int? ReceptionCustomId { get; set; }
        public int? PatientAge { get; set; }
        public DateTime ReceptionDate { get; set; }
        public string PatientPicture { get; set; }
        public string PatientNationalCode { get; set; }
        public string PatientPhone { get; set; }
        public int? PatientInsuranceId { get; set; }
        public string PatientInsuranceName { get; set; }
        public int PatientId { get; set; }
        public DateTime? AnswerDate { get; set; }
        public ReceptionStatus StatusId { get; set; }
        public string ReasonForReference { get; set; }
    }

    /// <summary>
    /// One test group. Its Id may be null, and Order gives its place among the groups.
    /// </summary>
    public class TestGroup
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public int Order { get; set; }
        /// <summary>
        /// Starts as an empty list for each new group.
        /// </summary>
        public List<Test> Tests { get; set; } = [];
    }

    /// <summary>
    /// One test of the reception. It holds its numeric and text result, normal range, unit, status
    /// and display flags.
    /// </summary>
    public class Test
    {
        /// <summary>
        /// Unlike DoneServiceResult, the id here is not nullable, so every test shown has a done
        /// service.
        /// </summary>
        public int DoneServiceId { get; set; }
        public string Name { get; set; }
        public decimal? NumericResult { get; set; }
        public string ResultText { get; set; }
        public string NormalRange { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// The status is kept both as the nullable enum and as the display text, color and comment.
        /// </summary>
        public LabTestStatus? StatusId { get; set; }
        public string Status { get; set; }
        public string StatusColor { get; set; }
        public string StatusComment { get; set; }
        public string Comment { get; set; }
        public bool Readonly { get; set; }
        public bool OutOfRange { get; set; }
        public int PrintOrder { get; set; }
        public string DefaultResult { get; set; }
        /// <summary>
        /// Reference to a ServiceDetailSepasInfo, null until set.
        /// </summary>
        public ServiceDetailSepasInfo SepasInfo { get; set; }
    }
}
