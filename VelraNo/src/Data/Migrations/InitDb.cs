/*
 * Reverses this migration's schema: when EF Core migrates the database back past InitDb, it runs
 * Down, which removes the application's tables with one DropTable call per table, in the order
 * written. Each call becomes a plain DROP TABLE on the named table in the provider's default
 * schema, because no schema argument is passed. The order carries a rule: a table that another
 * table still references through a foreign key cannot be dropped, so every referencing table must
 * be dropped above the table it points to. After Down finishes, EF Core removes this migration's
 * row from its own migrations history table.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    public partial class InitDb : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a table also drops its rows, indexes and constraints, so rolling back is
            // destructive: any data stored in these tables is lost, and nothing here copies it
            // elsewhere first.
            migrationBuilder.DropTable(
                name: "AccountDocumentChecks");

            migrationBuilder.DropTable(
                name: "AccountingCodes");

            migrationBuilder.DropTable(
                name: "AccountTransactions");

            migrationBuilder.DropTable(
                name: "AdminCenters");

            migrationBuilder.DropTable(
                name: "AdministrativeCosts");

            // Names are used exactly as the tables exist, singular or plural. If "AppSetting" were
            // spelled differently, the DROP TABLE would target a table that does not exist, the
            // statement would fail, and the rollback would stop at this call with the tables above
            // it already gone.
            migrationBuilder.DropTable(
                name: "AppSetting");

            migrationBuilder.DropTable(
                name: "AssistantCenterServices");

            migrationBuilder.DropTable(
                name: "AssistantsCenters");

            migrationBuilder.DropTable(
                name: "AssistantShifts");

            migrationBuilder.DropTable(
                name: "AutoAddDoctorCenterServices");

            migrationBuilder.DropTable(
                name: "CalenderEvents");

            migrationBuilder.DropTable(
                name: "CenterAssistantShiftRangePersons");

            migrationBuilder.DropTable(
                name: "CenterDoctorShiftRangePersons");

            migrationBuilder.DropTable(
                name: "CenterMaterials");

            migrationBuilder.DropTable(
                name: "CenterNotificationPersons");

            migrationBuilder.DropTable(
                name: "CenterParaClinicReportSettings");

            migrationBuilder.DropTable(
                name: "CenterPatients");

            migrationBuilder.DropTable(
                name: "CenterSecretaryShiftRangePersons");

            migrationBuilder.DropTable(
                name: "CenterServiceMaterials");

            migrationBuilder.DropTable(
                name: "CenterSettings");

            migrationBuilder.DropTable(
                name: "ConsentLetters");

            migrationBuilder.DropTable(
                name: "Contacts");

            migrationBuilder.DropTable(
                name: "CustomDoctorIds");

            migrationBuilder.DropTable(
                name: "CustomPatientIds");

            migrationBuilder.DropTable(
                name: "DefaultChatMessages");

            migrationBuilder.DropTable(
                name: "DefaultRolePermissions");

            migrationBuilder.DropTable(
                name: "DentalHistoryDoneServices");

            // "DentalStatus" is kept in the form the table has in the database. Renaming it here
            // alone, without renaming the table, makes this call fail in the same way.
            migrationBuilder.DropTable(
                name: "DentalStatus");

            migrationBuilder.DropTable(
                name: "DoctorClinics");

            migrationBuilder.DropTable(
                name: "DoctorFavoriteDrugs");

            migrationBuilder.DropTable(
                name: "DoctorFavoriteParaClinics");

            migrationBuilder.DropTable(
                name: "DoctorOffices");

            migrationBuilder.DropTable(
                name: "DoctorReasonForReferenceDrugs");

            migrationBuilder.DropTable(
                name: "DoctorReasonForReferenceParaClinics");

            migrationBuilder.DropTable(
                name: "DoctorSalamatInfoTemps");

            migrationBuilder.DropTable(
                name: "DoctorSettings");

            migrationBuilder.DropTable(
                name: "DoctorShifts");

            migrationBuilder.DropTable(
                name: "DoctorsLetterToInsurances");

            migrationBuilder.DropTable(
                name: "DoctorsSecretaries");

            migrationBuilder.DropTable(
                name: "DoneServiceUsers");

            migrationBuilder.DropTable(
                name: "DrOurCustomerReviews");

            migrationBuilder.DropTable(
                name: "DrSiteAboutUs");

            migrationBuilder.DropTable(
                name: "DrSiteCertificates");

            migrationBuilder.DropTable(
                name: "DrSiteCommonQuestions");

            migrationBuilder.DropTable(
                name: "DrSiteContactUs");

            migrationBuilder.DropTable(
                name: "DrSiteImageGallery");

            migrationBuilder.DropTable(
                name: "DrSiteOurTeam");

            migrationBuilder.DropTable(
                name: "DrSiteServices");

            migrationBuilder.DropTable(
                name: "DrSiteVideos");

            migrationBuilder.DropTable(
                name: "DrugInterferences");

            migrationBuilder.DropTable(
                name: "Drugs");

            migrationBuilder.DropTable(
                name: "EncyclopediaOfDrugWords");

            migrationBuilder.DropTable(
                name: "ExpertiseGalleryImageTypes");

            migrationBuilder.DropTable(
                name: "FavoriteTexts");

            migrationBuilder.DropTable(
                name: "GuestRequests");

            // "History" is an application table with that name. Dropping it does not touch the
            // table EF Core uses to record applied migrations, which EF Core updates on its own
            // once Down has run.
            migrationBuilder.DropTable(
                name: "History");

            migrationBuilder.DropTable(
                name: "HotKeys");

            migrationBuilder.DropTable(
                name: "InstallmentParts");

            migrationBuilder.DropTable(
                name: "InsuranceFundsSubsidies");

            migrationBuilder.DropTable(
                name: "IntegrateApplications");

            migrationBuilder.DropTable(
                name: "MedicalConsents");

            migrationBuilder.DropTable(
                name: "Messages");

            migrationBuilder.DropTable(
                name: "OnlineConsultantMessages");

            migrationBuilder.DropTable(
                name: "ParaClinicReports");

            migrationBuilder.DropTable(
                name: "ParaClinicReportTemplates");

            migrationBuilder.DropTable(
                name: "ParaClinics");

            migrationBuilder.DropTable(
                name: "PatientAllergies");

            migrationBuilder.DropTable(
                name: "PatientBalances");

            migrationBuilder.DropTable(
                name: "PatientDiseases");

            // The ordering rule, traced on one pair: if PatientDoctors holds a foreign key into
            // Patients, dropping it here, long before Patients further down, removes that key, so
            // the later Patients drop can succeed. Moving this call below Patients would make the
            // Patients drop fail while this table still references it.
            migrationBuilder.DropTable(
                name: "PatientDoctors");

            migrationBuilder.DropTable(
                name: "PatientInterests");

            migrationBuilder.DropTable(
                name: "PatientReminders");

            migrationBuilder.DropTable(
                name: "PrescribedDrugs");

            migrationBuilder.DropTable(
                name: "PrescribedLaboratories");

            migrationBuilder.DropTable(
                name: "PurchaseFactorDetails");

            migrationBuilder.DropTable(
                name: "ReceptionBanks");

            migrationBuilder.DropTable(
                name: "RelatedImages");

            migrationBuilder.DropTable(
                name: "SalamatDoctorSettings");

            migrationBuilder.DropTable(
                name: "SalamatPatientSession");

            migrationBuilder.DropTable(
                name: "SaleFactorDetails");

            migrationBuilder.DropTable(
                name: "SecretaryCenters");

            migrationBuilder.DropTable(
                name: "SecretaryShifts");

            migrationBuilder.DropTable(
                name: "ServiceDetailCustomIds");

            migrationBuilder.DropTable(
                name: "SharedPatientArchives");

            migrationBuilder.DropTable(
                name: "Sms");

            migrationBuilder.DropTable(
                name: "TaminParaClinics");

            migrationBuilder.DropTable(
                name: "TextLaboratoryLabel");

            migrationBuilder.DropTable(
                name: "TextLaboratoryNormalValue");

            migrationBuilder.DropTable(
                name: "TextLaboratoryValue");

            migrationBuilder.DropTable(
                name: "TreatmentServiceBodyOrgans");

            migrationBuilder.DropTable(
                name: "TreatmentTempServiceBodyOrgan");

            migrationBuilder.DropTable(
                name: "UiSettings");

            migrationBuilder.DropTable(
                name: "UsedMaterials");

            // UserRoles is dropped well above both Roles and Users. So any foreign keys it holds
            // toward either table are already gone when those two are dropped near the end.
            migrationBuilder.DropTable(
                name: "UserRoles");

            migrationBuilder.DropTable(
                name: "UserType");

            migrationBuilder.DropTable(
                name: "VisitImageTemplates");

            migrationBuilder.DropTable(
                name: "VisitNotes");

            migrationBuilder.DropTable(
                name: "VisitNoteSetting");

            migrationBuilder.DropTable(
                name: "VisitNoteTemplates");

            migrationBuilder.DropTable(
                name: "VitalSigns");

            migrationBuilder.DropTable(
                name: "WaitingVisits");

            migrationBuilder.DropTable(
                name: "WareHouseMaterials");

            migrationBuilder.DropTable(
                name: "WarehouseTransactions");

            // From the first drop through WiseTexts, the tables appear in alphabetical order of
            // their names. From the next call onward they do not, and there the position of a call
            // decides which tables have already been removed when it runs.
            migrationBuilder.DropTable(
                name: "WiseTexts");

            // In this later stretch the order is not by name. Before moving a drop or inserting a
            // new one here, find every table that references it by foreign key and make sure each
            // of those is dropped above it.
            migrationBuilder.DropTable(
                name: "SubsidiaryAccounts");

            migrationBuilder.DropTable(
                name: "DoctorCenterServices");

            migrationBuilder.DropTable(
                name: "CalenderEventGroups");

            migrationBuilder.DropTable(
                name: "CenterAssistantShiftRanges");

            migrationBuilder.DropTable(
                name: "CenterDoctorShiftRanges");

            migrationBuilder.DropTable(
                name: "CenterNotifications");

            migrationBuilder.DropTable(
                name: "CenterSecretaryShiftRanges");

            migrationBuilder.DropTable(
                name: "ContactGroups");

            migrationBuilder.DropTable(
                name: "RoleTypes");

            migrationBuilder.DropTable(
                name: "DentalHistories");

            migrationBuilder.DropTable(
                name: "SalamatParaClinicRepository");

            migrationBuilder.DropTable(
                name: "TaminParaClinicRepository");

            migrationBuilder.DropTable(
                name: "SalamatDrugsRepository");

            migrationBuilder.DropTable(
                name: "TaminDrugsRepository");

            // AccountDocuments is dropped only after AccountDocumentChecks near the top. So if the
            // checks table references the documents table, that reference no longer exists when
            // this statement runs.
            migrationBuilder.DropTable(
                name: "AccountDocuments");

            migrationBuilder.DropTable(
                name: "Installments");

            migrationBuilder.DropTable(
                name: "MedicalConsentTemplates");

            migrationBuilder.DropTable(
                name: "OnlineConsultants");

            migrationBuilder.DropTable(
                name: "AllergiesGroups");

            migrationBuilder.DropTable(
                name: "AllergiesSigns");

            migrationBuilder.DropTable(
                name: "Interests");

            migrationBuilder.DropTable(
                name: "Banks");

            migrationBuilder.DropTable(
                name: "Galleries");

            migrationBuilder.DropTable(
                name: "RelatedImageGroups");

            migrationBuilder.DropTable(
                name: "TextLaboratoryGroup");

            migrationBuilder.DropTable(
                name: "TreatmentPeriodTempServices");

            migrationBuilder.DropTable(
                name: "MaterialInsuranceAmount");

            // Roles comes after UserRoles and DefaultRolePermissions, both dropped earlier. So any
            // keys those tables hold toward Roles have already been removed, and this drop is not
            // blocked by them.
            migrationBuilder.DropTable(
                name: "Roles");

            migrationBuilder.DropTable(
                name: "WarehouseTransfers");

            migrationBuilder.DropTable(
                name: "GeneralAccounts");

            migrationBuilder.DropTable(
                name: "CenterAssistantShifts");

            migrationBuilder.DropTable(
                name: "CenterDoctorShifts");

            migrationBuilder.DropTable(
                name: "CenterSecretaryShifts");

            migrationBuilder.DropTable(
                name: "PurchaseFactors");

            migrationBuilder.DropTable(
                name: "SaleFactors");

            migrationBuilder.DropTable(
                name: "DoneServices");

            migrationBuilder.DropTable(
                name: "GalleryImageTypes");

            // The name "treatmentPeriodTempTimes" starts with a lowercase letter and is kept
            // exactly so. On a database that compares table names case-sensitively, a differently
            // cased name would refer to a different, missing table, and the drop would fail.
            migrationBuilder.DropTable(
                name: "treatmentPeriodTempTimes");

            migrationBuilder.DropTable(
                name: "Materials");

            migrationBuilder.DropTable(
                name: "AccountingPersons");

            // "Warehouse" is singular, while WareHouseMaterials, WarehouseTransactions and
            // WarehouseTransfers above use their own spellings and casing. Each name must match
            // its table exactly, not one another.
            migrationBuilder.DropTable(
                name: "Warehouse");

            migrationBuilder.DropTable(
                name: "Receptions");

            migrationBuilder.DropTable(
                name: "ServiceDevices");

            migrationBuilder.DropTable(
                name: "TreatmentPeriodTimeServices");

            migrationBuilder.DropTable(
                name: "MaterialGroups");

            migrationBuilder.DropTable(
                name: "MaterialUnitType");

            migrationBuilder.DropTable(
                name: "BookLetInsuranceTypes");

            migrationBuilder.DropTable(
                name: "SupplementaryInsurances");

            migrationBuilder.DropTable(
                name: "Departments");

            migrationBuilder.DropTable(
                name: "BodyOrgans");

            migrationBuilder.DropTable(
                name: "CenterServiceDetails");

            // Queue is dropped near the end, after the long run of tables above. If any of those
            // refer to it, they are already gone, so this drop meets no remaining references from
            // them.
            migrationBuilder.DropTable(
                name: "Queue");

            migrationBuilder.DropTable(
                name: "ServiceDetails");

            migrationBuilder.DropTable(
                name: "TreatmentPeriods");

            migrationBuilder.DropTable(
                name: "ServiceDetailsTypes");

            migrationBuilder.DropTable(
                name: "Clinics");

            migrationBuilder.DropTable(
                name: "Diseases");

            migrationBuilder.DropTable(
                name: "Offices");

            // Patients is dropped after the tables that carry patient data by name, such as
            // CenterPatients, PatientAllergies, PatientBalances and PatientReminders. Any of their
            // foreign keys into Patients have therefore already been removed.
            migrationBuilder.DropTable(
                name: "Patients");

            migrationBuilder.DropTable(
                name: "Cities");

            migrationBuilder.DropTable(
                name: "Educations");

            migrationBuilder.DropTable(
                name: "InsuranceFunds");

            migrationBuilder.DropTable(
                name: "Jobs");

            migrationBuilder.DropTable(
                name: "MaritalStatus");

            migrationBuilder.DropTable(
                name: "ReasonForReferences");

            migrationBuilder.DropTable(
                name: "States");

            migrationBuilder.DropTable(
                name: "Insurances");

            // Doctors follows the doctor-related tables dropped above, including DoctorShifts,
            // DoctorSettings and DoctorCenterServices. The same rule applies: every table that
            // references Doctors must stay above this call.
            migrationBuilder.DropTable(
                name: "Doctors");

            migrationBuilder.DropTable(
                name: "Organizations");

            migrationBuilder.DropTable(
                name: "Expertise");

            // Users is among the last drops. Tables such as UserRoles, DoneServiceUsers and
            // UserType have already been removed above, so their references to it, if any, no
            // longer block this statement.
            migrationBuilder.DropTable(
                name: "Users");

            // AccountingObjects is the final drop. Once this call succeeds, every table named in
            // Down is gone. Tables not named in this list, including EF Core's migrations history
            // table, are left in place. If any call above had failed, execution would not have
            // reached this point.
            migrationBuilder.DropTable(
                name: "AccountingObjects");
        }
    }
}
