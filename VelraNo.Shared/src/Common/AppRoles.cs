/*
 * Defines a flat catalogue of public string constants grouped loosely by feature area, for any
 * code that needs to name one of these entries by a fixed string. Most values come from nameof
 * applied to the field itself, so each string is spelled exactly like its identifier and is fixed
 * at compile time. The class has no methods, no instance state and no required call order; nothing
 * here calls anything else. No two constants share a value, and none of the values contains a
 * space or a comma, so a comma-joined list of them splits back into the same entries.
 */
namespace VelraNo.Shared.Common
{
    /// <summary>
    /// Declared as an ordinary public class rather than a static one, but every member is const,
    /// and consts are implicitly static, so callers read them as AppRoles.Name and an instance adds
    /// nothing. The compiler copies each const value into every assembly that references it, so
    /// after a value changes, the dependent assemblies must be rebuilt or they keep the old text.
    /// </summary>
    public class AppRoles
    {
        /// <summary>
        /// nameof is resolved by the compiler to the member's simple name, so this value is the
        /// nine-character string "BasicMenu". Using nameof inside the field's own initializer is
        /// legal because nameof never reads the field's value. Renaming the field therefore renames
        /// the value, and any copy of the old text held elsewhere stops matching.
        /// </summary>
        public const string BasicMenu = nameof(BasicMenu);

        /// <summary>
        /// The == operator on strings compares ordinally and case-sensitively, which keeps
        /// "Doctors" apart from the entries that begin with "DoctorS". Under a case-insensitive
        /// prefix test, "doctors" would be a prefix of "doctorsecretary", "doctorservice",
        /// "doctorshift" and "doctorsetting", so those entries would be treated as if they began
        /// with this one.
        /// </summary>
        public const string Doctors = nameof(Doctors);
        /// <summary>
        /// Because these are const rather than static readonly, they can be used as attribute
        /// arguments and as switch case labels. For example, case AppRoles.AddDoctor: matches only
        /// the exact nine-character text "AddDoctor" and not "AddDoctorSecretary" or
        /// "AddDoctorService".
        /// </summary>
        public const string AddDoctor = nameof(AddDoctor);
        public const string EditDoctor = nameof(EditDoctor);
        public const string DeleteDoctor = nameof(DeleteDoctor);
        public const string DoctorDetail = nameof(DoctorDetail);
        public const string DoctorReport = nameof(DoctorReport);
        /// <summary>
        /// "DoctorShift" appears as a substring of the add, remove and edit shift entries that
        /// follow further down. A Contains test built on this value would therefore match those
        /// entries as well, while an equality test matches only this one.
        /// </summary>
        public const string DoctorShift = nameof(DoctorShift);
        public const string DoctorSecretary = nameof(DoctorSecretary);
        /// <summary>
        /// The add and remove entries for this pair use different word orders. Prefixing "Remove"
        /// to "DoctorSecretary" gives "RemoveDoctorSecretary", which is not a value in this class,
        /// so names like these cannot be derived from a stem and must be referenced as they are
        /// spelled.
        /// </summary>
        public const string AddDoctorSecretary = nameof(AddDoctorSecretary);
        public const string RemoveSecretaryFromDoctor = nameof(RemoveSecretaryFromDoctor);
        /// <summary>
        /// This family puts the verb before the stem (AddDoctorReasonForReference), while the
        /// drug-interference and laboratory-text families below put it after
        /// (DoctorDrugInterferenceAdd). Code that builds names by joining a verb and a stem has to
        /// follow whichever order each family uses.
        /// </summary>
        public const string DoctorReasonForReference = nameof(DoctorReasonForReference);
        public const string AddDoctorReasonForReference = nameof(AddDoctorReasonForReference);
        public const string EditDoctorReasonForReference = nameof(EditDoctorReasonForReference);
        public const string DeleteDoctorReasonForReference = nameof(DeleteDoctorReasonForReference);
        /// <summary>
        /// The verb comes last here, so the add entry is "DoctorDrugInterferenceAdd". The text
        /// "AddDoctorDrugInterference" is not a value anywhere in this class.
        /// </summary>
        public const string DoctorDrugInterference = nameof(DoctorDrugInterference);
        public const string DoctorDrugInterferenceAdd = nameof(DoctorDrugInterferenceAdd);
        public const string DoctorDrugInterferenceEdit = nameof(DoctorDrugInterferenceEdit);
        public const string DoctorDrugInterferenceDelete = nameof(DoctorDrugInterferenceDelete);
        /// <summary>
        /// Same verb-last layout as the drug-interference family: the stem "DoctorTextLaboratory"
        /// is a prefix of its Add, Edit and Delete entries, so a prefix test with the stem matches
        /// all four values.
        /// </summary>
        public const string DoctorTextLaboratory = nameof(DoctorTextLaboratory);
        public const string DoctorTextLaboratoryAdd = nameof(DoctorTextLaboratoryAdd);
        public const string DoctorTextLaboratoryEdit = nameof(DoctorTextLaboratoryEdit);
        public const string DoctorTextLaboratoryDelete = nameof(DoctorTextLaboratoryDelete);
        /// <summary>
        /// "DoctorService" is a prefix of "DoctorServiceMaterial" further down and a substring of
        /// the add, edit, remove, report and copy entries in this group. An exact comparison is the
        /// only kind that separates it from them.
        /// </summary>
        public const string DoctorService = nameof(DoctorService);
        public const string AddDoctorService = nameof(AddDoctorService);
        public const string EditDoctorService = nameof(EditDoctorService);
        /// <summary>
        /// This family uses "Remove" where many other families use "Delete". The text
        /// "DeleteDoctorService" is not a value in this class.
        /// </summary>
        public const string RemoveDoctorService = nameof(RemoveDoctorService);
        public const string ReportDoctorService = nameof(ReportDoctorService);
        /// <summary>
        /// The verb leads here ("CopyDoctorService"), while the matching center entry puts it last
        /// ("CenterServiceCopy"). The two strings share no common prefix.
        /// </summary>
        public const string CopyDoctorService = nameof(CopyDoctorService);

        /// <summary>
        /// As with "Doctors", a case-insensitive prefix test would make "patients" a prefix of
        /// "patientsms" and "patientsummary". Ordinal equality keeps all three distinct.
        /// </summary>
        public const string Patients = nameof(Patients);
        public const string AddPatient = nameof(AddPatient);
        public const string EditPatient = nameof(EditPatient);
        public const string DeletePatient = nameof(DeletePatient);
        public const string PatientDetail = nameof(PatientDetail);
        public const string PatientReport = nameof(PatientReport);
        /// <summary>
        /// "PatientHistory" is a suffix of the later "ViewPatientHistory". The two are separate
        /// values, so a check against one does not accept the other.
        /// </summary>
        public const string PatientHistory = nameof(PatientHistory);
        public const string PatientGallery = nameof(PatientGallery);
        public const string PatientVitalSign = nameof(PatientVitalSign);
        public const string PatientLaboratory = nameof(PatientLaboratory);
        public const string PatientAllergy = nameof(PatientAllergy);
        public const string PatientReferral = nameof(PatientReferral);
        /// <summary>
        /// This entry carries no "Patient" stem, so any grouping of the patient entries by a shared
        /// prefix leaves it out.
        /// </summary>
        public const string MergeArchive = nameof(MergeArchive);
        public const string PatientOldArchive = nameof(PatientOldArchive);
        public const string PatientInterest = nameof(PatientInterest);

        /// <summary>
        /// "ReserveTime" (11 characters) is the leading text of eight other values: Add, Merge,
        /// Delete, Reception, Guest, SendSms, Cancel and Report follow it directly.
        /// "PrintReserveTime" contains it without starting with it.
        /// </summary>
        public const string ReserveTime = nameof(ReserveTime);

        /// <summary>
        /// No value in the class begins with "Reports", so a prefix test using this value picks up
        /// none of the many "Report…" entries such as "ReportToday" or "ReportAllDates".
        /// </summary>
        public const string Reports = nameof(Reports);
        public const string ReceptionReport = nameof(ReceptionReport);
        /// <summary>
        /// "CashReport" is contained in "PrintCashReport" and is a prefix of "CashReportPrint".
        /// Those two later entries hold the same words in different orders, yet they are two
        /// distinct strings.
        /// </summary>
        public const string CashReport = nameof(CashReport);
        /// <summary>
        /// "ServicesReport", declared further down, differs from this value only by one letter, and
        /// no other value contains "ServiceReport", so only an exact match on this spelling selects
        /// this entry.
        /// </summary>
        public const string ServiceReport = nameof(ServiceReport);
        /// <summary>
        /// "UsedMaterialReport" is the ending of "ReportUsedMaterialReport", so an EndsWith or
        /// Contains test with this value also accepts that later entry.
        /// </summary>
        public const string UsedMaterialReport = nameof(UsedMaterialReport);
        /// <summary>
        /// "InsuranceReport" is contained in the three "SupplementaryInsuranceReport…" entries but
        /// not in "InsurancesReport" or "AllInsurancesReport", because of the extra "s" in those
        /// two.
        /// </summary>
        public const string InsuranceReport = nameof(InsuranceReport);
        public const string AllReport = nameof(AllReport);

        /// <summary>
        /// A single-word value with no other entry containing it, so substring and exact tests
        /// behave the same for it.
        /// </summary>
        public const string Chat = nameof(Chat);

        /// <summary>
        /// "Sms" occurs inside many later values, among them "PatientSms", "SendSmsPanel",
        /// "SmsSettings" and "ReserveTimeSendSms". A Contains test with this three-letter value
        /// matches all of them.
        /// </summary>
        public const string Sms = nameof(Sms);
        public const string Notes = nameof(Notes);

        /// <summary>
        /// "Setting" is contained in "DoctorSetting", "CenterSetting", "CenterSettingMenu",
        /// "GeneralSettings" and several other settings entries, but no value starts with it except
        /// itself.
        /// </summary>
        public const string Setting = nameof(Setting);
        /// <summary>
        /// The stem is a prefix of its three verb-last entries, so "WiseText" plus "Add" gives
        /// exactly the next value, "WiseTextAdd".
        /// </summary>
        public const string WiseText = nameof(WiseText);
        public const string WiseTextAdd = nameof(WiseTextAdd);
        public const string WiseTextEdit = nameof(WiseTextEdit);
        public const string WiseTextDelete = nameof(WiseTextDelete);

        /// <summary>
        /// More than a dozen values start with "Visit", including "VisitDrug", "VisitSummary",
        /// "VisitReason" and "VisitDescription". "AddVisitText", "AddVisitImage" and
        /// "AddVisitReason" contain it but begin with "Add".
        /// </summary>
        public const string Visit = nameof(Visit);
        public const string VisitDrug = nameof(VisitDrug);
        public const string VisitParaClinic = nameof(VisitParaClinic);

