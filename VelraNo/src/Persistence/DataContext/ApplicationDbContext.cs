/*
 * Exposes the application's entity types as DbSet properties of one EF Core context, and holds the
 * model, convention and option setup for it. When the model is first built, a convention sets the
 * precision of any decimal property that has none of its own. OnModelCreating then passes the
 * builder to ModelConfiguration.ConfigureModel for keys, relations and tables. OnConfiguring runs
 * on each instance and adds one ignored warning to the options the caller supplied. The other
 * partial parts of the class build query views such as CenterInfo, ReserveTimeValue and
 * ServiceChildren on these sets; those views run only when enumerated, except
 * ServiceChildProximcity, which issues a bulk update when called.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Contact;
using VelraNo.Domain.Entities.CustomerClub;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Domain.Entities.DoctorFavorites;
using VelraNo.Domain.Entities.DoctorReasonForReference;
using VelraNo.Domain.Entities.MaterialBuy;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Entities.SupplementaryInsurances;

namespace VelraNo.Persistence.DataContext;

/// <summary>
/// One instance tracks every entity it loads or adds until it is disposed. DbContext is not
/// thread-safe, so a single instance must not serve concurrent operations; each request or unit of
/// work needs its own.
/// </summary>
public partial class ApplicationDbContext : DbContext
{
    /// <summary>
    /// The options passed here must carry the database provider and connection, since OnConfiguring
    /// below adds only a warning setting. This is the constructor a dependency-injection
    /// registration for ApplicationDbContext calls.
    /// </summary>
    public ApplicationDbContext(DbContextOptions<ApplicationDbContext> options)
        : base(options)
    {
    }

    /// <summary>
    /// A context built with this constructor has no provider, because OnConfiguring sets none. It
    /// can be created and its virtual sets overridden, but it throws as soon as it has to reach a
    /// database.
    /// </summary>
    public ApplicationDbContext()
    {
        
    }
    
    /// <summary>
    /// When ModelConfiguration gives an entity no explicit table, EF Core names the table after the
    /// set's property. Renaming a property here can therefore rename a table in the next migration.
    /// The virtual sets can be overridden by a derived context or a mocking library.
    /// </summary>
    public virtual DbSet<Office> Offices { get; set; }
    /// <summary>
    /// EF Core assigns a DbSet instance to each settable DbSet property when the context is
    /// constructed. These properties are therefore not null even though none has an initializer,
    /// and reading them needs no null check.
    /// </summary>
    public virtual DbSet<Organization> Organizations { get; set; }
    /// <summary>
    /// Update_Accounting's Down method adds an AccountingObjectId column with a cascading key to
    /// this table in Patients, MaterialInsuranceAmount, Insurances, Doctors, CenterServiceDetails,
    /// Banks, AdministrativeCosts and AccountingPersons. On a database rolled back through that
    /// method, deleting one row here also deletes every row in those tables that points at it.
    /// </summary>
    public virtual DbSet<AccountingObject> AccountingObjects { get; set; }
    public virtual DbSet<Bank> Banks { get; set; }
    public virtual DbSet<Insurance> Insurances { get; set; }
    public virtual DbSet<Material> Materials { get; set; }
    public virtual DbSet<City> Cities { get; set; }
    /// <summary>
    /// The CenterInfo view reads this set and keeps only rows whose IsDelete is false. It puts
    /// these rows before the offices in the concatenated result, and gives each one a ClinicId with
    /// OfficeId left null, so a caller can tell which table a center came from.
    /// </summary>
    public virtual DbSet<Clinic> Clinics { get; set; }
    public virtual DbSet<DoctorDepartment> DoctorDepartments { get; set; }
    public virtual DbSet<State> States { get; set; }
    public virtual DbSet<User> Users { get; set; }
    /// <summary>
    /// This property name is singular while most sets here are plural. If ModelConfiguration gives
    /// no explicit table, the table is named UserType, and making the name plural like the others
    /// would rename that table in the next migration.
    /// </summary>
    public virtual DbSet<UserType> UserType { get; set; }
    
    public virtual DbSet<AllergiesGroup> AllergiesGroups { get; set; }
    public virtual DbSet<AllergiesSign> AllergiesSigns { get; set; }
    public virtual DbSet<AppSetting> AppSetting { get; set; }
    public virtual DbSet<BookLetInsuranceType> BookLetInsuranceTypes { get; set; }
    public virtual DbSet<ConsentLetter> ConsentLetters { get; set; }
    public virtual DbSet<DefaultChatMessage> DefaultChatMessages { get; set; }
    public virtual DbSet<DefaultRolePermission> DefaultRolePermissions { get; set; }
    public virtual DbSet<VisitImageTemplate> VisitImageTemplates { get; set; }
    public virtual DbSet<Disease> Diseases { get; set; }
    public virtual DbSet<Doctor> Doctors { get; set; }
    public virtual DbSet<DoctorSetting> DoctorSettings { get; set; }
    public virtual DbSet<CenterServiceMaterial> CenterServiceMaterials { get; set; }
    public virtual DbSet<DoctorsLetterToInsurance> DoctorsLetterToInsurances { get; set; }
    public virtual DbSet<DoctorsSecretary> DoctorsSecretaries { get; set; }
    public virtual DbSet<DoneService> DoneServices { get; set; }
    public virtual DbSet<DrugInterference> DrugInterferences { get; set; }
    public virtual DbSet<Education> Educations { get; set; }
    public virtual DbSet<Expertise> Expertise { get; set; }
    public virtual DbSet<FavoriteText> FavoriteTexts { get; set; }
    public virtual DbSet<Gallery> Galleries { get; set; }
    public virtual DbSet<GalleryImageType> GalleryImageTypes { get; set; }
    public virtual DbSet<History> History { get; set; }
    public virtual DbSet<Job> Jobs { get; set; }
    public virtual DbSet<MaritalStatus> MaritalStatus { get; set; }
    /// <summary>
    /// The singular name matches the MaterialInsuranceAmount table that Update_Accounting alters.
    /// Where no explicit table is configured, renaming this property would make the model point at
    /// a different table from the one the migrations created.
    /// </summary>
    public virtual DbSet<MaterialInsuranceAmount> MaterialInsuranceAmount { get; set; }
    public virtual DbSet<MaterialUnitType> MaterialUnitType { get; set; }
    public virtual DbSet<Message> Messages { get; set; }
    public virtual DbSet<Patient> Patients { get; set; }
    public virtual DbSet<PationtLevel> PationtLevels { get; set; }
    public virtual DbSet<MemberShipLevel> MemberShipLevels { get; set; }
    public virtual DbSet<PatientAllergy> PatientAllergies { get; set; }
    public virtual DbSet<PatientDisease> PatientDiseases { get; set; }
    public virtual DbSet<PrescribedDrug> PrescribedDrugs { get; set; }
    public virtual DbSet<PrescribedLaboratory> PrescribedLaboratories { get; set; }
    /// <summary>
    /// The ReserveTimeValue view projects each row of this set. It reads the center's UniqeId from
    /// Clinic when ClinicId is set and from Office otherwise, and does not filter on IsActive,
    /// which it passes on as Active for the caller to test.
    /// </summary>
    public virtual DbSet<DoctorReserveTime> DoctorReserveTimes { get; set; }
    /// <summary>
    /// These three sets are not virtual, unlike the sets around them, so an override in a derived
    /// context or a proxy-based mock cannot replace them.
    /// </summary>
    public DbSet<CenterDayOfWeek> CenterDayOfWeeks { get; set; }
    public DbSet<CenterSpecialDate> CenterSpecialDates { get; set; }
    public DbSet<DoctorManualCommission> DoctorManualCommissions { get; set; }
    public virtual DbSet<ReasonForReference> ReasonForReferences { get; set; }
    public virtual DbSet<Reception> Receptions { get; set; }
    public virtual DbSet<LastSendDailyReport> LastSendDailyReports { get; set; }
    public virtual DbSet<ExRequest> ExRequests { get; set; }
    public DbSet<ReagentDiagnosisType> ReagentDiagnosisTypes { get; set; }
    public DbSet<Assistant> Assistants { get; set; }
    public DbSet<PatientType> PatientTypes { get; set; }
    public virtual DbSet<ReceptionAssistantSelected> ReceptionAssistantSelecteds { get; set; }
    public virtual DbSet<RelatedImage> RelatedImages { get; set; }
    public virtual DbSet<RelatedImageGroup> RelatedImageGroups { get; set; }
    public virtual DbSet<Role> Roles { get; set; }
    public virtual DbSet<RoleType> RoleTypes { get; set; }
    public virtual DbSet<SalamatDoctorSetting> SalamatDoctorSettings { get; set; }
    /// <summary>
    /// Several sets in this run, from SalamatDrugsRepository to TextLaboratoryValue, keep singular
    /// property names. A table named by convention takes that exact name, so SQL or migrations that
    /// name these tables must use the singular form.
    /// </summary>
    public virtual DbSet<SalamatDrugsRepository> SalamatDrugsRepository { get; set; }
    public virtual DbSet<SalamatParaClinicRepository> SalamatParaClinicRepository { get; set; }
    public virtual DbSet<SalamatPatientSession> SalamatPatientSession { get; set; }
    /// <summary>
    /// ServiceChildren reads this set. A row with a non-null ParentId and IsDelete false becomes
    /// one parent and child pair, so a parent with three live children yields three rows, and a row
    /// with no parent yields none.
    /// </summary>
    public virtual DbSet<ServiceDetail> ServiceDetails { get; set; }
    public virtual DbSet<ServiceDetailGroup> ServiceDetailGroups { get; set; }
    public virtual DbSet<Sms> Sms { get; set; }
    public virtual DbSet<TaminParaClinicRepository> TaminParaClinicRepository { get; set; }
    public virtual DbSet<TextLaboratoryGroup> TextLaboratoryGroup { get; set; }
    public virtual DbSet<TextLaboratoryLabel> TextLaboratoryLabel { get; set; }
    public virtual DbSet<TextLaboratoryNormalValue> TextLaboratoryNormalValue { get; set; }
    public virtual DbSet<TextLaboratoryValue> TextLaboratoryValue { get; set; }
    public virtual DbSet<UsedMaterial> UsedMaterials { get; set; }
    public virtual DbSet<UserRole> UserRoles { get; set; }
    public virtual DbSet<VitalSign> VitalSigns { get; set; }
    public virtual DbSet<WaitingVisit> WaitingVisits { get; set; }
    public virtual DbSet<Warehouse> Warehouse { get; set; }
    public virtual DbSet<WiseText> WiseTexts { get; set; }
    public virtual DbSet<HotKey> HotKeys { get; set; }
    public virtual DbSet<VisitNoteSetting> VisitNoteSetting { get; set; }
    public virtual DbSet<VisitNoteTemplate> VisitNoteTemplates { get; set; }
    public virtual DbSet<VisitNote> VisitNotes { get; set; }
    public virtual DbSet<Interests> Interests { get; set; }
    public virtual DbSet<PatientInterests> PatientInterests { get; set; }
    public virtual DbSet<SharedPatientArchive> SharedPatientArchives { get; set; }
    public virtual DbSet<PrescribeGroupParaClinic> PrescribeGroupParaClinics { get; set; }
    public virtual DbSet<DoctorFavoriteDrug> DoctorFavoriteDrugs { get; set; }
    public virtual DbSet<DoctorFavoriteParaClinic> DoctorFavoriteParaClinics { get; set; }
    public virtual DbSet<CalenderEvent> CalenderEvents { get; set; }
    public virtual DbSet<CenterSetting> CenterSettings { get; set; }
    public virtual DbSet<SecretaryDepartment> SecretaryDepartments { get; set; }
    public virtual DbSet<AssistantDepartment> AssistantDepartments { get; set; }
    public virtual DbSet<Contact> Contacts { get; set; }
    public virtual DbSet<ContactGroup> ContactGroups { get; set; }
    public virtual DbSet<PurchaseFactor> PurchaseFactors { get; set; }
    public virtual DbSet<PurchaseFactorPayment> PurchaseFactorPayments { get; set; }
    public virtual DbSet<PurchaseFactorDetail> PurchaseFactorDetails { get; set; }
    public virtual DbSet<SaleFactor> SaleFactors { get; set; }
    public virtual DbSet<SaleFactorDetail> SaleFactorDetails { get; set; }
    public virtual DbSet<SaleFactorPayment> SaleFactorPayments { get; set; }
    public virtual DbSet<PatientBalance> PatientBalances { get; set; }
    public virtual DbSet<CenterPatient> CenterPatients { get; set; }
    public virtual DbSet<GuestRequest> GuestRequests { get; set; }
    public virtual DbSet<CustomPatientId> CustomPatientIds { get; set; }
    public virtual DbSet<CustomDoctorId> CustomDoctorIds { get; set; }
    public virtual DbSet<AdministrativeCost> AdministrativeCosts { get; set; }
    public virtual DbSet<CenterNotification> CenterNotifications { get; set; }
    public virtual DbSet<CenterNotificationPerson> CenterNotificationPersons { get; set; }
    public virtual DbSet<OnlineConsultant> OnlineConsultants { get; set; }
    public virtual DbSet<OnlineConsultantMessage> OnlineConsultantMessages { get; set; }
    /// <summary>
    /// From here on most sets are not virtual, so a derived context or a mock cannot replace them
    /// the way it can the virtual ones above.
    /// </summary>
    public DbSet<MaterialGroup> MaterialGroups { get; set; }
    /// <summary>
    /// The type is written with its namespace because Domain.Entities.Departments is not among the
    /// using directives. Other sets below that spell out their namespace reach types outside the
    /// imported namespaces in the same way.
    /// </summary>
    public DbSet<Domain.Entities.Departments.Department> Departments { get; set; }
    public DbSet<WarehouseTransfer> WarehouseTransfers { get; set; }
    public DbSet<WareHouseMaterials> WareHouseMaterials { get; set; }
    public DbSet<WarehouseTransaction> WarehouseTransactions { get; set; }
    public DbSet<CalenderEventGroup> CalenderEventGroups { get; set; }
    public DbSet<IntegrateApplication> IntegrateApplications { get; set; }
    public DbSet<Drugs> Drugs { get; set; }
    public DbSet<DoctorSalamatInfoTemp> DoctorSalamatInfoTemps { get; set; }
    public DbSet<EncyclopediaOfDrugWords> EncyclopediaOfDrugWords { get; set; }
    public DbSet<InsuranceFunds> InsuranceFunds { get; set; }
    public DbSet<InsuranceFundsSubsidies> InsuranceFundsSubsidies { get; set; }
    /// <summary>
    /// InsuranceContractServicesChildren lists the live rows of this set that have AutoAddAsChild
    /// set and a contract. ServiceChildProximcity soft-deletes such rows when no live row of the
    /// same contract, without AutoAddAsChild, has a ServiceDetailId equal to the child's
    /// ServiceDetail.ParentId. For example, with contract 5 and a child whose parent is service 7,
    /// the child is deleted unless contract 5 still has a live row for service 7.
    /// </summary>
    public DbSet<CenterServiceDetail> CenterServiceDetails { get; set; }
    /// <summary>
    /// ServiceChildProximcity writes through ExecuteUpdateAsync, which updates the database
    /// directly without SaveChanges. Entities this context already tracks from CenterServiceDetails
    /// keep IsDelete false in memory until they are reloaded.
    /// </summary>
    public DbSet<DoctorCenterService> DoctorCenterServices { get; set; }
    public DbSet<AssistantCenterService> AssistantCenterServices { get; set; }
    public DbSet<ServiceDetailCustomId> ServiceDetailCustomIds { get; set; }
    public DbSet<Domain.Entities.SupplementaryInsurances.SupplementaryInsurance> SupplementaryInsurances { get; set; }
    public DbSet<PatientReminder> PatientReminders { get; set; }
    public DbSet<PatientReminderTracking> PatientReminderTrackings { get; set; }
    public DbSet<TreatmentPeriod> TreatmentPeriods { get; set; }
    public DbSet<TreatmentPeriodTempTime> TreatmentPeriodTempTimes { get; set; }
    public DbSet<TreatmentTempServiceBodyOrgan> TreatmentTempServiceBodyOrgans { get; set; }
    public DbSet<BodyOrgan> BodyOrgans { get; set; }
    public DbSet<ServiceDevice> ServiceDevices { get; set; }
    public DbSet<DentalStatus> DentalStatus { get; set; }
    public DbSet<ParaClinicReport> ParaClinicReports { get; set; }
    public DbSet<ParaClinicReportTemplate> ParaClinicReportTemplates { get; set; }
    /// <summary>
    /// The property is named CenterParaClinicReportSettings while its type is
    /// CeneterParaClinicReportSetting. A conventional table name follows the property, not the
    /// type.
    /// </summary>
    public DbSet<CeneterParaClinicReportSetting> CenterParaClinicReportSettings { get; set; }
    public DbSet<AutoAddDoctorCenterService> AutoAddDoctorCenterServices { get; set; }
    public DbSet<ParaClinics> ParaClinics { get; set; }
    public DbSet<TaminParaClinic> TaminParaClinics { get; set; }
    public DbSet<UiSetting> UiSettings { get; set; }
    public DbSet<CenterDoctorShift> CenterDoctorShifts { get; set; }
    public DbSet<CenterDoctorShiftRange> CenterDoctorShiftRanges { get; set; }
    /// <summary>
    /// The property CenterDoctorShiftRangePersons and its type CenterDoctorShiftRangePeron also
    /// have different names, and the conventional table name again follows the property.
    /// </summary>
    public DbSet<CenterDoctorShiftRangePeron> CenterDoctorShiftRangePersons { get; set; }
    public DbSet<CenterSecretaryShift> CenterSecretaryShifts { get; set; }
    public DbSet<CenterSecretaryShiftRange> CenterSecretaryShiftRanges { get; set; }
    public DbSet<CenterSecretaryShiftRangePerson> CenterSecretaryShiftRangePersons { get; set; }
    public DbSet<CenterAssistantShift> CenterAssistantShifts { get; set; }
    public DbSet<CenterAssistantShiftRange> CenterAssistantShiftRanges { get; set; }
    public DbSet<CenterAssistantShiftRangePerson> CenterAssistantShiftRangePersons { get; set; }
    public DbSet<AssistantShift> AssistantShifts { get; set; }
    public DbSet<SecretaryShift> SecretaryShifts { get; set; }
    public DbSet<TreatmentPeriodTimeService> TreatmentPeriodTimeServices { get; set; }
    public DbSet<ExpertiseGalleryImageType> ExpertiseGalleryImageTypes { get; set; }
    public DbSet<TreatmentPeriodTempService> TreatmentPeriodTempServices { get; set; }
    public DbSet<MedicalConsentTemplate> MedicalConsentTemplates { get; set; }
    public DbSet<MedicalConsent> MedicalConsents { get; set; }
    public DbSet<MedicalTest> MedicalTests { get; set; }
    public DbSet<DoctorMedicalTest> DoctorMedicalTests { get; set; }
    public DbSet<DoctorMedicalTestPatient> DoctorMedicalTestPatients { get; set; }
    public DbSet<DoctorMedicalTestPatientItem> DoctorMedicalTestPatientItem { get; set; }
    /// <summary>
    /// From here down to ShiftRevenueShare the sets are virtual again. A derived context or a mock
    /// can replace these, but not the plain sets just above and just below them.
    /// </summary>
    public virtual DbSet<TreatmentServiceBodyOrgan> TreatmentServiceBodyOrgans { get; set; }
    public virtual DbSet<TreatmentPeriodLog> TreatmentPeriodLogs { get; set; }
    public virtual DbSet<DoneServiceUsers> DoneServiceUsers { get; set; }
    public virtual DbSet<Reagent> Reagents { get; set; }
    public virtual DbSet<SmsLog> SmsLogs { get; set; }
    public virtual DbSet<ReceptionPayment> ReceptionPayments { get; set; }
    public virtual DbSet<CenterTariff> CenterTariffs { get; set; }
    public virtual DbSet<CenterTariffService> CenterTariffServices { get; set; }
    /// <summary>
    /// The contract ids used by InsuranceContractServicesChildren and ServiceChildProximcity are
    /// matched against CenterServiceDetail.InsuranceContractId. Those two members do not read this
    /// set.
    /// </summary>
    public virtual DbSet<InsuranceContract> InsuranceContracts { get; set; }
    public virtual DbSet<GeneralHealthInformation> GeneralHealthInformation { get; set; }
    public virtual DbSet<CenterServiceDetailTeeth> CenterServiceDetailTeeth { get; set; }
    public virtual DbSet<Domain.Entities.FamilyMembers.Family> Families { get; set; }
    public virtual DbSet<DoctorNotAllowedCenterService> DoctorNotAllowedCenterServices { get; set; }
    public virtual DbSet<Domain.Entities.SalarySetting.DoctorSalarySetting> DoctorSalarySettings { get; set; }
    public virtual DbSet<Domain.Entities.SalarySetting.AssistantSalarySetting> AssistantSalarySetting { get; set; }
    public virtual DbSet<SecretarySalarySetting> SecretarySalarySetting { get; set; }
    public virtual DbSet<Holiday> Holidays { get; set; }
    public virtual DbSet<Room> Rooms { get; set; }
    public virtual DbSet<ReportServiceGroup> ReportServiceGroups { get; set; }
    public virtual DbSet<ReportServiceGroupService> ReportServiceGroupServices { get; set; }
    public virtual DbSet<CenterAccountingToken> CenterAccountingTokens { get; set; }
    /// <summary>
    /// This type and AccountDocumentTrackingNumber further down both come from
    /// Domain.Entities.Accounting, which is not imported, so both are written with their namespace.
    /// </summary>
    public virtual DbSet<Domain.Entities.Accounting.ReceptionAccountDocument> ReceptionAccountDocuments { get; set; }
    public virtual DbSet<DoneServiceUsedDevice> DoneServiceUsedDevices { get; set; }
    public virtual DbSet<ShiftRevenueShare> ShiftRevenueShare { get; set; }
    /// <summary>
    /// The sets here are plain again, so they cannot be overridden like the virtual run that ends
    /// just above.
    /// </summary>
    public DbSet<DoneServiceBodyOrgan> DoneServiceBodyOrgans { get; set; }
    public DbSet<WareHouseRelease> WareHouseReleases { get; set; }
    /// <summary>
    /// This property is singular while the next two are plural. Each conventional table name
    /// follows its own property, so the three tables are not named alike.
    /// </summary>
    public DbSet<IranProvince> IranProvince { get; set; }
    public DbSet<IranCity> IranCities { get; set; }
    public DbSet<IranCityArea> IranCityAreas { get; set; }
    public DbSet<MedicalCertificate> MedicalCertificates { get; set; }
    public DbSet<MunicipalityReportSetting> MunicipalityReportSetting { get; set; }
    public DbSet<GeneralHealthInfoAttribute> GeneralHealthInfoAttributes { get; set; }
    public DbSet<CenterServiceShift> CenterServiceShifts { get; set; }
    public DbSet<CenterServiceShiftRange> CenterServiceShiftRanges { get; set; }
    public DbSet<CenterServiceShiftRangeService> CenterServiceShiftRangeServices { get; set; }
    public DbSet<MaterialCustomCode> MaterialCustomCodes { get; set; }
    
    #region Site

    /// <summary>
    /// Every set in this region holds a DrSite entity type written with its namespace, and every
    /// one of them is virtual.
    /// </summary>
    public virtual DbSet<Domain.Entities.DrSite.DrOurCustomerReview> DrOurCustomerReviews { get; set; }
    public virtual DbSet<Domain.Entities.DrSite.DrSiteAboutUs> DrSiteAboutUs { get; set; }
    public virtual DbSet<Domain.Entities.DrSite.DrSiteCertificate> DrSiteCertificates { get; set; }
    public virtual DbSet<Domain.Entities.DrSite.DrSiteCommonQuestion> DrSiteCommonQuestions { get; set; }
    public virtual DbSet<Domain.Entities.DrSite.DrSiteContactUs> DrSiteContactUs { get; set; }
    public virtual DbSet<Domain.Entities.DrSite.DrSiteImageGallery> DrSiteImageGallery { get; set; }
    public virtual DbSet<Domain.Entities.DrSite.DrSiteOurTeam> DrSiteOurTeam { get; set; }
    public virtual DbSet<Domain.Entities.DrSite.DrSiteService> DrSiteServices { get; set; }
    public virtual DbSet<Domain.Entities.DrSite.DrSiteVideo> DrSiteVideos { get; set; }
    #endregion
    /// <summary>
    /// These three sets are virtual. Every set declared after them, to the end of the class, is a
    /// plain property.
    /// </summary>
    public virtual DbSet<AssistantReserveTime> AssistantReserveTimes { get; set; }
    public virtual DbSet<SupplementaryInsuranceContract> SupplementaryInsuranceContracts { get; set; }
    public virtual DbSet<SupplementaryInsuranceContractService> SupplementaryInsuranceContractsServices { get; set; }
    public DbSet<ReceptionRentalDevice> ReceptionRentalDevices { get; set; }
    public DbSet<PosDevice> PosDevices { get; set; }
    public DbSet<EmployeeCenter> EmployeeCenters { get; set; }
    public DbSet<Wallet> Wallets { get; set; }
    public DbSet<WalletTransaction> WalletTransactions { get; set; }
    public DbSet<SharedFolder> SharedFolders { get; set; }
    public DbSet<ServiceDetailCustomCode> ServiceDetailCustomCodes { get; set; }
    public DbSet<GeneralHealthInfoGroup> GeneralHealthInfoGroups { get; set; }
    public DbSet<TempGallery> TempGalleries { get; set; }
    public DbSet<SharedFolderUser> SharedFolderUsers { get; set; }
    /// <summary>
    /// PrescribeGroup sits directly under the Domain namespace rather than Domain.Entities.
    /// PrescribeGroupDrug on the next line is written without a namespace and is found through the
    /// using directives.
    /// </summary>
    public DbSet<Domain.PrescribeGroup> PrescribeGroups { get; set; }
    public DbSet<PrescribeGroupDrug> PrescribeGroupDrugs { get; set; }
    public DbSet<Attendance> Attendances { get; set; }
    public DbSet<ExternalDoctor> ExternalDoctors { get; set; }
    public DbSet<BankTransaction> BankTransactions { get; set; }
    public DbSet<ReserveTimeNote> ReserveTimeNotes { get; set; }
    public DbSet<SenderPanelSetting> SenderPanelSettings { get; set; }
    public DbSet<ShiftTime> ShiftTimes { get; set; }
    public DbSet<TaminDoctorSetting> TaminDoctorSettings { get; set; }
    public DbSet<CustomSecretaryId> CustomSecretaryIds { get; set; }
    public DbSet<CustomAssistantId> CustomAssistantIds { get; set; }
    public DbSet<ExpertiseCustomCode> ExpertiseCustomCodes { get; set; }
    public DbSet<TaminDeliveredPrescribtion> TaminDeliveredPrescribtions { get; set; }
    public DbSet<TaminDeliveredPrescribtionV1> TaminDeliveredPrescribtionsV1 { get; set; }
    public DbSet<ParaClinicReportHelpFile> ParaClinicReportHelpFiles { get; set; }
    public DbSet<ServiceDeviceShift> ServiceDeviceShifts { get; set; }
    public DbSet<ServiceDeviceShiftRange> ServiceDeviceShiftRanges { get; set; }
    public DbSet<ServiceDeviceShiftRangeDevice> ServiceDeviceShiftRangeDevices { get; set; }
    public DbSet<AssistantDetail> AssistantDetails { get; set; }
    public DbSet<UserDetail> UserDetails { get; set; }
    public DbSet<PaymentType> PaymentTypes { get; set; }
    public DbSet<Deduction> Deductions { get; set; }
    public DbSet<Surplusage> Surplusages { get; set; }
    public DbSet<DoctorDeduction> DoctorDeductions { get; set; }
    public DbSet<DoctorSurplusage> DoctorSurplusages { get; set; }
    public DbSet<DoctorFee> DoctorFees { get; set; }
    public DbSet<DoctorFeePayment> DoctorFeePayments { get; set; }
    public DbSet<DoctorFeeDeduction> DoctorFeeDeductions { get; set; }
    public DbSet<DoctorFeeSurplusage> DoctorFeeSurplusages { get; set; }
    public DbSet<ServiceDetailStep> ServiceDetailSteps { get; set; }
    public DbSet<DoneServiceStep> DoneServiceSteps { get; set; }
    public DbSet<DoneServiceUserSettlement> DoneServiceUserSettlements { get; set; }
    public DbSet<ServiceDetailPriceSetting> ServiceDetailPriceSettings { get; set; }
    public DbSet<PatientGroup> PatientGroups { get; set; }
    public DbSet<GeneralHealthInfoCategory> GeneralHealthInfoCategories { get; set; }
    public DbSet<PatientRecordSetting> PatientRecordSettings { get; set; }
    public DbSet<ServiceDetailUnit> ServiceDetailUnits { get; set; }
    public DbSet<ReceptionGroup> ReceptionGroups { get; set; }
    public DbSet<ReceptionResultApprover> ReceptionResultApprovers { get; set; }
    public DbSet<ReceptionServiceGroup> ReceptionServiceGroups { get; set; }
    public DbSet<ReceptionServiceGroupService> ReceptionServiceGroupServices { get; set; }
    public DbSet<ServiceResult> ServiceResults { get; set; }
    public DbSet<WarehouseRotation> WarehouseRotations { get; set; }
    public DbSet<WarehouseRotationMaterial> WarehouseRotationMaterials { get; set; }
    public DbSet<DepartmentServiceDetailGroup> DepartmentServiceDetailGroups { get; set; }
    public DbSet<Domain.Entities.Laboratory.LaboratoryNormLabel> LaboratoryNormLabels { get; set; }
    public DbSet<Domain.Entities.Laboratory.LabNormValue> LabNormValues { get; set; }
    public DbSet<DoneServiceStatusLog> DoneServiceStatusLogs { get; set; }
    public DbSet<AwarenessMethod> AwarenessMethods { get; set; }
    public DbSet<DoctorShareOfAssistantService> DoctorShareOfAssistantServices { get; set; }
    public DbSet<ParaClinicReportType> ParaClinicReportTypes { get; set; }
    public DbSet<ServiceDetailFormula> ServiceDetailFormulas { get; set; }
    public DbSet<ServiceDetailLabel> ServiceDetailLabels { get; set; }
    public DbSet<LabKit> LabKits { get; set; }
    public DbSet<ServiceDetailClassification> ServiceDetailClassifications { get; set; }
    public DbSet<Domain.Entities.DynamicReport.DynamicReport> DynamicReports { get; set; }
    public DbSet<Domain.Entities.DynamicReport.DynamicReportSetting> DynamicReportSettings { get; set; }
    public DbSet<Cost> Costs { get; set; }
    public DbSet<DentalServicePrice> DentalServicePrices { get; set; }
    public DbSet<PatientServiceDependent> PatientServiceDependents { get; set; }
    public DbSet<Domain.Entities.Sepas.SepasPackage> SepasPackages { get; set; }
    public DbSet<DoctorCenterInfo> DoctorCenterInfos { get; set; }
    public DbSet<MaterialCustomId> MaterialCustomIds { get; set; }
    public DbSet<AssistantDeduction> AssistantDeductions { get; set; }
    public DbSet<AssistantSurplusage> AssistantSurplusages { get; set; }
    public DbSet<SecretaryDeduction> SecretaryDeductions { get; set; }
    public DbSet<SecretarySurplusage> SecretarySurplusages { get; set; }
    public DbSet<CustomLabWorkList> CustomLabWorkLists { get; set; }
    public DbSet<CustomWorkListService> CustomWorkListServices { get; set; }
    public DbSet<ArmedForcesDoctorSetting> ArmedForcesDoctorSettings { get; set; }
    public DbSet<MonthlySalaryItem> MonthlySalaryItems { get; set; }
    public DbSet<DoctorAssistant> DoctorAssistants { get; set; }
    public DbSet<MaterialPack> MaterialPacks { get; set; }
    public DbSet<MaterialPackMaterial> MaterialPackMaterial { get; set; }
    public DbSet<MedicalRecordLog> MedicalRecordLogs { get; set; }
    public DbSet<EmployeeSalarySetting> EmployeeSalarySettings { get; set; }

    /// <summary>
    /// Keys, relations, indexes and explicit table names all come from ModelConfiguration. A set
    /// added to this class is still picked up by convention. Anything it needs beyond those
    /// conventions must be configured there, and any model change needs a new migration, because
    /// the warning ignored in OnConfiguring will not stop an update that lacks one.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // EF Core builds this model once per context type and caches it, so ConfigureModel runs on
        // the first use rather than for every instance. Anything it configures must not depend on
        // the state of a particular context instance.
        ModelConfiguration.ConfigureModel(modelBuilder);
    }
    /// <summary>
    /// This set holds the same entity type as SecretarySalarySetting above, so both properties read
    /// and change the same rows.
    /// </summary>
    public DbSet<SecretarySalarySetting> SecretarySalarySettings { get; set; }
    /// <summary>
    /// These sets are declared after OnModelCreating but are discovered by reflection just like
    /// those above it. Where a DbSet property sits in the class has no effect on the model.
    /// </summary>
    public DbSet<ServiceDetailSetting> ServiceDetailSettings { get; set; }
    public DbSet<CouponSetting> CouponSettings { get; set; }
    public DbSet<Coupon> Coupons { get; set; }
    public DbSet<ReceptionFinancialConfirmation> ReceptionFinancialConfirmations { get; set; }
    public DbSet<RoleGroup> RoleGroups { get; set; }
    public DbSet<UserRoleGroup> UserRoleGroups { get; set; }
    /// <summary>
    /// Like ReceptionAccountDocuments, this type comes from Domain.Entities.Accounting and is
    /// written with its namespace.
    /// </summary>
    public DbSet<Domain.Entities.Accounting.AccountDocumentTrackingNumber> AccountDocumentTrackingNumbers { get; set; }
    public DbSet<CenterBankAccountRule> CenterBankAccountRules { get; set; }

    /// <summary>
    /// Conventions apply before OnModelCreating. Explicit configuration in ModelConfiguration
    /// therefore overrides what is set here for any single property.
    /// </summary>
    protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
    {
        // Every decimal property maps to decimal(18,4) unless it is given its own precision. That
        // allows 14 digits before the point and 4 after. For example, 12345.67891 is stored as
        // 12345.6789, and a value of 10^14 or more fails with an overflow when saved. Changing
        // these numbers changes every decimal column that has no precision of its own, and needs a
        // migration.
        configurationBuilder
            .Properties<decimal>()
            .HavePrecision(18, 4);
    }

    /// <summary>
    /// This runs for every instance, with the builder already holding the options passed to the
    /// constructor. What is set here is added to the caller's configuration rather than replacing
    /// it, and no provider or connection string is chosen here.
    /// </summary>
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // The base call runs first and the warning setting is added after it. DbContext's own
        // implementation configures nothing, so the options supplied through the constructor
        // remain in effect.
        base.OnConfiguring(optionsBuilder);
        
        // Since EF Core 9, applying migrations throws by default when the model differs from the
        // last migration snapshot. Ignoring this warning lets the migration call and a database
        // update run anyway. A model change with no matching migration then reaches runtime with
        // the schema unchanged, and queries on new or renamed columns fail at the database instead
        // of during the update.
        optionsBuilder.ConfigureWarnings(warnings =>
            warnings.Ignore(RelationalEventId.PendingModelChangesWarning));
    }
}
