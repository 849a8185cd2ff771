/*
 * Exercises IDoctorService against the shared Users fixture: creating doctors with and without a
 * department, and reading them by id, national code, user, custom id and technical-assistant role.
 * It also covers auto-assigning the visit service and refusals that must leave the database
 * unchanged. Each test seeds its rows through fixture.SaveAsync and then resolves the service from
 * a scope that carries the acting user and clinic where the call needs them. Results are checked
 * either through the service or directly through the scope's data context without tracking.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using OfficeOpenXml;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Application.DTOs.Requests.Doctor;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Application.DTOs.Requests.DoctorCenterService;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Users;

[Collection("Users")]
public class DoctorServiceTests(UsersFixture fixture)
{
    [Fact]
    public async Task A_new_doctor_joins_the_centers_department_with_its_center_info_and_is_listed_and_read_back()
    {
        var clinic = await fixture.ClinicAsync("doctors");
        var department = await fixture.SaveAsync(new Department { Title = "d", ClinicId = clinic.Id });
        var expertise = await fixture.SaveAsync(new Expertise { Title = "heart" });
        var admin = await fixture.SaveAsync(new User { UserName = "dradmin" });
        using var scope = fixture.Scope(admin.Id, clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IDoctorService>();
        // Builds the same create request around a chosen expertise id, so the failing add and the
        // succeeding add differ only in that id.
        CreateDoctorDto Request(int expertiseId) => new()
        {
            DepartmentId = department.Id,
            User = new UserForCreateDto { UserName = "drnew", NationalCode = "8880001111", FirstName = "Ali", Mobile = "0912", Password = "p" },
            Doctor = new DoctorForCreateDto { ExpertiseId = expertiseId, MedicalSystemCode = "m-1", PersonnelNumber = "P7", DoctorColor = "#f00", Bio = "b", PageantTitle = "Dr", ProfessionalTitle = "MD", OverFifteenYearsExperience = true }
        };

        // No expertise has id int.MaxValue, so the first add is refused, and the single listed
        // doctor below shows that it left no doctor behind.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddAsync(Request(int.MaxValue), useTransaction: false));
        var doctor = await service.AddAsync(Request(expertise.Id), useTransaction: false);

        var listed = Assert.Single(await service.GetDoctorsAsync(new GetDoctorsDto()));
        Assert.Equal((doctor.Id, false), (listed.Id, listed.IsDelete));
        var read = await service.GetDoctorAsync(doctor.Id);
        Assert.Equal(("m-1", "P7", "#f00", "b", "Dr", "MD", true), (read.MedicalSystemCode, read.PersonnelNumber, read.DoctorColor, read.Bio, read.PageantTitle, read.ProfessionalTitle, read.OverFifteenYearsExperience));
        // The national code given in the request finds the same doctor, while an unknown id on the
        // next line is refused rather than returning null.
        Assert.Equal(doctor.Id, (await service.GetDoctorByNationalCodeAsync("8880001111")).Id);
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetDoctorAsync(int.MaxValue));
    }

    [Fact]
    public async Task A_doctor_is_read_by_user_and_by_the_centers_custom_id_and_the_centers_technical_assistant_is_found()
    {
        var clinic = await fixture.ClinicAsync("doctor-reads");
        var department = await fixture.SaveAsync(new Department { Title = "d", ClinicId = clinic.Id });
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "tech-1", User = new User { FirstName = "Tech" }, Expertise = new Expertise { Title = "e" } });
        await fixture.SaveAsync(new CustomDoctorId { DoctorId = doctor.Id, CustomId = 41, ClinicId = clinic.Id });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IDoctorService>();

        Assert.Equal(("tech-1", "Tech"), ((await service.GetDoctorByUserIdAsync(doctor.UserId)).MedicalSystemCode, (await service.GetDoctorByUserIdAsync(doctor.UserId)).UserFirstName));
        Assert.Equal(doctor.Id, (await service.GetDoctorByCustomIdAsync(new GetByCustomIdParams { CustomId = 41, ClinicId = clinic.Id })).Id);
        // Custom id 41 is stored only under ClinicId, so looking up the same number under OfficeId
        // is expected to be refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetDoctorByCustomIdAsync(new GetByCustomIdParams { CustomId = 41, OfficeId = clinic.Id }));
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetDoctorByUserIdAsync(int.MaxValue));
        // Until a department link with TechnicalAssistant set exists, the lookup for the scope's
        // clinic throws; once that link is saved, the same call finds the doctor.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetTechnicalAssistantAsync());
        await fixture.SaveAsync(new DoctorDepartment { DoctorId = doctor.Id, DepartmentId = department.Id, TechnicalAssistant = true });
        Assert.Equal(doctor.Id, (await service.GetTechnicalAssistantAsync()).Id);
        // The municipality group list is checked for the dentist entry by its enum value and its
        // expected Persian title.
        Assert.Contains(service.GetMunicipalityDoctorGroupTypes(), x => x.Id == (int)MunicipalityDoctorGroup.Dentist && x.Title == "دندانپزشک");
    }

    [Fact]
    public async Task A_doctor_gets_the_centers_visit_service_once_automatically()
    {
        var clinic = await fixture.ClinicAsync("doctor-auto-service");
        // The visit group row has a fixed id and the Users collection shares one database, so the
        // row is inserted only if no earlier test has added it; a second insert with the same key
        // would conflict.
        using (var read = fixture.Scope())
            if (await fixture.Context(read).ServiceDetailGroups.FindAsync((int)ServiceDetailType.Visit) is null)
                await fixture.SaveAsync(new ServiceDetailGroup { Id = (int)ServiceDetailType.Visit, Name = "Visit" });
        var detail = await fixture.SaveAsync(new CenterServiceDetail { ClinicId = clinic.Id, ServiceCost = 100, ServiceDetail = new ServiceDetail { Title = "visit", ClinicId = clinic.Id, GroupId = (int)ServiceDetailType.Visit } });
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "auto", User = new User(), Expertise = new Expertise { Title = "e" } });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IDoctorService>();
        var request = new AddAutoDoctorCenterServiceDto { DoctorId = doctor.Id, Type = ServiceDetailType.Visit, ClinicId = clinic.Id };

        // The first call links the doctor to the clinic's visit service and returns that center
        // service detail. The repeated call must add nothing, which SingleAsync below proves by
        // failing if a second row exists.
        Assert.Equal(detail.Id, (await service.AddAutoDoctorCenterServiceAsync(request)).Id);
        await service.AddAutoDoctorCenterServiceAsync(request);

        var added = await fixture.Context(scope).DoctorCenterServices.AsNoTracking().SingleAsync(x => x.DoctorId == doctor.Id);
        // The automatically added row takes a 100 percent doctor share.
        Assert.Equal((detail.ServiceDetailId, 100m), (added.ServiceDetailId, added.DoctorFinancialPercent));
    }

    [Fact]
    public async Task Without_a_licence_a_center_can_neither_toggle_a_doctor_nor_import_doctors_and_nothing_changes()
    {
        var clinic = await fixture.ClinicAsync("doctor-licence");
        var department = await fixture.SaveAsync(new Department { Title = "d", ClinicId = clinic.Id });
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "toggle", User = new User(), Expertise = new Expertise { Title = "e" } });
        var link = await fixture.SaveAsync(new DoctorDepartment { DoctorId = doctor.Id, DepartmentId = department.Id });
        var admin = await fixture.SaveAsync(new User { UserName = "licenceadmin" });
        // Builds an in-memory workbook with one data row in row 2 and leaves row 1 empty; the
        // sixth column holds the national code that the final check looks for.
        using var sheet = new ExcelPackage();
        var cells = sheet.Workbook.Worksheets.Add("d").Cells;
        string[] row = ["Nima", "Rad", "مرد", "e", "m-9", "5551110001", "0912"];
        for (var c = 0; c < row.Length; c++)
            cells[2, c + 1].Value = row[c];
        // The stream wraps the whole workbook, and FormFile below exposes it from offset 0 to its
        // full length under the name doctors.xlsx.
        var file = new MemoryStream(sheet.GetAsByteArray());
        // Each refused call gets its own scope, so the import resolves its service from a new
        // scope rather than from the one whose call just threw.
        using (var scope = fixture.Scope(admin.Id, clinic.Id))
        {
            var service = scope.ServiceProvider.GetRequiredService<IDoctorService>();
            await Assert.ThrowsAsync<BadRequestException>(() => service.ToggleDoctorStateAsync(doctor.Id));
        }
        using (var scope = fixture.Scope(admin.Id, clinic.Id))
            await Assert.ThrowsAsync<BadRequestException>(() => scope.ServiceProvider.GetRequiredService<IDoctorService>()
                .ImportDoctorFromExcelAsync(new FormFile(file, 0, file.Length, "file", "doctors.xlsx"), department.Id));

        // A separate scope reads the rows back: the doctor's department link must still be
        // undeleted, and no doctor may exist with the imported national code.
        using var check = fixture.Scope();
        Assert.False((await fixture.Context(check).DoctorDepartments.AsNoTracking().SingleAsync(x => x.Id == link.Id)).IsDelete);
        Assert.False(await fixture.Context(check).Doctors.AnyAsync(x => x.User.NationalCode == "5551110001"));
    }

    [Fact]
    public async Task A_doctor_is_registered_with_salamat_only_under_the_login_it_was_checked_with()
    {
        var department = await fixture.SaveAsync(new Department { Title = "d" });
        var expertise = await fixture.SaveAsync(new Expertise { Title = "salamat" });
        // The stored login has the password s-pass, while the request sends a different one, so
        // the registration must be refused.
        await fixture.SaveAsync(new DoctorSalamatInfoTemp { SalamatUsername = "s-user", SalamatPassword = "s-pass" });
        using var scope = fixture.Scope();
        var request = new AddDoctorWithSalamatInfoDto
        {
            DoctorInfo = new CreateDoctorDto
            {
                DepartmentId = department.Id,
                User = new UserForCreateDto { UserName = "drsalamat", NationalCode = "3331110001", FirstName = "Sam", Password = "p" },
                Doctor = new DoctorForCreateDto { ExpertiseId = expertise.Id, MedicalSystemCode = "s-1", SalamatUsername = "s-user", SalamatPassword = "wrong" }
            }
        };

        await Assert.ThrowsAsync<BadRequestException>(() => scope.ServiceProvider.GetRequiredService<IDoctorService>().AddDoctorWithSalamatInfoAsync(request));
        // No user with the requested national code may remain, so a refused registration creates
        // nothing.
        Assert.False(await fixture.Context(scope).Users.AnyAsync(x => x.NationalCode == "3331110001"));
    }

    [Fact]
    public async Task A_doctor_is_added_without_a_department_as_the_salamat_registration_does()
    {
        var clinic = await fixture.ClinicAsync("doctor-no-department");
        var expertise = await fixture.SaveAsync(new Expertise { Title = "lungs" });
        var admin = await fixture.SaveAsync(new User { UserName = "nodeptadmin" });
        using var scope = fixture.Scope(admin.Id, clinic.Id);

        // The request has no DepartmentId, yet the add must still save the doctor and create no
        // department link.
        var doctor = await scope.ServiceProvider.GetRequiredService<IDoctorService>().AddAsync(new CreateDoctorDto
        {
            User = new UserForCreateDto { UserName = "drnodept", NationalCode = "8880002222", FirstName = "Omid", Mobile = "0912", Password = "p" },
            Doctor = new DoctorForCreateDto { ExpertiseId = expertise.Id, MedicalSystemCode = "m-2" }
        }, useTransaction: false);

        Assert.Equal("m-2", (await fixture.Context(scope).Doctors.AsNoTracking().SingleAsync(x => x.Id == doctor.Id)).MedicalSystemCode);
        Assert.False(await fixture.Context(scope).DoctorDepartments.AnyAsync(x => x.DoctorId == doctor.Id));
    }
}