        /// <summary>
        /// پذیرش
        /// </summary>
        public const string Reception = nameof(Reception);
        /// <summary>
        /// This reception family uses "Revoke" rather than "Delete". The text "DeleteReception" is
        /// not a value here, while "ReportReceptionRevoke" reuses the same verb.
        /// </summary>
        public const string AddReception = nameof(AddReception);
        public const string EditReception = nameof(EditReception);
        public const string RevokeReception = nameof(RevokeReception);
        /// <summary>
        /// "Cash" is a prefix of "CashReport" and "CashReportPrint", but not of the "ReportCach…"
        /// entries, whose spelling does not contain "Cash".
        /// </summary>
        public const string Cash = nameof(Cash);

        /// <summary>
        /// تغییر مبلغ قابل پرداخت در پذیرش
        /// </summary>
        public const string ChangeReceptionPayable = nameof(ChangeReceptionPayable);

        /// <summary>
        /// تغییر تاریخ پذیرش
        /// </summary>
        public const string ChangeReceptionDate = nameof(ChangeReceptionDate);

        /// <summary>
        /// علائم حیاتی
        /// </summary>
        public const string DoctorVitalSign = nameof(DoctorVitalSign);

        /// <summary>
        /// The plural form stands alone while the verbs use the singular ("AddAssistant",
        /// "EditAssistant"), so "Add" plus this value, "AddAssistants", is not a value here.
        /// </summary>
        public const string Assistants = nameof(Assistants);

        /// <summary>
        /// "Bank" is a prefix of "BankTransactionReport" and is contained in "AddBank", "EditBank",
        /// "DeleteBank" and "CenterBanks".
        /// </summary>
        public const string Bank = nameof(Bank);
        public const string BookLetInsuranceType = nameof(BookLetInsuranceType);
        /// <summary>
        /// "City" is contained in "AddCity", "EditCity" and "DeleteCity". Because "CityX"-style
        /// entries do not exist, a prefix test matches only this value.
        /// </summary>
        public const string City = nameof(City);

        /// <summary>
        /// بخش و پاراکلینیک
        /// </summary>
        public const string Clinic = nameof(Clinic);

        /// <summary>
        /// "Disease" appears inside "PatientDisease", "AddDisease", "AddSpecialDisease" and
        /// "VisitSpecialDiseases", so only an exact comparison isolates this entry.
        /// </summary>
        public const string Disease = nameof(Disease);
        public const string DoctorClinic = nameof(DoctorClinic);
        public const string DoctorSetting = nameof(DoctorSetting);
        /// <summary>
        /// "Insurances" is a prefix of "InsurancesReport" and "InsurancesFunds" and is contained in
        /// "AllInsurancesReport". The singular "Insurance" is not itself a value.
        /// </summary>
        public const string Insurances = nameof(Insurances);
        public const string AllInsurancesReport = nameof(AllInsurancesReport);
        public const string InsurancesReport = nameof(InsurancesReport);
        public const string InsurancesFunds = nameof(InsurancesFunds);
        /// <summary>
        /// The plural stem goes with plural verbs ("AddMaterials", "EditMaterials"), while the
        /// center entries use the singular ("AddCenterMaterial"). The two spellings cannot be
        /// produced from each other by adding a verb.
        /// </summary>
        public const string Materials = nameof(Materials);
        public const string Offices = nameof(Offices);
        public const string Organizations = nameof(Organizations);
        public const string PatientDisease = nameof(PatientDisease);
        /// <summary>
        /// The disease entries for a patient have only Add and Delete forms, both verb-last, so
        /// "PatientDisease" is a prefix of each.
        /// </summary>
        public const string PatientDiseaseAdd = nameof(PatientDiseaseAdd);
        public const string PatientDiseaseDelete = nameof(PatientDiseaseDelete);
        public const string PatientSms = nameof(PatientSms);
        public const string PatientDoctors = nameof(PatientDoctors);
        public const string PrescribeDrug = nameof(PrescribeDrug);
        public const string PrescribeLaboratory = nameof(PrescribeLaboratory);
        public const string Services = nameof(Services);
        /// <summary>
        /// "WareHouse" with a capital H differs ordinally from "Warehouse". A
        /// StartsWith("WareHouse") test with the default ordinal comparison matches "WareHouseList"
        /// and "WareHouseKardex" but misses "WarehouseReceipt", "WarehouseOrderLimit" and
        /// "WarehouseTransferOperations".
        /// </summary>
        public const string WareHouse = nameof(WareHouse);

        /// <summary>
        /// استان
        /// </summary>
        public const string State = nameof(State);

        /// <summary>
        /// "Accounting" is a prefix of "AccountingPerson", "AccountingReports" and
        /// "AccountingSettings". It is not a prefix of the "AccountDocument…" entries, which lack
        /// the "ing".
        /// </summary>
        public const string Accounting = nameof(Accounting);
        public const string AccountingPerson = nameof(AccountingPerson);
        public const string AdministrativeCost = nameof(AdministrativeCost);

        /// <summary>
        /// تنظیمات مراکز
        /// </summary>
        public const string CenterSettingMenu = nameof(CenterSettingMenu);
        /// <summary>
        /// "Contact" is a prefix of "ContactGroup", and likewise "ReportContact" is a prefix of
        /// "ReportContactGroup"; only an exact comparison separates each pair.
        /// </summary>
        public const string Contact = nameof(Contact);
        /// <summary>
        /// "Department" starts "DepartmentShift" and "DepartmentFinancialReport" and is contained
        /// in its Add, Edit and Delete entries.
        /// </summary>
        public const string Department = nameof(Department);
        /// <summary>
        /// "SaleFactor" is contained in "AddSaleFactor", "EditSaleFactor", "DeleteSaleFactor" and
        /// "WareHouseSaleFactor".
        /// </summary>
        public const string SaleFactor = nameof(SaleFactor);
        public const string PurchaseFactor = nameof(PurchaseFactor);

        /// <summary>
        /// اعلانات
        /// </summary>
        public const string Notification = nameof(Notification);

        /// <summary>
        /// مشاوره آنلاین
        /// </summary>
        public const string OnlineConsultant = nameof(OnlineConsultant);

        /// <summary>
        /// مدیریت نقش‌های کاربری
        /// </summary>
        public const string UserRoles = nameof(UserRoles);

        /// <summary>
        /// These reservation verbs come after the stem, unlike the "AddDoctor" pattern, so
        /// "ReserveTime" plus "Add" yields this value while "AddReserveTime" is not a value here.
        /// </summary>
        public const string ReserveTimeAdd = nameof(ReserveTimeAdd);
        public const string ReserveTimeMerge = nameof(ReserveTimeMerge);
        public const string ReserveTimeDelete = nameof(ReserveTimeDelete);
        /// <summary>
        /// "Report" by itself is not a value, and the entries beginning with it (such as
        /// "ReportAllDates" and "ReportToday") have no common stem besides that word.
        /// </summary>
        public const string ReportAllDates = nameof(ReportAllDates);
        public const string ReportAccessOtherUserData = nameof(ReportAccessOtherUserData);
        public const string ReportToday = nameof(ReportToday);
        /// <summary>
        /// The plural heads the group while the verbs take the singular, as with the assistants:
        /// "AddSecretary", not "AddSecretaries".
        /// </summary>
        public const string Secretaries = nameof(Secretaries);
        public const string AddSecretary = nameof(AddSecretary);
        public const string EditSecretary = nameof(EditSecretary);
        public const string DeleteSecretary = nameof(DeleteSecretary);

        /// <summary>
        /// گزارش فعالیت منشی
        /// </summary>
        public const string SecretaryReport = nameof(SecretaryReport);

        /// <summary>
        /// The assistant report entry puts "Report" first ("ReportAssistant"), whereas the
        /// secretary one puts it last ("SecretaryReport"), so there is no single pattern for report
        /// entries.
        /// </summary>
        public const string AddAssistant = nameof(AddAssistant);
        public const string EditAssistant = nameof(EditAssistant);
        public const string DeleteAssistant = nameof(DeleteAssistant);
        public const string ReportAssistant = nameof(ReportAssistant);

        /// <summary>
        /// "CenterService" is a prefix of "CenterServiceMaterial" and "CenterServiceCopy" and is
        /// contained in its add, edit and delete entries.
        /// </summary>
        public const string CenterService = nameof(CenterService);
        public const string AddWareHouse = nameof(AddWareHouse);
        public const string EditWareHouse = nameof(EditWareHouse);
        public const string DeleteWareHouse = nameof(DeleteWareHouse);
        /// <summary>
        /// "Factor" is contained in every sale and purchase factor entry, so a substring test with
        /// it covers both families at once.
        /// </summary>
        public const string Factor = nameof(Factor);
        public const string AddSaleFactor = nameof(AddSaleFactor);
        public const string EditSaleFactor = nameof(EditSaleFactor);
        public const string DeleteSaleFactor = nameof(DeleteSaleFactor);
        public const string AddPurchaseFactor = nameof(AddPurchaseFactor);
        public const string EditPurchaseFactor = nameof(EditPurchaseFactor);
        public const string DeletePurchaseFactor = nameof(DeletePurchaseFactor);
        /// <summary>
        /// "CenterMaterial" is contained in the two "UpdateCenterMaterial…" entries, the add, edit
        /// and delete entries and "WareHouseCenterMaterial", but it is a prefix of none.
        /// </summary>
        public const string CenterMaterial = nameof(CenterMaterial);
        public const string UpdateCenterMaterialPrice = nameof(UpdateCenterMaterialPrice);
        public const string UpdateCenterMaterialOrderLimit = nameof(UpdateCenterMaterialOrderLimit);
        /// <summary>
        /// Three parallel entries share the ending "ServiceMaterial": doctor, assistant and center.
        /// An EndsWith("ServiceMaterial") test matches all three.
        /// </summary>
        public const string DoctorServiceMaterial = nameof(DoctorServiceMaterial);
        public const string AssistantServiceMaterial = nameof(AssistantServiceMaterial);

        public const string AddAccounDocument = nameof(AddAccounDocument);
        public const string UpdateCenterAccountingCodes = nameof(UpdateCenterAccountingCodes);
        public const string UpdateAccountDocument = nameof(UpdateAccountDocument);
        public const string RevokeAccountDocuement = nameof(RevokeAccountDocuement);
        /// <summary>
        /// This and the nine following values all begin with "AccountDocument". None of them begins
        /// with "AccountingDocument", the stem used by the "Show…"/"Add…" document entries further
        /// down.
        /// </summary>
        public const string AccountDocumentList = nameof(AccountDocumentList);
        public const string AccountDocumentBrowse = nameof(AccountDocumentBrowse);
        public const string AccountDocumentReceipt = nameof(AccountDocumentReceipt);
        public const string AccountDocumentPaymentNotice = nameof(AccountDocumentPaymentNotice);
        public const string AccountDocumentMoneyTransfer = nameof(AccountDocumentMoneyTransfer);
        public const string AccountDocumentCost = nameof(AccountDocumentCost);
        public const string AccountDocumentIncome = nameof(AccountDocumentIncome);
        public const string AccountDocumentCashWithdrawal = nameof(AccountDocumentCashWithdrawal);
        public const string AccountDocumentCashDeposit = nameof(AccountDocumentCashDeposit);
        public const string AccountDocumentInstallments = nameof(AccountDocumentInstallments);

