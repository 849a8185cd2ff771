/*
 * Holds one patient reception as a persisted record: who it is for and who serves it, which
 * insurance and contracts cover it, and a full money breakdown that splits cost between patient,
 * basic insurance, supplementary insurance and several kinds of discount, plus per-method payment
 * and refund totals. Most members are plain stored columns or navigation properties. The NotMapped
 * members and the methods at the end compute values from those fields and are not stored. The
 * methods read only this entity's own fields and its DoneServices, Doctor, Assistant, Patient and
 * Creator navigations, so their results depend on which of those were loaded; null ones count as
 * zero or blank.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Entities.Accounting;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.CustomerClub;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Domain.Entities.SupplementaryInsurances;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities
{
    /// <summary>
    /// IsDelete, read by CalculatePatientDebt, is not declared in this class and comes from the
    /// BaseCenterEntity chain.
    /// </summary>
    public class Reception : BaseCenterEntity
    {
        /// <summary>
        /// Defaults to the local clock time, not UTC, at the moment the object is constructed. Any
        /// value assigned afterwards replaces it.
        /// </summary>
        public DateTime ReceptionDate { get; set; } = DateTime.Now;
        public int PatientId { get; set; }
        public virtual Patient Patient { get; set; }
        /// <summary>
        /// Nullable, so a reception can exist without a doctor. GetDoctorName then returns a single
        /// space rather than null.
        /// </summary>
        public int? DoctorId { get; set; }
        public virtual Doctor Doctor { get; set; }
        public int? AssistantId { get; set; }
        public virtual User Assistant { get; set; }

        public int? InsuranceId { get; set; }
        public virtual Insurance Insurance { get; set; }
        public int? BookLetInsuranceTypeId { get; set; }
        public virtual BookLetInsuranceType BookLetInsuranceType { get; set; }
        [MaxLength(100)]
        public string BookLetNumber { get; set; }
        public int? BookLetPageNumber { get; set; }
        public DateTime? BookLetValidityDate { get; set; }
        public int? ReasonForReferenceId { get; set; }
        public virtual ReasonForReference ReasonForReference { get; set; }
        /// <summary>
        /// QueueId is the foreign key behind the DoctorReserveTime navigation, despite its name.
        /// </summary>
        [ForeignKey(nameof(DoctorReserveTime))] public int? QueueId { get; set; }
        public virtual DoctorReserveTime DoctorReserveTime { get; set; }
        public long CostOfVisit { get; set; }
        /// <summary>
        /// PatientShare and InsuranceShare, together with the supplementary share and the
        /// discounts, are what IsServiceAmountsFix checks against ServicesCost.
        /// </summary>
        public long PatientShare { get; set; }
        public long InsuranceShare { get; set; }
        public long ServicesCost { get; set; }
        public long UsedMaterialCost { get; set; }
        /// <summary>
        /// The used-material split is kept apart from the service split.
        /// CalculateSupplementShareAmount adds the supplementary material share to
        /// SupplemetInuranceShareAmount.
        /// </summary>
        public long UsedMaterialInsuranceShareAmount { get; set; }
        public long UsedMaterialSupplementInsuranceShareAmount { get; set; }
        public long UsedMaterialPatientShareAmount { get; set; }
        public long CenterDiscount { get; set; }
        public long DoctorDiscount { get; set; }
        public long ServiceDiscount { get; set; }
        public long CouponDiscount { get; set; }
        public int? CouponId { get; set; }
        public Coupon Coupon { get; set; }
        /// <summary>
        /// PayAble and Paid are the only amounts CalculatePatientDebt uses. Balance, not these,
        /// drives CalculatePatientCred.
        /// </summary>
        public long PayAble { get; set; }
        public long Paid { get; set; }
        public bool IsActivated { get; set; }
        /// <summary>
        /// On a confirmed reception the sale of its materials sets the delivered state (100, fully delivered).
        /// </summary>
        public bool Confirm { get; set; }
        public int DeliveredStatusCode { get; set; }
        public string? DeliveredStatus { get; set; }
        public long MoneyBackToPatient { get; set; }
        [ForeignKey(nameof(MoneyBackBank))] public int? MoneyBackBankId { get; set; }
        public Bank MoneyBackBank { get; set; }
        [MaxLength(100)]
        public string TaminDeliverParaTrackingCode { get; set; }
        [MaxLength(100)]
        public string SalamatDeliverParaTrackingCode { get; set; }

        /// <summary>
        /// Balance is a backing field with a pass-through property. A negative value is read as
        /// patient credit by CalculatePatientCred.
        /// </summary>
        private long _balance;
        public long Balance
        {
            get => _balance;
            set
            {
                _balance = value;
            }
        }
        public long RentalDeviceDiscount { get; set; }
        public long RentalDeviceCost { get; set; }
        public bool IsVisited { get; set; }
        [MaxLength(200)]
        public string Comment { get; set; }
        public DateTime? CommentTime { get; set; }
        public bool IsTemporary { get; set; }
        public bool IsVisit { get; set; }
        [MaxLength(200)]
        public string EprscId { get; set; }
        public bool FastReception { get; set; }
        /// <summary>
        /// Not stored as a column. It is true only when ServicesCost equals the exact sum of the
        /// shares and discounts on the right; a null supplementary share counts as 0. Example:
        /// ServicesCost 1000, PatientShare 300, InsuranceShare 600, supplementary null,
        /// InsuranceContractDiscount 50, ServiceDiscount 50, Center and Doctor discounts 0 gives
        /// 1000, so true. CouponDiscount and the used-material amounts are not part of the sum.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public bool IsServiceAmountsFix => ServicesCost == PatientShare + InsuranceShare + (SupplemetInuranceShareAmount ?? 0) + InsuranceContractDiscount + ServiceDiscount + CenterDiscount + DoctorDiscount;
        [MaxLength(200)]
        public string SamadCode { get; set; }
        [MaxLength(200)]
        public string ParaClinicEprscId { get; set; }
        [MaxLength(200)]
        public string SalamatReferenceCode { get; set; }
        [MaxLength(200)]
        public string ReferenceSamadCode { get; set; }
        [MaxLength(200)]
        public string SalamatTrackingCode { get; set; }

        /// <summary>
        /// The source of CalculateDiscounts. A null list makes each of its three sums 0.
        /// </summary>
        public virtual List<DoneService> DoneServices { get; set; }
        public virtual ICollection<Gallery> Galleries { get; set; }
        public int CreatorId { get; set; } // تولیدکننده قبض
        public User Creator { get; set; }
        public virtual ICollection<PrescribedDrug> PrescribedDrugs { get; set; }
        public virtual ICollection<PrescribedLaboratory> PrescribedLaboratories { get; set; }
        public virtual ICollection<UsedMaterial> UsedMaterials { get; set; }
        public virtual ICollection<WaitingVisit> WaitingVisits { get; set; }
        public virtual ICollection<VisitNote> VisitNotes { get; set; }
        public virtual ICollection<History> Histories { get; set; }
        public virtual ICollection<OnlineConsultant> OnlineConsultants { get; set; }
        public virtual ICollection<Consultation> Consultations { get; set; }
        /// <summary>
        /// ToothDetails, Invoices, ReceptionServices, ReceptionPayments and AccountDocuments start
        /// as empty lists on a new instance. Every other collection here starts null until it is
        /// assigned or loaded, so callers must check for null before adding to those.
        /// </summary>
        public virtual ICollection<ToothDetail> ToothDetails { get; set; } = new List<ToothDetail>();
        public string ServiceInfo { get; set; }
        public virtual ICollection<Invoice> Invoices { get; set; } = new List<Invoice>();
        public virtual ICollection<ReceptionServiceLine> ReceptionServices { get; set; } = new List<ReceptionServiceLine>();
        public ShamsiDate CreatedOnShamsi { get; set; } = new();
        /// <summary>
        /// Not stored. It depends only on InsuranceId, so it is true even when the Insurance
        /// navigation was not loaded.
        /// </summary>
        [NotMapped] public bool HasInsurance => InsuranceId != null;
        public List<ReceptionPayment> ReceptionPayments { get; set; } = new List<ReceptionPayment>();
        public List<ReceptionAccountDocument> AccountDocuments { get; set; } = new List<ReceptionAccountDocument>();
        public ICollection<WarehouseTransaction> WareHouseTransactions { get; set; }
        public ICollection<DentalStatus> DentalStatuses { get; set; }

        public int? CustomId { get; set; } // کاستوم فیلد
        public string UniqueId { get; set; } // کاستوم فیلد
        public int? DepartmentId { get; set; }
        public virtual Department Department { get; set; }
        [ForeignKey(nameof(InsuranceFunds))] public int? InsuranceFundsId { get; set; } // صندوق بیمه
        public virtual InsuranceFunds InsuranceFunds { get; set; }
        public string TaminTrackingCode { get; set; } // شماره پیگیری فاکتور تامین اجتماعی
        public Guid? DebtSettlementGroup { get; set; } // یک اسم گروه که برا مانده پرداخت ها ست میشه
        [ForeignKey(nameof(Revoker))] public int? RevokerId { get; set; }
        public virtual User Revoker { get; set; }
        [ForeignKey(nameof(Reagent))]
        public int? ReagentId { get; set; }
        public Reagent Reagent { get; set; }
        public int? UsedReasonForReferenceIdForPrescribeDrug { get; set; }
        public int? AssistantReserveTimeId { get; set; }
        public AssistantReserveTime AssistantReserveTime { get; set; }
        [ForeignKey(nameof(SupplementaryInsurance))] public int? SupplementInsuranceId { get; set; }
        public SupplementaryInsurance SupplementaryInsurance { get; set; }
        /// <summary>
        /// Nullable. Both IsServiceAmountsFix and CalculateSupplementShareAmount treat null as 0.
        /// </summary>
        public long? SupplemetInuranceShareAmount { get; set; }
        [ForeignKey(nameof(SupplementaryInsuranceContract))]
        public int? SupplemetInuranceContractId { get; set; }
        public SupplementaryInsuranceContract SupplementaryInsuranceContract { get; set; }
        public long? LimitOfSupplementaryinsuranceAmount { get; set; }
        [ForeignKey(nameof(InsuranceContract))]
        public int? InsuranceContractId { get; set; }
        public InsuranceContract InsuranceContract { get; set; }
        [ForeignKey(nameof(Room))]
        public int? RoomId { get; set; }
        public Room Room { get; set; }
        public ICollection<ReceptionRentalDevice> RentalDevices { get; set; }
        public bool PrescriptionSmsSend { get; set; }// حراز اینکه پیامک ارسال نسخه برا این قبض ارسال شده و دوباره ارسال نمستفه
        public bool SurveySmsSend { get; set; }// حراز اینکه پیامک نظر سنجی برا این قبض ارسال شده و دوباره ارسال نمستفه
        public virtual ICollection<ReceptionAssistantSelected> ReceptionAssistantSelected { get; set; }
        public ICollection<ParaClinicReportHelpFile> ParaClinicReportHelpFiles { get; set; }
        public long InsuranceContractDiscount { get; set; }
        public bool NeedApproval { get; set; }
        public int? ApproverId { get; set; }
        public virtual User Approver { get; set; }
        public DateTime? ApprovedTime { get; set; }
        public int? SharedFolderId { get; set; }
        public SharedFolder SharedFolder { get; set; }
        public int? ExternalDoctorId { get; set; }
        public ExternalDoctor ExternalDoctor { get; set; }
        public byte[] FingerPrintData { get; set; }
        public byte[] FingerPrintImage { get; set; }
        public long CalculatedPayable { get; set; }
        public bool IsCustomPayable { get; set; }
        public long SupplementInsuranceContractDiscount { get; set; }
        public long ServicesRoundingOffset { get; set; }
        public bool HaveStep { get; set; }
        [MaxLength(500)]
        public string RevokeDescription { get; set; }
        public int? GroupId { get; set; }
        public ReceptionGroup Group { get; set; }
        public ReceptionStatus StatusId { get; set; }
        [ForeignKey(nameof(StatusChanger))]
        public int? StatusChangerId { get; set; }
        public virtual User StatusChanger { get; set; }
        public DateTime? StatusChangedAt { get; set; }
        public int LabReportPrintCount { get; set; }
        /// <summary>
        /// تاریخی که بیمار درخواست ملاقات میکند
        /// </summary>
        public DateTime? AnswerDate { get; set; }
        /// <summary>
        /// تاریخ مراجعه بیمار
        /// </summary>
        public DateTime? PrescriptionDate { get; set; }
        public ICollection<WalletTransaction> WalletTransactions { get; set; }
        public bool IsBalanceFixed { get; set; }
        public long SupplementInsuranceDeductibleGap { get; set; }

        /// <summary>
        /// این مورد فقط با توجه به روش تخفیف بیمه باید وارد شود، اگر روش تخفیف فقط ارزشی باشد این مورد پر میشود. چنانچه روش تخفیفی از نوع مبلغی و درصدی باشد باید مبلغ قابل پرداخت با تخفیف بیمه ست شود و بعد برای نمایش و اعمال تخفیف در قبض این مورد نیز پر میشود.
        /// </summary>
        public long DiscountAmountForInsurance { get; set; }
        /// <summary>
        /// این مورد فقط با توجه به روش تخفیف بیمه باید وارد شود، اگر روش تخفیف فقط ارزشی باشد این مورد پر میشود. چنانچه روش تخفیفی از نوع مبلغی و درصدی باشد باید مبلغ قابل پرداخت با تخفیف بیمه ست شود و بعد برای نمایش و اعمال تخفیف در قبض این مورد نیز پر میشود.
        /// </summary>
        public long DiscountAmountForSupplementInsurance { get; set; }
        public int? AttendanceId { get; set; }
        public Attendance Attendance { get; set; }

        [MaxLength(1000)]
        public string DitasCompositionId { get; set; }
        [MaxLength(1000)]
        public string DitasPatientId { get; set; }
        public bool IsMedicalRecordsApproved { get; set; }
        public int? MedicalRecordsApprovedBy { get; set; }
        public virtual User MedicalRecordsApprover { get; set; }
        public DateTime? MedicalRecordsApprovalDate { get; set; }

        public decimal Score { get; set; }
        public bool IsScoreSpent { get; set; }
        public DateTime? NextVisitDate { get; set; }
        [MaxLength(1000)]
        public string NextVisitDateComment { get; set; }
        public int PrintCount { get; set; }

        public int? TechnicalDoctorId { get; set; }
        public Doctor TechnicalDoctor { get; set; }
        public int? ShiftTimeId { get; set; }
        public ShiftTime ShiftTime { get; set; }
        /// <summary>
        /// The doctor who referred the patient; the doctors' salary report pays him as well.
        /// </summary>
        [ForeignKey(nameof(ReferenceDoctor))] public int? ReferenceDocId { get; set; }
        public Doctor ReferenceDoctor { get; set; }

        /// <summary>
        /// The receipt's amounts by way of payment, each beside its refund (a report takes the
        /// payment minus the refund), read by the daily receipts report and the balance sheet.
        /// </summary>
        public PatientAccountTypeEnum? PatientAccountType { get; set; }
        [MaxLength(100)]
        public string PosTrackingNumber1 { get; set; }
        [MaxLength(100)]
        public string PosTrackingNumber2 { get; set; }
        public long PosPayment1 { get; set; }
        public long PosRefund1 { get; set; }
        public long PosPayment2 { get; set; }
        public long PosRefund2 { get; set; }
        public long CardPayment { get; set; }
        public long CardPaymentRefund { get; set; }
        public int ChequeNumber { get; set; }
        public long ChequePayment { get; set; }
        public long ChequeRefund { get; set; }
        public long TotalOtherPriceReceived { get; set; }
        public long TotalOtherPriceReceivedRefund { get; set; }
        public long TotalDollar { get; set; }
        public long TotalDollarRefund { get; set; }
        public long TransactionTotalPriceRefund { get; set; }
        public long Imprestee { get; set; }
        public long ImprestRefund { get; set; }
        public long RoundingPriceRefund { get; set; }
        public long CenterDiscountRefund { get; set; }
        public long PrescriptionDiscount { get; set; }
        public long PrescriptionDiscountRefund { get; set; }
        public long OffDiscount { get; set; }
        public long OffDiscountRefund { get; set; }
        public long DiscountAlone { get; set; }
        public long DiscountAloneRefund { get; set; }
        public long CollectableFromPatientsRefund { get; set; }
        public long TotalPendingAmount { get; set; }
        /// <summary>
        /// A non-nullable enum, so an instance that never sets it holds the enum's zero value.
        /// </summary>
        public ReceptionSourceTypeEnum SourceType { get; set; }
        public ReceptionCashOptionEnum? ReceptionCashOption { get; set; }
        public DiagnosticStatusTypeEnum? DiagnosticStatusType { get; set; }
        public int? HospitalizationId { get; set; }
        public Hospitalization Hospitalization { get; set; }
        public int? VisitId { get; set; }
        public Visit Visit { get; set; }

        #region methods
        /// <summary>
        /// Copies the assignees of the update model as they stand, so a null clears that assignee.
        /// </summary>
        public void MapReceptionUpdateModel(VelraNo.Domain.Models.ReceptionUpdateModel model)
        {
            AssistantId = model.AssistantId;
            DoctorId = model.DoctorId;
            // Only these three assignee ids change. No other member of the entity is touched by
            // the call.
            ExternalDoctorId = model.ExternalDoctorId;
        }
        /// <summary>
        /// Sums CenterDiscount, Discount and ServiceDiscount over DoneServices, one separate pass
        /// per field. A null list adds 0 for each. The "is var" pattern captures the total, and any
        /// total of zero or below returns 0. Example: totals 100, −300 and 50 give −150, so the
        /// result is 0. Totals 100, 20 and 30 give 150.
        /// </summary>
        public long CalculateDiscounts() => (DoneServices?.Sum(x => x.CenterDiscount) ?? 0) +
                                            (DoneServices?.Sum(x => x.Discount) ?? 0) +
                                            (DoneServices?.Sum(x => x.ServiceDiscount) ?? 0) is var discounts && discounts <= 0
            ? 0
            : discounts;
        /// <summary>
        /// Calculates patient's debt for this reception
        /// </summary>
        /// <returns>patient's debt which is payable pay minus paid</returns>
        public long CalculatePatientDebt() => PayAble > 0 && Paid < PayAble
                                              && IsDelete == false
            ? PayAble - Paid
            : 0;
        /// <summary>
        /// Calculates patient's cred for this reception
        /// </summary>
        /// <returns>patient's cred which is balance pay plus</returns>
        public long CalculatePatientCred() => Balance < 0
            ? Math.Abs(Balance)
            : 0;
        /// <summary>
        /// A null supplementary share counts as 0. Example: null plus a material share of 40 gives
        /// 40.
        /// </summary>
        public long CalculateSupplementShareAmount() => (SupplemetInuranceShareAmount ?? 0) + UsedMaterialSupplementInsuranceShareAmount;
        /// <summary>
        /// The name methods concatenate before interpolating, and null parts become empty strings.
        /// A missing person gives " ", and a missing first name gives " " followed by the last
        /// name.
        /// </summary>
        public string GetDoctorName() =>
            $"{Doctor?.User?.FirstName + " " + Doctor?.User?.LastName}";
        public string GetAssistantName() =>
            $"{Assistant?.FirstName + " " + Assistant?.LastName}";
        public string GetPatientName() =>
            $"{Patient?.User?.FirstName + " " + Patient?.User?.LastName}";
        public string GetCreatorName() =>
            $"{Creator?.FirstName + " " + Creator?.LastName}";
        #endregion
    }
}
