/*
 * Starts the web application through WebApplicationFactory and checks that each named class in the
 * infrastructure services namespace resolves from a DI scope through every interface it
 * implements. The three lifetime marker interfaces are skipped. Failures are gathered into one
 * list, so a single run reports every contract that does not resolve, each with its innermost
 * exception message.
 */
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services.Common;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// IClassFixture has xUnit create one factory for this class and hand it to the test through the
/// constructor.
/// </summary>
public class ResolveTests(WebApplicationFactory<Program> factory) : IClassFixture<WebApplicationFactory<Program>>
{
    // The clinic, service and insurance services in the build, by class name.
    private static readonly string[] Services =
    [
        "AllergiesService", "AppSettingJsonService", "AppSettingService", "AutomationService",
        "AwarenessMethodService", "BankService", "BodyOrganService", "BookletService", "CacheKeyService",
        "CacheService", "CenterServiceDetailService", "CenterTariffService", "CenterParaClinicReportSettingService", "CityService",
        "CustomLabWorkListService", "DentalService", "DentalStatusService", "DepartmentService",
        "DepartmentServiceDetailGroupService", "DiseaseService", "DrugInterferenceService", "DrugsService",
        "EducationService", "ExpertiseCustomCodeService", "FavoriteDrugService", "FavoritePraClinicService",
        "GeneralHealthInfoAttributeService", "GeneralHealthInfoCategoryService",
        "GeneralHealthInfoGroupService", "GeneralHealthInfoService", "InsuranceFundsService",
        "InsuranceFundsSubsidyService", "InsuranceService", "InterestsService", "IranCities", "LabNormValueService", "LaboratoryService",
        "LaboratoryNormLabelService", "MaritalStatusService", "MedicalCertificateService",
        "MedicalConsentTemplateService", "MedicalConsentsService", "MedicalRecordService", "MedicalTestService",
        "OrganizationService", "ParaClinicReportService", "ParaClinicReportTemplateService",
        "ParaClinicReportTypeService", "ParaClinicsService", "PrescribeGroupDrugService", "PrescribeGroupParaClinicService",
        "PrescribeLaboratoryService", "RelatedImageGroupService", "RelatedImageService",
        "ServiceDetailCustomCodeService", "ServiceDetailFormulaService", "ServiceDetailGroupService", "ServiceDetailLabelService",
        "ServiceDetailService", "ServiceDetailSettingService", "ServiceDetailStepService", "ServiceDetailUnitService",
        "ServiceResultService", "SharedArchiveService", "SharedFolderService",
        "StateService", "StaticDataService", "SupplementInsuranceContractService", "SupplementaryInsuranceService", "TextLaboratoryService",
        "UiSettingService", "VisitImageTemplateService", "VisitNoteService", "VitalSignService", "WiseTextService",
        "InsuranceContractService", "CenterSettingService", "ClinicService", "ContactService", "GalleryService", "OfficeService",
        "ReasonForReferenceService", "PrescribeDrugService", "PrescribeGroupService", "LaboratoryReportService", "DoneServiceService", "OnlineConsultantService", "SharedFolderServiceService"
    ];

    [Fact]
    public void Every_listed_service_resolves_from_the_start_through_its_contract()
    {
        // Types are looked up in Program's assembly by the services namespace and by exact class
        // name from the list.
        var types = typeof(Program).Assembly.GetTypes()
            .Where(t => t.Namespace == "VelraNo.Infrastructure.Services" && Services.Contains(t.Name)).ToList();
        // Equal counts mean the listed names found as many types. A listed class that is missing
        // or renamed makes the count fall short before any resolving starts.
        Assert.Equal(Services.Length, types.Count);

        // The services are resolved from a created scope, so scoped registrations get a scope to
        // live in.
        using var scope = factory.Services.CreateScope();
        var failed = new List<string>();
        // Every interface of a type other than the three markers counts as a contract that must
        // resolve to that type.
        foreach (var type in types)
        foreach (var contract in type.GetInterfaces().Where(i => i != typeof(IScopedDependency) && i != typeof(ISingletonDependency) && i != typeof(ITransientDependency)))
        {
            // IsType demands exactly this class, so a contract registered to a different
            // implementation is recorded as a failure too.
            try { Assert.IsType(type, scope.ServiceProvider.GetRequiredService(contract)); }
            catch (Exception e) { failed.Add($"{contract.Name}: {e.GetBaseException().Message}"); }
        }

        // An empty list means every contract of every listed class resolved to its own class.
        Assert.Empty(failed);
    }
}