        /// <summary>
        /// گزارش یک روز قبل 
        /// </summary>
        public const string ReportOneDayAgo = nameof(ReportOneDayAgo);

        /// <summary>
        /// گزارش هفت روز قبل 
        /// </summary>
        public const string ReportSevenDaysAgo = nameof(ReportSevenDaysAgo);

        /// <summary>
        /// گزارش سی روز قبل 
        /// </summary>
        public const string ReportThirtyDaysAgo = nameof(ReportThirtyDaysAgo);

        /// <summary>
        /// گزارش یک سال قبل
        /// </summary>
        public const string ReportOneYearAgo = nameof(ReportOneYearAgo);

        /// <summary>
        /// تغییر شماره سلامتی بیمار
        /// </summary>
        public const string ChangePatientSalamatPhone = nameof(ChangePatientSalamatPhone);

        /// <summary>
        /// دوره درمان برای بیمار
        /// </summary>
        public const string PatientTreatmentPeriod = nameof(PatientTreatmentPeriod);

        /// <summary>
        /// خلاصه پرونده بیمار
        /// </summary>
        public const string PatientSummary = nameof(PatientSummary);

        /// <summary>
        /// ثبت نوبت در پذیرش
        /// </summary>
        public const string ReserveTimeReception = nameof(ReserveTimeReception);

        /// <summary>
        /// ثبت پیامک ویزیت در نوبت دهی
        /// </summary>
        public const string ReserveTimeGuest = nameof(ReserveTimeGuest);

        /// <summary>
        /// تخصیص منشی به پزشک
        /// </summary>
        public const string AssignSecretaryToDoctor = nameof(AssignSecretaryToDoctor);

        /// <summary>
        /// افزودن شیفت پزشک
        /// </summary>
        public const string AddDoctorShift = "AddDooctorShift";

        /// <summary>
        /// حذف شیفت پزشک
        /// </summary>
        public const string RemoveDoctorShift = nameof(RemoveDoctorShift);

        /// <summary>
        /// ویرایش شیفت پزشک
        /// </summary>
        public const string EditDoctorShift = nameof(EditDoctorShift);

        /// <summary>
        /// ثبت بانک
        /// </summary>
        public const string AddBank = nameof(AddBank);

        /// <summary>
        /// ویرایش بانک
        /// </summary>
        public const string EditBank = nameof(EditBank);

        /// <summary>
        /// حذف بانک
        /// </summary>
        public const string DeleteBank = nameof(DeleteBank);

        /// <summary>
        /// افزودن بیمه دفترچه ای
        /// </summary>
        public const string AddBookLetInsuranceType = nameof(AddBookLetInsuranceType);

        /// <summary>
        /// ویرایش بیمه دفترچه ای
        /// </summary>
        public const string EditBookLetInsuranceType = nameof(EditBookLetInsuranceType);

        /// <summary>
        /// حذف بیمه دفترچه ای
        /// </summary>
        public const string DeleteBookLetInsuranceType = nameof(DeleteBookLetInsuranceType);

        /// <summary>
        /// افزودن استان
        /// </summary>
        public const string AddState = nameof(AddState);

        /// <summary>
        /// ویرایش استان
        /// </summary>
        public const string EditState = nameof(EditState);

        /// <summary>
        /// حذف استان
        /// </summary>
        public const string DeleteState = nameof(DeleteState);

        /// <summary>
        /// افزودن شهر
        /// </summary>
        public const string AddCity = nameof(AddCity);

        /// <summary>
        /// ویرایش شهر
        /// </summary>
        public const string EditCity = nameof(EditCity);

        /// <summary>
        /// حذف شهر
        /// </summary>
        public const string DeleteCity = nameof(DeleteCity);

        /// <summary>
        /// ثبت مجموعه
        /// </summary>
        public const string AddOffices = nameof(AddOffices);

        /// <summary>
        /// حذف مجموعه
        /// </summary>
        public const string DeleteOffices = nameof(DeleteOffices);

        /// <summary>
        /// ویرایش مجموعه
        /// </summary>
        public const string EditOffices = nameof(EditOffices);

        /// <summary>
        /// ثبت بخش
        /// </summary>
        public const string AddClinic = nameof(AddClinic);

        /// <summary>
        /// حذف بخش
        /// </summary>
        public const string DeleteClinic = nameof(DeleteClinic);

        /// <summary>
        /// ویرایش بخش
        /// </summary>
        public const string EditClinic = nameof(EditClinic);

        /// <summary>
        /// ثبت بیماری
        /// </summary>
        public const string AddDisease = nameof(AddDisease);

        /// <summary>
        /// حذف بیماری
        /// </summary>
        public const string DeleteDisease = nameof(DeleteDisease);

        /// <summary>
        /// ویرایش بیماری
        /// </summary>
        public const string EditDisease = nameof(EditDisease);

        /// <summary>
        /// افزودن خدمت پزشک
        /// </summary>
        public const string AddCenterService = nameof(AddCenterService);

        /// <summary>
        /// ویرایش خدمت پزشک
        /// </summary>
        public const string EditCenterService = nameof(EditCenterService);

        /// <summary>
        /// حذف خدمت پزشک
        /// </summary>
        public const string DeleteCenterService = nameof(DeleteCenterService);

        /// <summary>
        /// مواد مصرفی خدمت پزشک
        /// </summary>
        public const string CenterServiceMaterial = nameof(CenterServiceMaterial);
        /// <summary>
        /// Verb-last counterpart to "CopyDoctorService"; it extends the "CenterService" prefix by
        /// "Copy".
        /// </summary>
        public const string CenterServiceCopy = nameof(CenterServiceCopy);

        /// <summary>
        /// افزودن سند حسابداری
        /// </summary>
        public const string AddAccountingPerson = nameof(AddAccountingPerson);

        /// <summary>
        /// ویرایش سند حسابداری
        /// </summary>
        public const string EditAccountingPerson = nameof(EditAccountingPerson);

        /// <summary>
        /// حذف سند حسابداری
        /// </summary>
        public const string DeleteAccountingPerson = nameof(DeleteAccountingPerson);

        /// <summary>
        /// افزودن تعریف هزینه
        /// </summary>
        public const string AddAdministrativeCost = nameof(AddAdministrativeCost);

        /// <summary>
        /// ویرایش تعریف هزینه
        /// </summary>
        public const string EditAdministrativeCost = nameof(EditAdministrativeCost);

        /// <summary>
        /// حذف تعریف هزینه
        /// </summary>
        public const string DeleteAdministrativeCost = nameof(DeleteAdministrativeCost);

        /// <summary>
        /// افزودن مخاطب
        /// </summary>
        public const string AddContact = nameof(AddContact);

        /// <summary>
        /// ویرایش مخاطب
        /// </summary>
        public const string EditContact = nameof(EditContact);

        /// <summary>
        /// حذف مخاطب
        /// </summary>
        public const string DeleteContact = nameof(DeleteContact);

        /// <summary>
        /// گزارش مخاطبان
        /// </summary>
        public const string ReportContact = nameof(ReportContact);

        /// <summary>
        /// افزودن بخــش تیم درمان
        /// </summary>
        public const string AddDepartment = nameof(AddDepartment);

        /// <summary>
        /// ویرایش بخــش تیم درمان
        /// </summary>
        public const string EditDepartment = nameof(EditDepartment);

        /// <summary>
        /// حذف بخــش تیم درمان
        /// </summary>
        public const string DeleteDepartment = nameof(DeleteDepartment);

        /// <summary>
        /// افزودن اعلان
        /// </summary>
        public const string AddNotification = nameof(AddNotification);

        /// <summary>
        /// ویرایش اعلان
        /// </summary>
        public const string EditNotification = nameof(EditNotification);

        /// <summary>
        /// حذف اعلان
        /// </summary>
        public const string DeleteNotification = nameof(DeleteNotification);

        /// <summary>
        /// افزودن ماده خدمت
        /// </summary>
        public const string AddCenterMaterial = nameof(AddCenterMaterial);

        /// <summary>
        /// ویرایش ماده خدمت
        /// </summary>
        public const string EditCenterMaterial = nameof(EditCenterMaterial);

        /// <summary>
        /// حذف ماده خدمت
        /// </summary>
        public const string DeleteCenterMaterial = nameof(DeleteCenterMaterial);

        /// <summary>
        /// پرداخت خدمت سلامت
        /// </summary>
        public const string DeliverSalamatService = nameof(DeliverSalamatService);

        /// <summary>
        /// ثبت نوع خدمت
        /// </summary>
        public const string AddServices = nameof(AddServices);

        /// <summary>
        /// ویرایش نوع خدمت
        /// </summary>
        public const string EditServices = nameof(EditServices);

        /// <summary>
        /// حذف نوع خدمت
        /// </summary>
        public const string DeleteServices = nameof(DeleteServices);

        /// <summary>
        /// شارژ پنل پیامک
        /// </summary>
        public const string ChargeSmsPanel = nameof(ChargeSmsPanel);

        /// <summary>
        /// اندام بدن
        /// </summary>
        public const string BodyOrgan = nameof(BodyOrgan);

        /// <summary>
        /// ثبت اندام بدن
        /// </summary>
        public const string AddBodyOrgan = nameof(AddBodyOrgan);

        /// <summary>
        /// ویرایش اندام بدن
        /// </summary>
        public const string EditBodyOrgan = nameof(EditBodyOrgan);

        /// <summary>
        /// حذف اندام بدن
        /// </summary>
        public const string DeleteBodyOrgan = nameof(DeleteBodyOrgan);

        /// <summary>
        /// گزارش اندام بدن
        /// </summary>
        public const string ReportBodyOrgan = nameof(ReportBodyOrgan);

        /// <summary>
        /// ثبت ماده
        /// </summary>
        public const string AddMaterials = nameof(AddMaterials);

        /// <summary>
        /// ویرایش ماده
        /// </summary>
        public const string EditMaterials = nameof(EditMaterials);

        /// <summary>
        /// حذف ماده
        /// </summary>
        public const string DeleteMaterials = nameof(DeleteMaterials);

        /// <summary>
        /// گروه مخاطب
        /// </summary>
        public const string ContactGroup = nameof(ContactGroup);

