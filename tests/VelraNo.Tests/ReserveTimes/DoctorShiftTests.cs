/*
 * Checks that updating a doctor shift replaces each range's gap between appointments, including a
 * range that had no gap before. A shift with two one-hour morning ranges is added for a saved
 * doctor in a clinic-bound scope. It is then updated with new gaps and read back by department and
 * date.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterDoctorShift;
using VelraNo.Application.DTOs.Responses.CenterAssistantShift;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Shared.AppEnums;
using VelraNo.Tests.Users;

namespace VelraNo.Tests.ReserveTimes;

[Collection("ClinicStaff")]
public class DoctorShiftTests(ClinicStaffFixture fixture)
{
    [Fact]
    public async Task An_updated_doctor_shift_keeps_each_ranges_new_visit_length_and_reads_it_back()
    {
        var clinic = await fixture.ClinicAsync("doctor shifts");
        var department = await fixture.SaveAsync(new Department { Title = "general", ClinicId = clinic.Id });
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "s2-2", User = new User { FirstName = "Dr", LastName = "Amini" }, Expertise = new Expertise { Title = "e" } });
        var day = new DateTime(2033, 4, 2);
        // Builds a one-hour range starting at the given hour with the doctor as its only person;
        // null minutes leave the gap unset.
        CenterDoctorShiftRangeDto Range(int from, int? minutes) => new()
        {
            Date = day, StartTime = TimeSpan.FromHours(from), EndTime = TimeSpan.FromHours(from + 1), ShiftType = ShiftType.Morning,
            TimeBetweenTwoAppointments = minutes is null ? null : TimeSpan.FromMinutes(minutes.Value), Persons = [new CenterDoctorShiftRangePeronDto { DoctorId = doctor.Id }]
        };
        using var scope = fixture.ClinicScope(clinic.Id);
        var shifts = scope.ServiceProvider.GetRequiredService<ICenterDoctorShiftService>();
        // Before the update the 08:00 range has a 30-minute gap and the 10:00 range has none.
        var shift = await shifts.AddAsync(new AddCenterDoctorShiftDto { DepartmentId = department.Id, StartDate = day, EndDate = day, Ranges = [Range(8, 30), Range(10, null)] });

        await shifts.UpdateAsync(new UpdateCenterDoctorShiftDto { Id = shift.Id, Ranges = [Range(8, 20), Range(10, 15)] });

        // Single asserts that the department has exactly this one shift on the day.
        var listed = (await shifts.GetAsync(new GetCenterAssistantShiftParams { DepartmentId = department.Id, StartDate = day, EndDate = day })).Single();
        // The expected result is 08:00 with 20 minutes and 10:00 with 15 minutes, compared in
        // order of start hour.
        Assert.Equal([(8, (TimeSpan?)TimeSpan.FromMinutes(20)), (10, TimeSpan.FromMinutes(15))], listed.Ranges.OrderBy(x => x.StartTime).Select(x => (x.StartTime.Hours, x.TimeBetweenTwoAppointments)));
    }
}
