/*
 * Saves a user and an attendance through the persistence fixture, then reads them back with
 * IAttendanceRepository from a separate scope. An id 1000 above the saved one is expected to give
 * null.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Persistence;

[Collection("Persistence")]
public class AttendanceRepositoryTests(PersistenceFixture fx)
{
    [Fact]
    public async Task GetById_reads_a_saved_attendance_and_gives_null_for_an_unknown_id()
    {
        // NextInt64 excludes its upper bound, so the national code always has ten digits, and a
        // fresh one is drawn on each run.
        var user = await fx.SaveAsync(new User { FirstName = "Nima", LastName = "Kia", NationalCode = Random.Shared.NextInt64(1_000_000_000, 9_999_999_999).ToString(), UniqueId = Guid.NewGuid() });
        var start = new DateTime(2026, 3, 1, 8, 0, 0, DateTimeKind.Utc);
        var saved = await fx.SaveAsync(new Attendance { UserId = user.Id, UserType = AppUserType.Secretary, StartDateTime = start, DoctorIds = [], AssistantIds = [] });
        using var scope = fx.Scope();
        var repository = scope.ServiceProvider.GetRequiredService<IAttendanceRepository>();

        var read = await repository.GetByIdAsync(saved.Id);

        Assert.Equal((user.Id, start), (read.UserId, read.StartDateTime));
        Assert.Null(await repository.GetByIdAsync(saved.Id + 1000));
    }
}