        /// <summary>
        /// ثبت گروه مخاطب
        /// </summary>
        public const string AddContactGroup = nameof(AddContactGroup);

        /// <summary>
        /// ویرایش گروه مخاطب
        /// </summary>
        public const string EditContactGroup = nameof(EditContactGroup);

        /// <summary>
        /// حذف گروه مخاطب
        /// </summary>
        public const string DeleteContactGroup = nameof(DeleteContactGroup);

        /// <summary>
        /// گزارش گروه مخاطبان
        /// </summary>
        public const string ReportContactGroup = nameof(ReportContactGroup);

        /// <summary>
        /// واحد مواد
        /// </summary>
        public const string MaterialUnit = nameof(MaterialUnit);

        /// <summary>
        /// گروه مواد
        /// </summary>
        public const string MaterialGroup = nameof(MaterialGroup);

        /// <summary>
        /// فهرست کالا
        /// </summary>
        public const string ReceptionMaterials = nameof(ReceptionMaterials);

        /// <summary>
        /// کاردکس انبار
        /// </summary>
        public const string WareHouseKardex = nameof(WareHouseKardex);

        /// <summary>
        /// تجهیزات
        /// </summary>
        public const string CenterDevices = nameof(CenterDevices);

        /// <summary>
        /// ثبت تجهیزات
        /// </summary>
        public const string AddCenterDevices = nameof(AddCenterDevices);

        /// <summary>
        /// ویرایش تجهیزات
        /// </summary>
        public const string EditCenterDevices = nameof(EditCenterDevices);

        /// <summary>
        /// حذف تجهیزات
        /// </summary>
        public const string DeleteCenterDevices = nameof(DeleteCenterDevices);

        /// <summary>
        /// خدمات پزشک همکار
        /// </summary>
        public const string AssistantServices = nameof(AssistantServices);

        /// <summary>
        /// ثبت خدمات پزشک همکار
        /// </summary>
        public const string AddAssistantServices = nameof(AddAssistantServices);

        /// <summary>
        /// ویرایش خدمات پزشک همکار
        /// </summary>       
        public const string EditAssistantServices = nameof(EditAssistantServices);

        /// <summary>
        /// حذف خدمات پزشک همکار
        /// </summary>       
        public const string DeleteAssistantServices = nameof(DeleteAssistantServices);

        /// <summary>
        /// داشبورد
        /// </summary>
        public const string Dashboard = nameof(Dashboard);

        /// <summary>
        /// پروفایل
        /// </summary>
        public const string ProfileSection = nameof(ProfileSection);

        /// <summary>
        /// پروفایل
        /// </summary>
        public const string Profile = nameof(Profile);

        /// <summary>
        /// پروفایل
        /// </summary>
        public const string ChangePassword = nameof(ChangePassword);

        /// <summary>
        /// پنل پیامک مطب
        /// </summary>
        public const string SendSmsPanel = nameof(SendSmsPanel);

        /// <summary>
        /// ارسال پیامک گروهی
        /// </summary>
        public const string SendGroupSms = nameof(SendGroupSms);

        /// <summary>
        /// ارسال پیامک تکی
        /// </summary>
        public const string SendSingleSms = nameof(SendSingleSms);

        /// <summary>
        /// مشاوره آنلاین
        /// </summary>
        public const string DashboardOnlineConsultant = nameof(DashboardOnlineConsultant);

        /// <summary>
        /// حذف صف
        /// </summary>
        public const string DeleteQueue = nameof(DeleteQueue);

        /// <summary>
        /// گزارش ساعت  حضور در مطب 
        /// </summary>
        public const string ReportSecretaryWorkTime = nameof(ReportSecretaryWorkTime);

        /// <summary>
        /// گزارش های پاراکلینیک  
        /// </summary>
        public const string ParaClinicReport = nameof(ParaClinicReport);

        /// <summary>
        /// ایجاد گزارش های پاراکلینیکی  
        /// </summary>
        public const string AddParaClinicReport = nameof(AddParaClinicReport);

        /// <summary>
        /// ویرایش گزارش پاراکلینیکی  
        /// </summary>
        public const string EditParaClinicReport = nameof(EditParaClinicReport);

        /// <summary>
        /// خدمات گزش پاراکلینیکی  
        /// </summary>
        public const string ParaClinicReportServices = nameof(ParaClinicReportServices);

        /// <summary>
        /// الکترونیکی  نسخه
        /// </summary>
        public const string AddElectronicPrescribe = nameof(AddElectronicPrescribe);

        /// <summary>
        /// چاپ نسخه
        /// </summary>
        public const string PrintPrescribe = nameof(PrintPrescribe);

        /// <summary>
        /// افزودن هدف در تقویم
        /// </summary>
        public const string AddEvent = nameof(AddEvent);

        /// <summary>
        /// حذف تصاویر گالری
        /// </summary>
        public const string DeletePictures = nameof(DeletePictures);

        /// <summary>
        /// ویرایش تصاویر گالری
        /// </summary>

        public const string EditPictures = nameof(EditPictures);

        /// <summary>
        /// پذیرش امروز
        /// </summary>
        public const string TodayReception = nameof(TodayReception);

        /// <summary>
        /// تسویه حساب
        /// </summary>
        public const string DebtSettlement = nameof(DebtSettlement);

        /// <summary>
        /// "Reception" is a prefix of about a dozen values, including "ReceptionReport", this one,
        /// "ReceptionQueue" and "ReceptionSettings". Within them, "ReceptionAddPatient" is itself a
        /// prefix of "ReceptionAddPatientReminder".
        /// </summary>
        public const string ReceptionDiscount = nameof(ReceptionDiscount);

        /// <summary>
        /// افزودن یادآور در پذیرش
        /// </summary>
        public const string ReceptionAddPatientReminder = nameof(ReceptionAddPatientReminder);

        /// <summary>
        /// افزودن پرونده بیمار در پذیرش
        /// </summary>
        public const string ReceptionAddPatient = nameof(ReceptionAddPatient);

        /// <summary>
        /// ویرایش پرونده بیمار در صفحه اصلی پذیرش
        /// </summary>
        public const string ReceptionEditPatient = nameof(ReceptionEditPatient);

        /// <summary>
        /// افزودن گالری در پذیرش
        /// </summary>
        public const string ReceptionAddGallery = nameof(ReceptionAddGallery);

        /// <summary>
        /// These three join "ReserveTimeAdd", "ReserveTimeMerge" and the others under the
        /// "ReserveTime" prefix; "PrintReserveTime" below does not start with it.
        /// </summary>
        public const string ReserveTimeSendSms = nameof(ReserveTimeSendSms);

        public const string ReserveTimeCancel = nameof(ReserveTimeCancel);

        public const string ReserveTimeReport = nameof(ReserveTimeReport);

        /// <summary>
        /// The verb leads here, so a prefix test with "ReserveTime" misses this value even though
        /// it contains those words.
        /// </summary>
        public const string PrintReserveTime = nameof(PrintReserveTime);

        /// <summary>
        /// تصاویر 
        /// </summary>
        public const string ScanGalleryImage = nameof(ScanGalleryImage);

        /// <summary>
        /// تصاویر 
        /// </summary>
        public const string CreateGalleryImage = nameof(CreateGalleryImage);

        /// <summary>
        /// تصاویر 
        /// </summary>
        public const string EditGalleryImage = nameof(EditGalleryImage);

        /// <summary>
        /// تصاویر 
        /// </summary>
        public const string DeleteGalleryImage = nameof(DeleteGalleryImage);

        /// <summary>
        /// "VitalSign" is contained in this value, "VitalSignReport", "PatientVitalSign",
        /// "DoctorVitalSign", "VisitVitalSign" and the add, edit, delete and print vital-sign
        /// entries, so a substring test with it spans all of those groups.
        /// </summary>
        public const string VitalSignChart = nameof(VitalSignChart);

        /// <summary>
        /// Standalone value; no other entry contains "GrowthChart".
        /// </summary>
        public const string GrowthChart = nameof(GrowthChart);

        public const string VitalSignReport = nameof(VitalSignReport);

        public const string CreatePatientLaboraory = nameof(CreatePatientLaboraory);

        public const string DeletePatientLaboraory = nameof(DeletePatientLaboraory);

        /// <summary>
        /// "AddPatientAllergy" is a prefix of "AddPatientAllergy2", declared further down, so only
        /// ordinal equality keeps the two entries apart.
        /// </summary>
        public const string AddPatientAllergy = nameof(AddPatientAllergy);

        public const string DeletePatientAllergy = nameof(DeletePatientAllergy);

        /// <summary>
        /// "AddPatientInterest" is likewise a prefix of "AddPatientInterest2" further down; a
        /// StartsWith test with this value would accept both.
        /// </summary>
        public const string AddPatientInterest = nameof(AddPatientInterest);

        public const string DeletePatientInterest = nameof(DeletePatientInterest);

        /// <summary>
        /// "VisitSummary" is the ending of "VisitVisitSummary", so an EndsWith test with this value
        /// matches that later entry too.
        /// </summary>
        public const string VisitSummary = nameof(VisitSummary);

        /// <summary>
        /// "AddVisitText" begins with "Add", so a prefix test with "Visit" misses it.
        /// </summary>
        public const string AddVisitText = nameof(AddVisitText);

        /// <summary>
        /// تصاویر 
        /// </summary>
        public const string AddVisitImage = nameof(AddVisitImage);

