/*
 * Carries the summary figures of a reception report: the payment rows with their totals, patient
 * counts by type, and a long sum for each way money came in, for each discount kind and for the
 * office's share.
 */
using VelraNo.Application.DTOs.Requests.DoctorFee;

namespace VelraNo.Application.DTOs.Responses.Report;

public class ReceptionReportMetaData
{
    /// <summary>
    /// TotalPayments and TotalAmount sit beside this list, and nothing here derives them from it,
    /// so whoever fills the object must keep the sums in step with the rows.
    /// </summary>
    public List<ReceptionPaymentsForReportResponse> Payments { get; set; }
    public long TotalPayments { get; set; }
    public long TotalAmount { get; set; }
    public List<PatientTypeCount> PatientTypes { get; set; }
    /// <summary>
    /// Patient counts are int, while every money figure is long.
    /// </summary>
    public int TotalPatient { get; set; }
    public int TotalAdditionalPatient { get; set; }
    public int TotalPureAdditionalPatient { get; set; }
    public long TotalCash { get; set; }
    public long TotalPos { get; set; }
    public long TotalCard { get; set; }
    public long TotalOtherPriceReceived { get; set; }
    public long TotalDollar { get; set; }
    public long TotalOnlinePayment { get; set; }
    public long TotalTransactionTotalPrice { get; set; }
    public long TotalImprestee { get; set; }
    public long TotalRoundingPrice { get; set; }
    public long TotalOfficeShare { get; set; }
    public long TotalPendingAmount { get; set; }
    public long TotalServicePrice { get; set; }
    public long TotalCenterDiscount { get; set; }
    public long TotalPrescriptionDiscount { get; set; }
    public long TotalOffDiscount { get; set; }
    public long TotalDiscountAlone { get; set; }
    public long TotalCollectableFromPatients { get; set; }
    /// <summary>
    /// POS payments and refunds come in two numbered pairs, held apart from TotalPos.
    /// </summary>
    public long TotalPosPayment1 { get; set; }
    public long TotalPosRefund1 { get; set; }
    public long TotalPosPayment2 { get; set; }
    public long TotalPosRefund2 { get; set; }
    public int TotalChequeNumber { get; set; }
    public long TotalChequePayment { get; set; }
    public long TotalPriceReceived { get; set; }
    /// <summary>
    /// Used-material totals, typed from the doctor-fee request DTOs.
    /// </summary>
    public TotalUsedMaterialCount Totals { get; set; }
    public string ParamDescriptionTitles { get; set; }
    public bool ElectronicPrescribe { get; set; }
    public string Summary { get; set; }

    /// <summary>
    /// One patient-type line: a title and count for all patients of the type, and a second title
    /// with its count under Cash.
    /// </summary>
    public class PatientTypeCount
    {
        public string TotalTitle { get; set; }
        public int Total { get; set; }
        public string CashTitle { get; set; }
        public int Cash { get; set; }
    }
}
