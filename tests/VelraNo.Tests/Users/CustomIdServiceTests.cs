/*
 * Checks the service that hands out per-center running numbers for patients, doctors, assistants,
 * secretaries, receptions, contacts, purchase and sale factors, reasons for reference, rooms and
 * materials. In most cases an Add call for a row id returns that row's number: it assigns the next
 * one on the first call and returns the same number on later calls. The matching Get call with id
 * 0 returns the number the next Add would give. Seeded rows with a preset CustomId set the
 * starting point, so the first new number is one past the preset. Materials are the exception:
 * each Add returns a fresh number.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Contact;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.MaterialBuy;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Infrastructure.Services;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.Users;

[Collection("Users")]
public class CustomIdServiceTests(UsersFixture fixture)
{
    [Fact]
    public async Task A_patient_gets_the_next_number_of_the_center_once_and_keeps_it()
    {
        var first = await fixture.SaveAsync(new Patient { User = new User { FirstName = "first" } });
        var second = await fixture.SaveAsync(new Patient { User = new User { FirstName = "second" } });
        using var scope = fixture.Scope();
        var service = scope.ServiceProvider.GetRequiredService<ICustomIdService>();
        // The center DTO is left empty, so the first test's numbers are not tied to any clinic.
        var center = new BaseCenterDto();

        // The starting value is not asserted, because the shared fixture may already hold numbered
        // patients. The following asserts only check offsets from it.
        var number = await service.AddNewPatientCustomIdAsync(new GetCustomIdObj(first.Id) { CenterInfo = center }, "A-1");

        Assert.Equal(number + 1, await service.AddNewPatientCustomIdAsync(new GetCustomIdObj(second.Id) { CenterInfo = center }, "A-2"));
        Assert.Equal(number, await service.AddNewPatientCustomIdAsync(new GetCustomIdObj(first.Id) { CenterInfo = center }, "A-3"));
        // After two patients were numbered, the next number offered is number + 2.
        Assert.Equal(number + 2, await service.GetNewPatientIdAsync(new GetCustomIdObj(0) { CenterInfo = center }));
        var archiveCode = await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().CustomPatientIds
            .Where(x => x.PatientId == first.Id).Select(x => x.ArchiveCode).SingleAsync();
        Assert.Equal("A-1", archiveCode);
    }

    [Fact]
    public async Task A_numbered_room_is_found_in_its_center_through_its_department_and_keeps_its_number()
    {
        var department = await fixture.SaveAsync(new Department { Title = "rooms" });
        // The room already carries CustomId 7, and AddNewRoomCustomIdAsync returns that 7 instead
        // of assigning a new number.
        var room = await fixture.SaveAsync(new Room { Name = "numbered", DepartmentId = department.Id, CustomId = 7 });
        using var scope = fixture.Scope();

        var number = await scope.ServiceProvider.GetRequiredService<ICustomIdService>()
            .AddNewRoomCustomIdAsync(new GetCustomIdObj(room.Id) { CenterInfo = new BaseCenterDto() });

        Assert.Equal(7, number);
    }

    [Fact]
    public async Task Doctors_assistants_and_secretaries_get_the_running_numbers_of_their_center_once_each()
    {
        var clinic = await fixture.ClinicAsync("custom-staff");
        var center = new BaseCenterDto(clinic.Id, null);
        var doctors = new[] { await fixture.SaveAsync(new Doctor { MedicalSystemCode = "c", User = new User(), Expertise = new Expertise { Title = "e" } }),
            await fixture.SaveAsync(new Doctor { MedicalSystemCode = "d", User = new User(), Expertise = new Expertise { Title = "e" } }) };
        var users = new[] { await fixture.SaveAsync(new User()), await fixture.SaveAsync(new User()) };
        using var scope = fixture.Scope();
        var service = scope.ServiceProvider.GetRequiredService<ICustomIdService>();
        GetCustomIdObj Of(int id) => new(id) { CenterInfo = center };

        // Trace: doctor 0 gets 1, doctor 1 gets 2, doctor 0 again keeps 1, and the next free
        // number is 3.
        Assert.Equal((1, 2, 1, 3), (await service.AddNewDoctorIdAsync(Of(doctors[0].Id)), await service.AddNewDoctorIdAsync(Of(doctors[1].Id)),
            await service.AddNewDoctorIdAsync(Of(doctors[0].Id)), await service.GetNewDoctorIdAsync(Of(0))));
        // Assistants and secretaries reuse the same two users, yet each role starts again at 1.
        // Each role therefore keeps its own sequence per center.
        Assert.Equal((1, 2, 1, 3), (await service.AddNewAssistantCustomIdAsync(Of(users[0].Id)), await service.AddNewAssistantCustomIdAsync(Of(users[1].Id)),
            await service.AddNewAssistantCustomIdAsync(Of(users[0].Id)), await service.GetNewAssistantIdAsync(Of(0))));
        Assert.Equal((1, 2, 1, 3), (await service.AddNewSecretaryCustomIdAsync(Of(users[0].Id)), await service.AddNewSecretaryCustomIdAsync(Of(users[1].Id)),
            await service.AddNewSecretaryCustomIdAsync(Of(users[0].Id)), await service.GetNewSecretaryIdAsync(Of(0))));
    }

    [Fact]
    public async Task Receptions_contacts_factors_and_reasons_take_the_next_number_of_their_center_on_their_own_row_once()
    {
        var clinic = await fixture.ClinicAsync("custom-rows");
        var center = new BaseCenterDto(clinic.Id, null);
        var patient = await fixture.SaveAsync(new Patient { User = new User() });
        // A preset reception with CustomId 4 makes the new reception's number 5.
        await fixture.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, ClinicId = clinic.Id, CustomId = 4 });
        var reception = await fixture.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, ClinicId = clinic.Id });
        var group = await fixture.SaveAsync(new ContactGroup { Title = "g", ClinicId = clinic.Id });
        // The contact gets no ClinicId of its own; it is tied to the clinic through its group.
        await fixture.SaveAsync(new Contact { Name = "c1", GroupId = group.Id, CustomId = 2 });
        var contact = await fixture.SaveAsync(new Contact { Name = "c2", GroupId = group.Id });
        var warehouse = await fixture.SaveAsync(new Warehouse { Title = "w", Department = new Department { Title = "d", ClinicId = clinic.Id } });
        await fixture.SaveAsync(new PurchaseFactor { WareHouseId = warehouse.Id, ClinicId = clinic.Id, CustomId = 7 });
        var purchase = await fixture.SaveAsync(new PurchaseFactor { WareHouseId = warehouse.Id, ClinicId = clinic.Id });
        await fixture.SaveAsync(new SaleFactor { WareHouseId = warehouse.Id, ClinicId = clinic.Id, CustomId = 9 });
        var sale = await fixture.SaveAsync(new SaleFactor { WareHouseId = warehouse.Id, ClinicId = clinic.Id });
        await fixture.SaveAsync(new ReasonForReference { Title = "r1", ClinicId = clinic.Id, CustomId = 2 });
        var reason = await fixture.SaveAsync(new ReasonForReference { Title = "r2", ClinicId = clinic.Id });
        using var scope = fixture.Scope();
        var service = scope.ServiceProvider.GetRequiredService<ICustomIdService>();
        GetCustomIdObj Of(int id) => new(id) { CenterInfo = center };

        // Trace: 4 + 1 = 5, a repeat call on the same reception still returns 5, and the next free
        // number is 6.
        Assert.Equal((5, 5, 6), (await service.AddNewReceptionIdAsync(Of(reception.Id)), await service.AddNewReceptionIdAsync(Of(reception.Id)), await service.GetNewReceptionIdAsync(Of(0))));
        // Contacts: preset 2 gives 3, 3, then 4. Purchase factors: 7 gives 8, 8, 9. Sale factors:
        // 9 gives 10, 10, 11. Reasons: 2 gives 3, 3, 4.
        Assert.Equal((3, 3, 4), (await service.AddNewContactIdAsync(Of(contact.Id)), await service.AddNewContactIdAsync(Of(contact.Id)), await service.GetNewContactIdAsync(Of(0))));
        Assert.Equal((8, 8, 9), (await service.AddNewPurchaseFactorIdAsync(Of(purchase.Id)), await service.AddNewPurchaseFactorIdAsync(Of(purchase.Id)), await service.GetNewPurchaseFactorIdAsync(Of(0))));
        Assert.Equal((10, 10, 11), (await service.AddNewSaleFactorIdAsync(Of(sale.Id)), await service.AddNewSaleFactorIdAsync(Of(sale.Id)), await service.GetNewSaleFactorIdAsync(Of(0))));
        Assert.Equal((3, 3, 4), (await service.AddNewReasonForReferenceCustomIdAsync(Of(reason.Id)), await service.AddNewReasonForReferenceCustomIdAsync(Of(reason.Id)), await service.GetNewReasonForReferenceIdAsync(Of(0))));
        // The assigned 5 is written to the reception row's own CustomId column.
        Assert.Equal(5, (await fixture.Context(scope).Receptions.AsNoTracking().SingleAsync(x => x.Id == reception.Id)).CustomId);
    }

    [Fact]
    public async Task Rooms_count_through_their_department_and_each_material_number_is_a_new_one_of_the_center()
    {
        var clinic = await fixture.ClinicAsync("custom-rooms");
        var center = new BaseCenterDto(clinic.Id, null);
        var department = await fixture.SaveAsync(new Department { Title = "d", ClinicId = clinic.Id });
        await fixture.SaveAsync(new Room { Name = "r", DepartmentId = department.Id, CustomId = 3 });
        var unit = await fixture.SaveAsync(new MaterialUnitType { Title = "box", ClinicId = clinic.Id });
        var material = await fixture.SaveAsync(new Material { Name = "m", MaterialUnitTypeId = unit.Id, ClinicId = clinic.Id });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<ICustomIdService>();

        // The room's preset number 3 is found through its department's clinic, so the next room
        // number is 4.
        Assert.Equal(4, await service.GetNewRoomIdAsync(new GetCustomIdObj(0) { CenterInfo = center }));
        // No CenterInfo is set for materials, and the same material gets 1, then 2. Here every
        // call assigns a new number.
        Assert.Equal(1, await service.AddMaterialCustomIdAsync(new GetCustomIdObj(material.Id)));
        Assert.Equal(2, await service.AddMaterialCustomIdAsync(new GetCustomIdObj(material.Id)));
        // GetNewMaterialIdAsync is reached through the concrete CustomIdService type. After two
        // numbers were assigned, it returns 3.
        Assert.Equal(3, await ((CustomIdService)service).GetNewMaterialIdAsync(new GetCustomIdObj(0)));
    }
}