        /// <summary>
        /// These thirteen values all start with "Visit" and extend it directly; with the other
        /// Visit entries they make the largest block sharing that prefix.
        /// </summary>
        public const string VisitReferenceRecords = nameof(VisitReferenceRecords);
        public const string VisitVitalSign = nameof(VisitVitalSign);
        public const string VisitLaboratories = nameof(VisitLaboratories);
        public const string VisitAllerigies = nameof(VisitAllerigies);
        public const string VisitSpecialDiseases = nameof(VisitSpecialDiseases);
        public const string VisitElectronicPrescribe = nameof(VisitElectronicPrescribe);
        public const string VisitTreatment = nameof(VisitTreatment);
        public const string VisitDeliveredServices = nameof(VisitDeliveredServices);
        public const string VisitReferrlaInformation = nameof(VisitReferrlaInformation);
        public const string VisitVisitSummary = nameof(VisitVisitSummary);
        public const string VisitLatestPictures = nameof(VisitLatestPictures);
        public const string VisitReminder = nameof(VisitReminder);
        public const string VisitPatientInterest = nameof(VisitPatientInterest);
        /// <summary>
        /// Seven values start with "ReportReception". "ReportReceptionReport" also contains
        /// "ReceptionReport", so a Contains test with that shorter value matches it as well.
        /// </summary>
        public const string ReportReceptionReceipt = nameof(ReportReceptionReceipt);
        public const string ReportReceptionShow = nameof(ReportReceptionShow);
        public const string ReportReceptionEdit = nameof(ReportReceptionEdit);
        public const string ReportReceptionRevoke = nameof(ReportReceptionRevoke);
        public const string ReportReceptionReport = nameof(ReportReceptionReport);
        public const string ReportReceptionPrintPrescribe = nameof(ReportReceptionPrintPrescribe);
        public const string ReportReceptionExport = nameof(ReportReceptionExport);
        /// <summary>
        /// "ReportCachReport" extends "ReportCachReportMenu"'s text only up to the word "Report",
        /// so the longer menu value starts with the shorter one.
        /// </summary>
        public const string ReportCachReportMenu = nameof(ReportCachReportMenu);
        public const string ReportCachReport = nameof(ReportCachReport);
        public const string ReportCachExport = nameof(ReportCachExport);
        /// <summary>
        /// "ReportUsedMaterial" is a prefix of "ReportUsedMaterialReport" and
        /// "ReportUsedMaterialExport"; an exact match is needed to pick out only this value.
        /// </summary>
        public const string ReportUsedMaterial = nameof(ReportUsedMaterial);
        public const string ReportUsedMaterialReport = nameof(ReportUsedMaterialReport);
        public const string ReportUsedMaterialExport = nameof(ReportUsedMaterialExport);
        /// <summary>
        /// Appending "Report" or "Export" to this 22-character value gives the next two entries
        /// exactly (28 characters each), so all three start with "DoctorPercentageReport".
        /// </summary>
        public const string DoctorPercentageReport = nameof(DoctorPercentageReport);
        public const string DoctorPercentageReportReport = nameof(DoctorPercentageReportReport);
        public const string DoctorPercentageReportExport = nameof(DoctorPercentageReportExport);
        /// <summary>
        /// Same layout: "SupplementaryInsuranceReport" (28 characters) plus "Report" or "Export"
        /// forms the next two 34-character values.
        /// </summary>
        public const string SupplementaryInsuranceReport = nameof(SupplementaryInsuranceReport);
        public const string SupplementaryInsuranceReportReport = nameof(SupplementaryInsuranceReportReport);
        public const string SupplementaryInsuranceReportExport = nameof(SupplementaryInsuranceReportExport);
        /// <summary>
        /// مدیریت مراسلات
        /// </summary>
        public const string Correspondence = nameof(Correspondence);
        /// <summary>
        /// Both values start with "Correspondence", the stem declared just above, so a prefix test
        /// with that stem matches all three.
        /// </summary>
        public const string CorrespondenceIncomingLetters = nameof(CorrespondenceIncomingLetters);
        public const string CorrespondenceSendLetters = nameof(CorrespondenceSendLetters);
        public const string PatientReminder = nameof(PatientReminder);
        public const string PatientReminderAdd = nameof(PatientReminderAdd);
        public const string PatientReminderEdit = nameof(PatientReminderEdit);
        public const string PatientRemindeDelete = nameof(PatientRemindeDelete);
        /// <summary>
        /// All three start with "PatientTreatmentPeriod", and their verbs come last, unlike the
        /// "AddPatientAllergy" style above.
        /// </summary>
        public const string PatientTreatmentPeriodAdd = nameof(PatientTreatmentPeriodAdd);
        public const string PatientTreatmentPeriodEdit = nameof(PatientTreatmentPeriodEdit);
        public const string PatientTreatmentPeriodDelete = nameof(PatientTreatmentPeriodDelete);
        public const string Jobs = nameof(Jobs);
        /// <summary>
        /// These six values mix "WareHouse" and "Warehouse": five start with "WareHouse", while
        /// "WarehouseReceipt" starts with the lower-case h, so an ordinal prefix test splits them.
        /// </summary>
        public const string WareHouseMaterialGroup = nameof(WareHouseMaterialGroup);
        public const string WareHouseList = nameof(WareHouseList);
        public const string WareHouseMaterialCoding = nameof(WareHouseMaterialCoding);
        public const string WareHouseCenterMaterial = nameof(WareHouseCenterMaterial);
        public const string WarehouseReceipt = nameof(WarehouseReceipt);
        public const string WareHouseSaleFactor = nameof(WareHouseSaleFactor);
        /// <summary>
        /// "CenterSetting" is a prefix of "CenterSettingMenu" only; it is not a prefix of
        /// "CenterParaClinicReportSetting…", which carries it nowhere as a substring either.
        /// </summary>
        public const string CenterInfo = nameof(CenterInfo);
        public const string CenterSetting = nameof(CenterSetting);
        /// <summary>
        /// "CenterParaClinicReportSetting" is a prefix of the four verb-last entries after it, such
        /// as the 35-character "CenterParaClinicReportSettingDelete".
        /// </summary>
        public const string CenterParaClinicReportSetting = nameof(CenterParaClinicReportSetting);
        public const string CenterParaClinicReportSettingAdd = nameof(CenterParaClinicReportSettingAdd);
        public const string CenterParaClinicReportSettingEdit = nameof(CenterParaClinicReportSettingEdit);
        public const string CenterParaClinicReportSettingDelete = nameof(CenterParaClinicReportSettingDelete);
        public const string CenterParaClinicReportSettingReport = nameof(CenterParaClinicReportSettingReport);
        /// <summary>
        /// گزارش اعلان
        /// </summary>
        public const string NotificationReport = nameof(NotificationReport);
        /// <summary>
        /// مدیریت کاربران مرکز
        /// </summary>
        public const string ManageCenterUsers = nameof(ManageCenterUsers);
        /// <summary>
        /// "PresenceAndAbsence" starts this value and the next two; the later "PresenceAbsence…"
        /// entries lack "And", so neither stem is a prefix of the other's entries.
        /// </summary>
        public const string PresenceAndAbsence = nameof(PresenceAndAbsence);
        public const string PresenceAndAbsenceWorkTime = nameof(PresenceAndAbsenceWorkTime);
        public const string PresenceAndAbsenceShift = nameof(PresenceAndAbsenceShift);
        public const string Guide = nameof(Guide);
        /// <summary>
        /// "AddPatientVitalSign" is a prefix of "AddPatientVitalSigns", declared further down,
        /// while "AddVitalSign" is a third, separate value.
        /// </summary>
        public const string AddPatientVitalSign = nameof(AddPatientVitalSign);
        public const string EditPatientVitalSign = nameof(EditPatientVitalSign);
        public const string DeletePatientVitalSign = nameof(DeletePatientVitalSign);
        /// <summary>
        /// "SmsPanelMenu" and "SmsPanelReports" share the prefix "SmsPanel", which is not itself a
        /// value, and "SendSmsPanel" contains that text without starting with it.
        /// </summary>
        public const string SmsPanelMenu = nameof(SmsPanelMenu);
        /// <summary>
        /// مدیریت مرکز
        /// </summary>
        public const string CenterMenu = nameof(CenterMenu);
        /// <summary>
        /// سال  مالی
        /// </summary>
        public const string FinancialYear= nameof(FinancialYear);
        /// <summary>
        /// سال جدید  مالی
        /// </summary>
        public const string AddFinancialYear = nameof(AddFinancialYear);
        /// <summary>
        /// sal مالی
        /// </summary>
        public const string UpdateFinancialYear = nameof(UpdateFinancialYear);
        /// <summary>
        /// سال مالی
        /// </summary>
        public const string DeleteFinancialYear = nameof(DeleteFinancialYear);
        /// <summary>
        /// "ChangeReception" is the shared start of this value, "ChangeReceptionStatus" and the
        /// payable and date entries.
        /// </summary>
        public const string ChangeReceptionServicesPrice= nameof(ChangeReceptionServicesPrice);
        /// <summary>
        /// حواله های انبار
        /// </summary>
        public const string WareHouseRelease = nameof(WareHouseRelease);
        /// <summary>
        /// حواله های انبار
        /// </summary>
        public const string AddWareHouseRelease = nameof(AddWareHouseRelease);
        /// <summary>
        /// حواله های انبار
        /// </summary>
        public const string UpdateWareHouseRelease = nameof(UpdateWareHouseRelease);
        /// <summary>
        /// حواله های انبار
        /// </summary>
        public const string DeleteWareHouseRelease = nameof(DeleteWareHouseRelease);
        /// <summary>
        /// حواله های انبار
        /// </summary>
        public const string WareHouseTransfer = nameof(WareHouseTransfer);
        /// <summary>
        /// حواله های انبار
        /// </summary>
        public const string AddWareHouseTransfer = nameof(AddWareHouseTransfer);
        /// <summary>
        /// حواله های انبار
        /// </summary>
        public const string UpdateWareHouseTransfer = nameof(UpdateWareHouseTransfer);
        /// <summary>
        /// مدیریت کارمندان
        /// </summary>
        public const string Employee = nameof(Employee);
        /// <summary>
        /// افزودن کارمند
        /// </summary>
        public const string AddEmployee = nameof(AddEmployee);
        /// <summary>
        /// ویرایش کارمند
        /// </summary>
        public const string UpdateEmployee = nameof(UpdateEmployee);
        /// <summary>
        /// حذف کارمند
        /// </summary>
        public const string DeleteEmployee = nameof(DeleteEmployee);
        /// <summary>
        /// تیخفه گذاری
        /// </summary>
        public const string TariffAndInsuranceContractMenu = nameof(TariffAndInsuranceContractMenu);
        /// <summary>
        /// "Tariff" is contained in "NewTariff", "EditTariff", "DeleteTariff" and
        /// "UseTariffInServicePricing", and it starts "TariffAndInsuranceContractMenu".
        /// </summary>
        public const string Tariff = nameof(Tariff);
        public const string InsuranceContract = nameof(InsuranceContract);
        /// <summary>
        /// "SupplementInsuranceContract" lacks the "ary" found in
        /// "NewSupplementaryInsuranceContract" and its siblings, so it is not a substring of them.
        /// "InsuranceContract", on the other hand, is contained in all of these values.
        /// </summary>
        public const string SupplementInsuranceContract = nameof(SupplementInsuranceContract);
        public const string PrescriptionFilling = nameof(PrescriptionFilling);
        public const string LaboratoryWorkList = nameof(LaboratoryWorkList);
        /// <summary>
        /// "AddVitalSign" is not a substring of "AddPatientVitalSign", because "Patient" sits
        /// between the words, so the two add entries are reached only by their exact names.
        /// </summary>
        public const string AddVitalSign = nameof(AddVitalSign);
        public const string EditVitalSign = nameof(EditVitalSign);
        public const string DeleteVitalSign = nameof(DeleteVitalSign);
        public const string BarChart = nameof(BarChart);
        public const string LineChart = nameof(LineChart);
        public const string PrintVitalSign= nameof(PrintVitalSign);
        /// <summary>
        /// "AddLaboratory" and "AddPatientLaboratory" are separate values; neither contains the
        /// other.
        /// </summary>
        public const string AddLaboratory= nameof(AddLaboratory);
        public const string EditLaboratory= nameof(EditLaboratory);
        public const string DeleteLaboratory= nameof(DeleteLaboratory);
        /// <summary>
        /// "DeleteAllergy" is not contained in "DeletePatientAllergy"; each must be matched by its
        /// own text.
        /// </summary>
        public const string DeleteAllergy = nameof(DeleteAllergy);
        public const string AddSpecialDisease = nameof(AddSpecialDisease);
        public const string DeleteSpecialDisease = nameof(DeleteSpecialDisease); 
        /// <summary>
        /// "AddPatientInterest" is a prefix of this value and "DeletePatientInterest" is a prefix
        /// of the "2" delete entry, but "EditPatientInterest" has no "2" twin.
        /// </summary>
        public const string AddPatientInterest2 = nameof(AddPatientInterest2);
        public const string EditPatientInterest = nameof(EditPatientInterest);
        public const string DeletePatientInterest2 = nameof(DeletePatientInterest2);
        /// <summary>
        /// "AddReminder" and "PatientReminderAdd" hold the same words in different orders and do
        /// not contain each other.
        /// </summary>
        public const string AddReminder = nameof(AddReminder);
        public const string EditReminder = nameof(EditReminder);
        public const string DeleteReminder = nameof(DeleteReminder);
        /// <summary>
        /// These five receipt entries start with a verb or "ExportExcel"; the shared text
        /// "AccountingDocumentReceipt" appears in the first four only.
        /// </summary>
        public const string ShowAccountingDocumentReceipt = nameof(ShowAccountingDocumentReceipt); 
        public const string AddAccountingDocumentReceipt = nameof(AddAccountingDocumentReceipt); 
        public const string EditAccountingDocumentReceipt= nameof(EditAccountingDocumentReceipt); 
        public const string DeleteAccountingDocumentReceipt= nameof(DeleteAccountingDocumentReceipt);
        public const string ExportExcelReceipt = nameof(ExportExcelReceipt);
        /// <summary>
        /// Same layout as the receipt entries, with "AccountingDocumentPayment" contained in the
        /// show, add, edit and delete values.
        /// </summary>
        public const string ShowAccountingDocumentPayment= nameof(ShowAccountingDocumentPayment);
        public const string AddAccountingDocumentPayment= nameof(AddAccountingDocumentPayment);
        public const string EditAccountingDocumentPayment= nameof(EditAccountingDocumentPayment);
        public const string DeleteAccountingDocumentPayment= nameof(DeleteAccountingDocumentPayment);
        public const string ExportExcelPayment = nameof(ExportExcelPayment);
        /// <summary>
        /// "AddMoneyTransfer" does not contain "AccountingDocumentTransfer", and
        /// "AccountDocumentMoneyTransfer" contains "MoneyTransfer" without starting with it.
        /// </summary>
        public const string AddMoneyTransfer = nameof(AddMoneyTransfer);
        public const string ShowAccountingDocumentTransfer = nameof(ShowAccountingDocumentTransfer);
        public const string AddAccountingDocumentTransfer = nameof(AddAccountingDocumentTransfer);
        public const string EditAccountingDocumentTransfer = nameof(EditAccountingDocumentTransfer);
        public const string DeleteAccountingDocumentTransfer = nameof(DeleteAccountingDocumentTransfer);
        public const string ExportExcelTransfer = nameof(ExportExcelTransfer);
        /// <summary>
        /// "Installment" is contained in these three values and in "AccountDocumentInstallments"
        /// and "SmsReminderDaysBeforeInstallmentDue".
        /// </summary>
        public const string InstallmentManagement = nameof(InstallmentManagement);
        public const string AddInstallment = nameof(AddInstallment);
        public const string InstallmentDetails = nameof(InstallmentDetails);
        /// <summary>
        /// "Check" is contained in each of these four values, but no value equals "Check" alone.
        /// </summary>
        public const string CheckManagement = nameof(CheckManagement);
        public const string AddCheck = nameof(AddCheck);
        public const string EditCheck = nameof(EditCheck);
        public const string DeleteCheck = nameof(DeleteCheck);
        /// <summary>
        /// "AccountTree" starts this value and is contained in its add, edit and delete entries.
        /// </summary>
        public const string AccountTree = nameof(AccountTree);
        public const string AddAccountTree = nameof(AddAccountTree);
        public const string EditAccountTree = nameof(EditAccountTree);
        public const string DeleteAccountTree = nameof(DeleteAccountTree);
        /// <summary>
        /// "AccountingDocumentList" is contained in these four, while "ExportExcelDocumentList"
        /// lacks the "Accounting" part.
        /// </summary>
        public const string ShowAccountingDocumentList = nameof(ShowAccountingDocumentList);
        public const string EditAccountingDocumentList = nameof(EditAccountingDocumentList);
        public const string DeleteAccountingDocumentList = nameof(DeleteAccountingDocumentList);
        public const string PrintAccountingDocumentList = nameof(PrintAccountingDocumentList);
        public const string ExportExcelDocumentList = nameof(ExportExcelDocumentList);
        /// <summary>
        /// "AddAdministrativeCost", declared earlier, is a prefix of
        /// "AddAdministrativeCostDefinition", so a StartsWith test with the shorter value also
        /// matches the longer one.
        /// </summary>
        public const string DefineAdministrativeCosts = nameof(DefineAdministrativeCosts);
        public const string AddAdministrativeCostDefinition = nameof(AddAdministrativeCostDefinition);
        public const string EditAdministrativeCostDefinition = nameof(EditAdministrativeCostDefinition);
        public const string DeleteAdministrativeCostDefinition = nameof(DeleteAdministrativeCostDefinition);
        /// <summary>
        /// "CostDocument" is contained in five of these six values; "ExportExcelCost" ends with
        /// "Cost" instead.
        /// </summary>
        public const string AddCostDocument = nameof(AddCostDocument);
        public const string ShowCostDocument = nameof(ShowCostDocument);
        public const string EditCostDocument = nameof(EditCostDocument);
        public const string DeleteCostDocument = nameof(DeleteCostDocument);
        public const string PrintCostDocument = nameof(PrintCostDocument);
        public const string ExportExcelCost = nameof(ExportExcelCost);
        /// <summary>
        /// The add and print entries use "IncomeDocument", while the show, edit and delete entries
        /// use "AccountingDocumentIncome", so no one substring covers all six.
        /// </summary>
        public const string AddIncomeDocument = nameof(AddIncomeDocument);
        public const string ShowAccountingDocumentIncome = nameof(ShowAccountingDocumentIncome);
        public const string EditAccountingDocumentIncome = nameof(EditAccountingDocumentIncome);
        public const string DeleteAccountingDocumentIncome = nameof(DeleteAccountingDocumentIncome);
        public const string PrintIncomeDocument = nameof(PrintIncomeDocument);
        public const string ExportExcelIncome = nameof(ExportExcelIncome);
        /// <summary>
        /// "AccountingReports" extends "Accounting", so a prefix test with "Accounting" matches it
        /// along with "AccountingPerson" and "AccountingSettings".
        /// </summary>
        public const string AccountingReports = nameof(AccountingReports);
        public const string SelectReport = nameof(SelectReport);
        public const string BalanceSheet = nameof(BalanceSheet);
        public const string ProfitLossStatement = nameof(ProfitLossStatement);
        public const string DailyLedger = nameof(DailyLedger);
        public const string GeneralLedger = nameof(GeneralLedger);
        public const string BalanceReport = nameof(BalanceReport);
        public const string LedgerReport = nameof(LedgerReport);
        /// <summary>
        /// "DetailedAccount" is contained in the add, edit and delete entries, and
        /// "DetailedAccounts" extends it by one letter.
        /// </summary>
        public const string ConsolidatedDocumentEntry = nameof(ConsolidatedDocumentEntry);
        public const string DetailedAccounts = nameof(DetailedAccounts);
        public const string AddDetailedAccount = nameof(AddDetailedAccount);
        public const string EditDetailedAccount = nameof(EditDetailedAccount);
        public const string DeleteDetailedAccount = nameof(DeleteDetailedAccount);
        /// <summary>
        /// "Material" is contained in each of these values and in many others, so only exact
        /// comparison selects a single entry here.
        /// </summary>
        public const string MaterialItems = nameof(MaterialItems);
        public const string OrderLimit = nameof(OrderLimit);
        public const string MaterialKardex = nameof(MaterialKardex);
        public const string MaterialReport = nameof(MaterialReport);
        /// <summary>
        /// "AccountingDocumentTransferOperation" appears inside the next two values; the delete
        /// form is 41 characters long.
        /// </summary>
        public const string WarehouseTransferOperations = nameof(WarehouseTransferOperations);
        public const string AddAccountingDocumentTransferOperation = nameof(AddAccountingDocumentTransferOperation);
        public const string DeleteAccountingDocumentTransferOperation = nameof(DeleteAccountingDocumentTransferOperation);
        /// <summary>
        /// "AddMaterialUnit" is a prefix of "AddMaterialUnit2", and the same holds for the edit and
        /// delete pairs.
        /// </summary>
        public const string AddMaterialUnit = nameof(AddMaterialUnit);
        public const string EditMaterialUnit = nameof(EditMaterialUnit);
        public const string DeleteMaterialUnit = nameof(DeleteMaterialUnit);
        /// <summary>
        /// "ExportExcelPurchase" and "PurchaseOperations" share "Purchase" but neither contains the
        /// other.
        /// </summary>
        public const string ExportExcelPurchase = nameof(ExportExcelPurchase);
        public const string PurchaseOperations = nameof(PurchaseOperations);
        public const string AddAccountingDocumentPurchase = nameof(AddAccountingDocumentPurchase);
        public const string DeleteAccountingDocumentPurchase = nameof(DeleteAccountingDocumentPurchase);
        public const string AddMaterialUnit2 = nameof(AddMaterialUnit2);
        public const string EditMaterialUnit2 = nameof(EditMaterialUnit2);
        public const string DeleteMaterialUnit2 = nameof(DeleteMaterialUnit2);
        /// <summary>
        /// "ReceptionMaterial" is contained in these three; "ReceptionMaterials" extends it by one
        /// letter and starts with "Reception".
        /// </summary>
        public const string AddReceptionMaterial = nameof(AddReceptionMaterial);
        public const string EditReceptionMaterial = nameof(EditReceptionMaterial);
        public const string DeleteReceptionMaterial = nameof(DeleteReceptionMaterial);
        public const string MaterialStatus = nameof(MaterialStatus);
        /// <summary>
        /// "ReleaseOperations" and the two document entries share "Release"; "WareHouseRelease"
        /// contains it too.
        /// </summary>
        public const string ReleaseOperations = nameof(ReleaseOperations);
        public const string AddAccountingDocumentRelease = nameof(AddAccountingDocumentRelease);
        public const string DeleteAccountingDocumentRelease = nameof(DeleteAccountingDocumentRelease);
        /// <summary>
        /// "SelectWarehouse" ends with the lower-case-h "Warehouse", so it contains neither
        /// "WareHouse" nor any "WareHouse…" value.
        /// </summary>
        public const string SelectWarehouse = nameof(SelectWarehouse);
        public const string WarehouseOrderLimit = nameof(WarehouseOrderLimit);
        /// <summary>
        /// "ConsumableSale" is contained in six of the eight values in this block;
        /// "ConsumableSaleInvoice" and "ConsumableSaleOperations" start with it.
        /// </summary>
        public const string ConsumableSaleInvoice = nameof(ConsumableSaleInvoice);
        public const string AddConsumableSale = nameof(AddConsumableSale);
        public const string EditConsumableSale = nameof(EditConsumableSale);
        public const string DeleteConsumableSale = nameof(DeleteConsumableSale);
        public const string ExportExcelConsumableSale = nameof(ExportExcelConsumableSale);
        public const string ConsumableSaleOperations = nameof(ConsumableSaleOperations);
        public const string AddAccountingDocumentConsumableSale = nameof(AddAccountingDocumentConsumableSale);
        public const string DeleteAccountingDocumentConsumableSale = nameof(DeleteAccountingDocumentConsumableSale);
        /// <summary>
        /// Same layout as the consumable block: "PharmacySale" is contained in all eight values
        /// here.
        /// </summary>
        public const string PharmacySaleInvoice = nameof(PharmacySaleInvoice);
        public const string AddPharmacySale = nameof(AddPharmacySale);
        public const string EditPharmacySale = nameof(EditPharmacySale);
        public const string DeletePharmacySale = nameof(DeletePharmacySale);
        public const string ExportExcelPharmacySale = nameof(ExportExcelPharmacySale);
        public const string PharmacySaleOperations = nameof(PharmacySaleOperations);
        public const string AddAccountingDocumentPharmacySale = nameof(AddAccountingDocumentPharmacySale);
        public const string DeleteAccountingDocumentPharmacySale = nameof(DeleteAccountingDocumentPharmacySale);
        /// <summary>
        /// "AppointmentDetails" and "CancelAllAppointments" share "Appointment" in different forms,
        /// so "CancelAllAppointments" does not contain "AppointmentDetails".
        /// </summary>
        public const string AppointmentDetails = nameof(AppointmentDetails);
        public const string CancelAllAppointments = nameof(CancelAllAppointments);
        /// <summary>
        /// "ReceptionReceipt" is a prefix of "ReceptionReceiptSettings" and is contained in
        /// "ReprintReceptionReceipt".
        /// </summary>
        public const string ReceptionReceipt = nameof(ReceptionReceipt);
        public const string ConsumableSales = nameof(ConsumableSales);
        public const string DeviceRental = nameof(DeviceRental);
        public const string Debtors = nameof(Debtors);
        /// <summary>
        /// "GeneralSettings" is contained in no other value; the entries listed after it have no
        /// shared prefix with it.
        /// </summary>
        public const string GeneralSettings = nameof(GeneralSettings);
        public const string ServiceValidityDays = nameof(ServiceValidityDays);
        public const string KConstant = nameof(KConstant);
        public const string CenterShift = nameof(CenterShift);
        public const string UseTariffInServicePricing = nameof(UseTariffInServicePricing);
        public const string CreateDefaultInsuranceContract = nameof(CreateDefaultInsuranceContract);
        public const string UseSiamCodeInElectronicPrescription = nameof(UseSiamCodeInElectronicPrescription);
        public const string SelectWorkShiftOnLogin = nameof(SelectWorkShiftOnLogin);
        /// <summary>
        /// "ReceptionSettings" is not a prefix of "ReceptionReceiptSettings"; they share only
        /// "Reception".
        /// </summary>
        public const string ReceptionSettings = nameof(ReceptionSettings);
        public const string AddDefaultServicesToReception = nameof(AddDefaultServicesToReception);
        public const string ShowSuccessMessageAfterReception = nameof(ShowSuccessMessageAfterReception);
        public const string SimultaneousAppointmentBooking = nameof(SimultaneousAppointmentBooking);
        public const string ConfirmDiscountRegistration = nameof(ConfirmDiscountRegistration);
        public const string ConfirmReservedTimes = nameof(ConfirmReservedTimes);
        public const string ReceptionReceiptSettings = nameof(ReceptionReceiptSettings);
        /// <summary>
        /// Eight values follow that start with "AutoRecord", and four of them continue with
        /// "AutoRecordReception". The longest, "AutoRecordReceptionSettlementDocument", is 37
        /// characters.
        /// </summary>
        public const string AccountingSettings = nameof(AccountingSettings);
        public const string AutoRecordWarehouseReceipt = nameof(AutoRecordWarehouseReceipt);
        public const string AutoRecordSaleInvoice = nameof(AutoRecordSaleInvoice);
        public const string AutoRecordWarehouseRelease = nameof(AutoRecordWarehouseRelease);
        public const string AutoRecordInterWarehouseDocument = nameof(AutoRecordInterWarehouseDocument);
        public const string AutoRecordReceptionDocument = nameof(AutoRecordReceptionDocument);
        public const string AutoRecordReceptionDebtDocument = nameof(AutoRecordReceptionDebtDocument);
        public const string AutoRecordReceptionCreditDocument = nameof(AutoRecordReceptionCreditDocument);
        public const string AutoRecordReceptionSettlementDocument = nameof(AutoRecordReceptionSettlementDocument);
        public const string EconomicCode = nameof(EconomicCode);
        /// <summary>
        /// Four values below start with "SendSmsOn", and two start with "SmsReminder";
        /// "SmsSettings" starts neither group.
        /// </summary>
        public const string SmsSettings = nameof(SmsSettings);
        public const string SendSmsOnPatientFileCreation = nameof(SendSmsOnPatientFileCreation);
        public const string SendSmsOnAppointmentCancellation = nameof(SendSmsOnAppointmentCancellation);
        public const string ViewElectronicPrescriptionWithCode = nameof(ViewElectronicPrescriptionWithCode);
        public const string SendSmsOnAppointmentBooking = nameof(SendSmsOnAppointmentBooking);
        public const string SendSmsOnPrescriptionView = nameof(SendSmsOnPrescriptionView);
        public const string SendParaclinicReportToDoctor = nameof(SendParaclinicReportToDoctor);
        public const string SmsReminderDaysBeforeInstallmentDue = nameof(SmsReminderDaysBeforeInstallmentDue);
        public const string SmsReminderHoursBeforeAppointment = nameof(SmsReminderHoursBeforeAppointment);
        public const string SurveySettings = nameof(SurveySettings);
        /// <summary>
        /// "CenterManagement" shares no prefix with "CenterMenu" beyond "Center".
        /// </summary>
        public const string CenterManagement = nameof(CenterManagement);
        public const string NewCenter = nameof(NewCenter);
        public const string EditCenter = nameof(EditCenter);
        public const string CenterBanks = nameof(CenterBanks);
        /// <summary>
        /// "EditNotification", declared earlier, is a prefix of "EditNotification2", and likewise
        /// for delete, so equality is needed to tell each pair apart.
        /// </summary>
        public const string CenterNotificationManagement2 = nameof(CenterNotificationManagement2);
        public const string NewNotification2 = nameof(NewNotification2);
        public const string EditNotification2 = nameof(EditNotification2);
        public const string DeleteNotification2 = nameof(DeleteNotification2);
        public const string CenterUsers = nameof(CenterUsers);
        public const string Wallet = nameof(Wallet);
        public const string Survey = nameof(Survey);
        public const string SurveyFollowUp = nameof(SurveyFollowUp);
        /// <summary>
        /// "ChangeDoctorOrAssistant" and "ChangeReceptionStatus" share only "Change".
        /// </summary>
        public const string ChangeDoctorOrAssistant = nameof(ChangeDoctorOrAssistant);
        public const string ChangeReceptionStatus = nameof(ChangeReceptionStatus);
        public const string PrintReception = nameof(PrintReception);
        public const string PrintAccount = nameof(PrintAccount);
        /// <summary>
        /// "PrintCashReport" and "CashReportPrint" are two distinct strings with the same words;
        /// "CashReport" is contained in both.
        /// </summary>
        public const string PrintCashReport = nameof(PrintCashReport);
        public const string CashReportPrint = nameof(CashReportPrint);
        /// <summary>
        /// "ServicesReport" and "ServiceReport" differ by one letter, so each is reached only by
        /// its exact name.
        /// </summary>
        public const string ServicesReport = nameof(ServicesReport);
        public const string PrintServices = nameof(PrintServices);
        public const string ExportExcelServices = nameof(ExportExcelServices);
        public const string PrintUsedMaterial = nameof(PrintUsedMaterial);
        /// <summary>
        /// "StaffShare" is contained in "StaffShareReport" and "PrintStaffShare"; neither is a
        /// prefix of the other.
        /// </summary>
        public const string StaffShareReport = nameof(StaffShareReport);
        public const string PrintStaffShare = nameof(PrintStaffShare);
        public const string DeviceRentalReport = nameof(DeviceRentalReport);
        public const string PrintDeviceRental = nameof(PrintDeviceRental);
        public const string OtherReports = nameof(OtherReports);
        /// <summary>
        /// "Pharmaceutical" is contained in the next two values as well as this one, while
        /// "PharmaceuticalItems" and "ExportExcelPharmaceuticals" differ in the ending.
        /// </summary>
        public const string PharmaceuticalItems = nameof(PharmaceuticalItems);
        public const string ExportExcelPharmaceuticals = nameof(ExportExcelPharmaceuticals);
        public const string DownloadPharmaceuticalReport = nameof(DownloadPharmaceuticalReport);
        public const string ReceptionIntroducer = nameof(ReceptionIntroducer);
        /// <summary>
        /// "PresenceAbsence" is a prefix of "PresenceAbsenceReport", which is itself a prefix of
        /// "PresenceAbsenceReportDetailed".
        /// </summary>
        public const string PresenceAbsence = nameof(PresenceAbsence);
        public const string WorkTimeList = nameof(WorkTimeList);
        public const string PresenceAbsenceReport = nameof(PresenceAbsenceReport);
        /// <summary>
        /// Four values start with "Payroll"; "PayrollSettings" is also contained in its add and
        /// delete entries.
        /// </summary>
        public const string Payroll = nameof(Payroll);
        public const string PayrollDoctors = nameof(PayrollDoctors);
        public const string PayrollAssistants = nameof(PayrollAssistants);
        public const string PayrollSecretaries = nameof(PayrollSecretaries);
        public const string PayrollSettings = nameof(PayrollSettings);
        public const string DeletePayrollSettings = nameof(DeletePayrollSettings);
        public const string AddPayrollSettings = nameof(AddPayrollSettings);
        public const string PresenceAbsenceReportDetailed = nameof(PresenceAbsenceReportDetailed);
        /// <summary>
        /// The device entries here use "New" where "AddCenterDevices" uses "Add", and
        /// "CenterDevices" is a prefix of "CenterDevicesList".
        /// </summary>
        public const string DeviceManagement = nameof(DeviceManagement);
        public const string CenterDevicesList = nameof(CenterDevicesList);
        public const string NewDevice = nameof(NewDevice);
        public const string EditDevice = nameof(EditDevice);
        public const string DeleteDevice = nameof(DeleteDevice);
        /// <summary>
        /// "RentedDevices" is contained in "PrintRentedDevices" and "EditRentedDevices";
        /// "DeviceRental" is a different stem.
        /// </summary>
        public const string RentedDevices = nameof(RentedDevices);
        public const string PrintRentedDevices = nameof(PrintRentedDevices);
        public const string EditRentedDevices = nameof(EditRentedDevices);
        public const string DeliverToCenter = nameof(DeliverToCenter);
        public const string CancelReceptionForDevice = nameof(CancelReceptionForDevice);
        /// <summary>
        /// "New", "Edit" and "Delete" prefix each of the three stems "Tariff", "InsuranceContract"
        /// and "SupplementaryInsuranceContract" in turn.
        /// </summary>
        public const string NewTariff = nameof(NewTariff);
        public const string EditTariff = nameof(EditTariff);
        public const string DeleteTariff = nameof(DeleteTariff);
        public const string NewInsuranceContract = nameof(NewInsuranceContract);
        public const string EditInsuranceContract = nameof(EditInsuranceContract);
        public const string DeleteInsuranceContract = nameof(DeleteInsuranceContract);
        public const string NewSupplementaryInsuranceContract = nameof(NewSupplementaryInsuranceContract);
        public const string EditSupplementaryInsuranceContract = nameof(EditSupplementaryInsuranceContract);
        public const string DeleteSupplementaryInsuranceContract = nameof(DeleteSupplementaryInsuranceContract);
        /// <summary>
        /// "ConsumableItems" does not contain "ConsumableSale"; the two share only "Consumable".
        /// </summary>
        public const string ConsumableItems = nameof(ConsumableItems);
        public const string DefineCustomCode = nameof(DefineCustomCode);
        public const string DefineDeliveryTime = nameof(DefineDeliveryTime);
        public const string ExportExcelCenterServices = nameof(ExportExcelCenterServices);
        public const string AllowPriceChange = nameof(AllowPriceChange);
        public const string ServiceStatus = nameof(ServiceStatus);
        /// <summary>
        /// "PrintPatientList" and "ExportExcelPatients" share no substring with "PatientList"-style
        /// values beyond "Patient".
        /// </summary>
        public const string PrintPatientList = nameof(PrintPatientList);
        public const string PrintDebtorsList = nameof(PrintDebtorsList);
        public const string ExportExcelPatients = nameof(ExportExcelPatients);
        public const string ParaclinicResponse = nameof(ParaclinicResponse);
        public const string MedicalCertificate = nameof(MedicalCertificate);
        public const string Deactivation = nameof(Deactivation);
        public const string DoctorCenters = nameof(DoctorCenters);
        public const string DoctorReview = nameof(DoctorReview);
        /// <summary>
        /// "TreatingPhysician" is contained in this value, its new, edit and delete entries, and
        /// the status entry.
        /// </summary>
        public const string TreatingPhysicians = nameof(TreatingPhysicians);
        public const string NewTreatingPhysician = nameof(NewTreatingPhysician);
        public const string EditTreatingPhysician = nameof(EditTreatingPhysician);
        public const string DeleteTreatingPhysician = nameof(DeleteTreatingPhysician);
        public const string TreatingPhysicianStatus = nameof(TreatingPhysicianStatus);
        /// <summary>
        /// "SecretaryCenters", "AssistantCenters" and "DoctorCenters" share the ending "Centers";
        /// an EndsWith test matches all three.
        /// </summary>
        public const string SecretaryCenters = nameof(SecretaryCenters);
        public const string SecretaryStatus = nameof(SecretaryStatus);
        public const string AssistantCenters = nameof(AssistantCenters);
        public const string AssistantShift = nameof(AssistantShift);
        public const string AssistantStatus = nameof(AssistantStatus);
        /// <summary>
        /// "Employee", declared earlier, is a prefix of "Employees" and "EmployeeStatus".
        /// "DeleteEmployee" is a prefix of "DeleteEmployee2", and "NewEmployee"/"EditEmployee" sit
        /// beside the earlier "AddEmployee"/"UpdateEmployee".
        /// </summary>
        public const string Employees = nameof(Employees);
        public const string NewEmployee = nameof(NewEmployee);
        public const string EditEmployee = nameof(EditEmployee);
        public const string DeleteEmployee2 = nameof(DeleteEmployee2);
        public const string EmployeeStatus = nameof(EmployeeStatus);
        /// <summary>
        /// "Cartable" is contained in all four values here and in no other.
        /// </summary>
        public const string CartableManagement = nameof(CartableManagement);
        public const string NewCartable = nameof(NewCartable);
        public const string EditCartable = nameof(EditCartable);
        public const string DeleteCartable = nameof(DeleteCartable);
        /// <summary>
        /// "Introducer" is contained in its new, edit and delete entries and in
        /// "ReceptionIntroducer".
        /// </summary>
        public const string Introducer = nameof(Introducer);
        public const string NewIntroducer = nameof(NewIntroducer);
        public const string EditIntroducer = nameof(EditIntroducer);
        public const string DeleteIntroducer = nameof(DeleteIntroducer);
        public const string InsuranceSettings = nameof(InsuranceSettings);
        public const string CardReader = nameof(CardReader);
        public const string ShowInReception = nameof(ShowInReception);
        /// <summary>
        /// "Room" is contained in these four values; "Rooms" extends it by one letter.
        /// </summary>
        public const string Rooms = nameof(Rooms);
        public const string NewRoom = nameof(NewRoom);
        public const string EditRoom = nameof(EditRoom);
        public const string DeleteRoom = nameof(DeleteRoom);
        public const string SmsPanelReports = nameof(SmsPanelReports);
        /// <summary>
        /// "VisitReason" starts with "Visit" and is contained in "AddVisitReason",
        /// "EditVisitReason" and "DeleteVisitReason".
        /// </summary>
        public const string VisitReason = nameof(VisitReason);
        public const string AddVisitReason = nameof(AddVisitReason);
        public const string EditVisitReason = nameof(EditVisitReason);
        public const string DeleteVisitReason = nameof(DeleteVisitReason);
        /// <summary>
        /// "SpecialtyCodes" is contained in "EditSpecialtyCodes", which starts with "Edit".
        /// </summary>
        public const string SpecialtyCodes = nameof(SpecialtyCodes);
        public const string EditSpecialtyCodes = nameof(EditSpecialtyCodes);
        /// <summary>
        /// "Shift" appears in these values and in "DoctorShift", "CenterShift", "AssistantShift"
        /// and "PresenceAndAbsenceShift", so a substring test with it spans many groups.
        /// </summary>
        public const string ShiftManagement = nameof(ShiftManagement);
        public const string ShiftType = nameof(ShiftType);
        public const string DepartmentShift = nameof(DepartmentShift);
        public const string YearShift = nameof(YearShift);
        public const string MonthShift = nameof(MonthShift);
        public const string CopyShift = nameof(CopyShift);
        public const string ShiftSettings = nameof(ShiftSettings);
        /// <summary>
        /// "WaitingQueue" is contained in "ClearWaitingQueue"; "Queue" also appears in
        /// "DeleteQueue" and the reception and patient queue entries.
        /// </summary>
        public const string WaitingQueue = nameof(WaitingQueue);
        public const string ClearWaitingQueue = nameof(ClearWaitingQueue);
        public const string VisitDescription = nameof(VisitDescription);
        /// <summary>
        /// "TreatmentPlan" is contained in its add, edit and delete entries and does not contain
        /// "TreatmentPeriod".
        /// </summary>
        public const string TreatmentPlan = nameof(TreatmentPlan);
        public const string AddTreatmentPlan = nameof(AddTreatmentPlan);
        public const string EditTreatmentPlan = nameof(EditTreatmentPlan);
        public const string DeleteTreatmentPlan = nameof(DeleteTreatmentPlan);
        /// <summary>
        /// "ReceptionQueue" is contained in "EditReceptionQueue" and "CancelReceptionQueue" and
        /// starts with "Reception".
        /// </summary>
        public const string ReceptionQueue = nameof(ReceptionQueue);
        public const string ViewReceptionServices = nameof(ViewReceptionServices);
        public const string EditReceptionQueue = nameof(EditReceptionQueue);
        public const string CancelReceptionQueue = nameof(CancelReceptionQueue);
        public const string ReprintReceptionReceipt = nameof(ReprintReceptionReceipt);
        /// <summary>
        /// "PatientQueue" ends with "Queue", so an EndsWith("Queue") test matches it along with the
        /// waiting and reception queue entries.
        /// </summary>
        public const string PatientQueue = nameof(PatientQueue);
        public const string EditPatientInfo = nameof(EditPatientInfo);
        public const string ViewPatientHistory = nameof(ViewPatientHistory);
        public const string AddPatientVitalSigns = nameof(AddPatientVitalSigns);
        public const string AddPatientLaboratory = nameof(AddPatientLaboratory);
        public const string AddPatientAllergy2 = nameof(AddPatientAllergy2);
        /// <summary>
        /// "PatientImage" and "ScanOrAddImage" use "Image", while "DeleteImages" adds an "s" and
        /// the gallery entries use "GalleryImage", so none of these values contains another.
        /// </summary>
        public const string PatientImage = nameof(PatientImage);
        public const string ScanOrAddImage = nameof(ScanOrAddImage);
        public const string DeleteImages = nameof(DeleteImages);
        public const string EditImageDetails = nameof(EditImageDetails);
        public const string ServiceHistory = nameof(ServiceHistory);
        public const string ChangeStatusToVisit = nameof(ChangeStatusToVisit);
        /// <summary>
        /// "FinancialReport" is the ending of "DepartmentFinancialReport". Field order in the class
        /// has no effect on the values, so new constants can go anywhere as long as the identifier,
        /// and so the nameof value, stays unique.
        /// </summary>
        public const string FinancialReport = nameof(FinancialReport);
        public const string BankTransactionReport = nameof(BankTransactionReport);
        public const string DepartmentFinancialReport = nameof(DepartmentFinancialReport);


    }
}
