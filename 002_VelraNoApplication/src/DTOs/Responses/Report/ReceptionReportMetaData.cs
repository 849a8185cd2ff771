using VelraNo.Application.DTOs.Requests.DoctorFee;

namespace VelraNo.Application.DTOs.Responses.Report;

public class ReceptionReportMetaData
{
    public List<ReceptionPaymentsForReportResponse> Payments { get; set; }
    public long TotalPayments { get; set; }
    public long TotalAmount { get; set; }
    public List<PatientTypeCount> PatientTypes { get; set; }
    public int TotalPatient { get; set; }
    public string TotalAdditionalPatient { get; set; }
    public string TotalPureAdditionalPatient { get; set; }
    public string TotalCash { get; set; }
    public string TotalPos { get; set; }
    public string TotalCard { get; set; }
    public string TotalOtherPriceReceived { get; set; }
    public string TotalDollar { get; set; }
    public string TotalOnlinePayment { get; set; }
    public long TotalTransactionTotalPrice { get; set; }
    public string TotalImprestee { get; set; }
    public long TotalRoundingPrice { get; set; }
    public long TotalOfficeShare { get; set; }
    public long TotalPendingAmount { get; set; }
    public long TotalServicePrice { get; set; }
    public string TotalCenterDiscount { get; set; }
    public string TotalPrescriptionDiscount { get; set; }
    public string TotalOffDiscount { get; set; }
    public string TotalDiscountAlone { get; set; }
    public string TotalCollectableFromPatients { get; set; }
    public string TotalPosPayment1 { get; set; }
    public string TotalPosRefund1 { get; set; }
    public string TotalPosPayment2 { get; set; }
    public string TotalPosRefund2 { get; set; }
    public int TotalChequeNumber { get; set; }
    public string TotalChequePayment { get; set; }
    public string TotalPriceReceived { get; set; }
    public TotalUsedMaterialCount Totals { get; set; }
    public string ParamDescriptionTitles { get; set; }
    public bool ElectronicPrescribe { get; set; }
    public string Summary { get; set; }

    public class PatientTypeCount
    {
        public string TotalTitle { get; set; }
        public int Total { get; set; }
        public string CashTitle { get; set; }
        public int Cash { get; set; }
    }
}
