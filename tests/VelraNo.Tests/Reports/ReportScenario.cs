/*
 * Builds and saves, in one fixture call, a full reception graph for the report tests and returns
 * its entities so assertions can compare ids and names. The name given to SaveAsync is woven into
 * the titles and codes, so each test's records can be told apart in the shared database. Small
 * helpers make users with random codes, resolve IReportService from a scope, and read back the
 * cell texts of an Excel export.
 */
using Microsoft.Extensions.DependencyInjection;
using OfficeOpenXml;
using VelraNo.Application.Contracts.Services;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.SupplementaryInsurances;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Reports;

/// <summary>
/// One clinic's reception of today, saved for the report tests: a doctor, an insured patient, a
/// paid bank payment, one done service of 2 x 5000 with the doctor's share and one used material.
/// </summary>
public sealed class ReportScenario
{
    /// <summary>
    /// Set only by SaveAsync through object initializers, so every property refers to an entity of
    /// the saved graph, with ids filled in after the save.
    /// </summary>
    public Clinic Clinic { get; private init; }
    public Reception Reception { get; private init; }
    public Doctor Doctor { get; private init; }
    public User Creator { get; private init; }
    public Insurance Insurance { get; private init; }
    public SupplementaryInsurance Supplement { get; private init; }
    public Bank Bank { get; private init; }
    public Department Department { get; private init; }
    public CenterServiceDetail Service { get; private init; }

    /// <summary>
    /// The optional change runs on the unsaved graph just before the single save, so a test can
    /// alter any part of it, such as the doctor's national code or extra done services, and have it
    /// stored with the rest.
    /// </summary>
    public static async Task<ReportScenario> SaveAsync(ReportsFixture fx, string name, Action<Reception> change = null)
    {
        var clinic = ReportsFixture.NewClinic(name);
        var creator = NewUser("Sara", "Karimi");
        var doctor = new Doctor { User = NewUser("Dr", "Amini"), MedicalSystemCode = "123", Expertise = new Expertise { Title = "General" } };
        var insurance = new Insurance { Name = name + " Insurance", CenterCode = "I-" + name };
        var supplement = new SupplementaryInsurance { Title = name + " Supplement" };
        var bank = new Bank { Name = name + " Bank" };
        var department = new Department { Title = name + " Ward" };
        // The national code depends on the name's length; for example, "DoctorSale" has 10
        // characters and gives "9710".
        var service = new CenterServiceDetail { Clinic = clinic, ServiceDetail = new ServiceDetail { Title = name + " Visit", NationalCode = "97" + name.Length, ServiceDetailGroup = new ServiceDetailGroup { Name = name + " Group" } } };
        var material = new MaterialInsuranceAmount { Insurance = insurance, Material = new Material { Name = name + " Gauze", MaterialUnitType = new MaterialUnitType { Title = "Box" } } };
        var reception = new Reception
        {
            Clinic = clinic, Creator = creator, Doctor = doctor, Insurance = insurance, SupplementaryInsurance = supplement, Department = department,
            Patient = new Patient { User = NewUser("Reza", "Nazari"), PatientType = "بیمه X" },
            ServicesCost = 10000, InsuranceShare = 7000, PatientShare = 3000, SupplemetInuranceShareAmount = 500, UsedMaterialCost = 200,
            PayAble = 3000, Paid = 1000, CenterDiscount = 100, DoctorDiscount = 50,
            ExternalDoctor = new ExternalDoctor { Clinic = clinic, FirstName = "Ali", LastName = "Referrer", Expertise = doctor.Expertise, Address = new ExternalDoctorAddress() },
            ReceptionPayments = [new ReceptionPayment { Bank = bank, Amount = 1000, Creator = creator }],
            DoneServices =
            [
                new DoneService
                {
                    // Two units at a total cost of 10000 make the 5000 unit price the sale report
                    // shows; the doctor's 4000 and the center's 6000 shares add up to that 10000.
                    CenterServiceDetail = service, Count = 2, ServiceCost = 10000, PatientShare = 3000, InsuranceShareAmount = 7000, CenterDiscount = 100,
                    DoneServiceUsers = [new DoneServiceUsers { Doctor = doctor, UserShareAmount = 4000, CenterShareAmount = 6000 }]
                }
            ],
            UsedMaterials = [new UsedMaterial { MaterialInsuranceAmount = material, Count = 1, MaterialCost = 200, InsuranceShareAmount = 150, PatientShareAmount = 50 }]
        };
        // The null-conditional call means SaveAsync also works with no change at all.
        change?.Invoke(reception);
        await fx.SaveAsync(reception);
        return new ReportScenario
        {
            Clinic = clinic, Reception = reception, Doctor = doctor, Creator = creator, Insurance = insurance, Supplement = supplement, Bank = bank,
            Department = department, Service = service
        };
    }

    /// <summary>
    /// The user name gets a 6-character suffix and the national code is 10 hex characters, both cut
    /// from new Guids, so users built by repeated calls differ in these fields.
    /// </summary>
    public static User NewUser(string first, string last) =>
        new() { FirstName = first, LastName = last, UserName = first + Guid.NewGuid().ToString("N")[..6], NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() };

    public static IReportService Reports(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<IReportService>();

    /// <summary>
    /// The texts of the first sheet's cells of an Excel export.
    /// </summary>
    public static List<string> Cells(MemoryStream stream)
    {
        // ToArray copies all the bytes whatever the source stream's position, so an export stream
        // left at its end can still be read.
        using var package = new ExcelPackage(new MemoryStream(stream.ToArray()));
        var sheet = package.Workbook.Worksheets.First();
        // Empty cells are dropped, so the list holds only cells with text, in the order the
        // sheet's Cells range enumerates them.
        return sheet.Cells.Select(c => c.Text).Where(t => !string.IsNullOrEmpty(t)).ToList();
    }
}
