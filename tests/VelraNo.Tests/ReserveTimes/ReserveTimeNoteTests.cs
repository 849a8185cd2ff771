/*
 * Exercises the reserve-time note service through a scope bound to an office and, where given, a
 * user. Notes and their slots are saved straight through the fixture. The service is then resolved
 * from the scope and checked three ways. Delete, create and update act only on notes whose slot
 * belongs to the scope's office. An edit by a second user leaves the note's creator as it was, and
 * the note is listed under its slot.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.ReserveTimeNote;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Tests.ReserveTimes;

[Collection("ReserveTimes")]
public class ReserveTimeNoteTests(ReserveTimesFixture fx)
{
    /// <summary>
    /// Saves an office together with the city, state and organization it hangs under, so each call
    /// yields a new office id of its own.
    /// </summary>
    private async Task<Office> SavedOfficeAsync(string title) =>
        await fx.SaveAsync(new Office { Title = title, City = new City { Name = "Kerman", State = new State { Name = "Kerman", Organization = new Organization { Name = "Health" } } } });

    /// <summary>
    /// Saves a note on a new slot of the given office, written by a fresh user. The national code
    /// is the first ten hex characters of a new Guid and the unique id is a new Guid, so repeated
    /// calls get distinct values.
    /// </summary>
    private async Task<ReserveTimeNote> SavedNoteAsync(Office office) =>
        await fx.SaveAsync(new ReserveTimeNote
        {
            Text = "call before",
            Creator = new User { FirstName = "Nasrin", LastName = "Test", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() },
            ReserveTime = new DoctorReserveTime { OfficeId = office.Id, Date = new DateTime(2031, 6, 1), Time = new TimeSpan(9, 0, 0) }
        });

    [Fact]
    public async Task DeleteAsync_removes_a_note_of_the_current_center_only()
    {
        var (own, other) = (await SavedOfficeAsync("own"), await SavedOfficeAsync("other"));
        var (note, foreign) = (await SavedNoteAsync(own), await SavedNoteAsync(other));

        // The scope is bound to the own office only. The own note must be removed, while the note
        // on the other office's slot must be refused.
        using var scope = fx.Scope(officeId: own.Id);
        var notes = scope.ServiceProvider.GetRequiredService<IReserveTimeNoteService>();
        await notes.DeleteAsync(note.Id);
        await Assert.ThrowsAsync<BadRequestException>(() => notes.DeleteAsync(foreign.Id));

        // Both checks read the store through the scope's context: the own note is gone, and the
        // refused delete left the foreign note in place.
        Assert.False(await fx.Context(scope).ReserveTimeNotes.AnyAsync(x => x.Id == note.Id));
        Assert.True(await fx.Context(scope).ReserveTimeNotes.AnyAsync(x => x.Id == foreign.Id));
    }

    [Fact]
    public async Task A_note_is_refused_on_a_slot_of_another_center()
    {
        var (own, other) = (await SavedOfficeAsync("own"), await SavedOfficeAsync("other"));
        var foreign = await SavedNoteAsync(other);

        using var scope = fx.Scope(officeId: own.Id);
        var notes = scope.ServiceProvider.GetRequiredService<IReserveTimeNoteService>();
        // Create and update both name the foreign slot, and each must throw a bad request.
        await Assert.ThrowsAsync<BadRequestException>(() => notes.CreateAsync(new CreateReserveTimeNoteDto { ReserveTimeId = foreign.ReserveTimeId, Text = "x" }));
        await Assert.ThrowsAsync<BadRequestException>(() => notes.UpdateAsync(new UpdateReserveTimeNoteDto { Id = foreign.Id, ReserveTimeId = foreign.ReserveTimeId, Text = "x" }));
    }

    [Fact]
    public async Task A_note_is_written_by_the_current_user_kept_under_its_writer_when_edited_and_listed_with_its_slot()
    {
        var office = await SavedOfficeAsync("own");
        var slot = (await SavedNoteAsync(office)).ReserveTimeId;
        var (writer, editor) = (await fx.SaveAsync(new User { FirstName = "Arash", LastName = "Writer", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() }),
            await fx.SaveAsync(new User { FirstName = "Babak", LastName = "Editor", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() }));

        // Declared outside the first scope so the new note's id is still available in the editor's
        // scope.
        int id;
        using (var scope = fx.Scope(writer.Id, office.Id))
            id = (await scope.ServiceProvider.GetRequiredService<IReserveTimeNoteService>().CreateAsync(new CreateReserveTimeNoteDto { ReserveTimeId = slot, Text = "bring the scan" }))!.Id;
        using (var scope = fx.Scope(editor.Id, office.Id))
        {
            var notes = scope.ServiceProvider.GetRequiredService<IReserveTimeNoteService>();
            // The editor rewrites the text, yet the listed note must still carry the writer's id
            // and full name, which is first and last name joined by a space.
            await notes.UpdateAsync(new UpdateReserveTimeNoteDto { Id = id, ReserveTimeId = slot, Text = "bring both scans" });
            var listed = (await notes.GetAsync(slot)).Single(x => x.Id == id);
            Assert.Equal(("bring both scans", writer.Id, "Arash Writer"), (listed.Text, listed.CreatorId, listed.CreatorFullName));
            // The slot holds two notes: the one saved with the slot at the start and the one the
            // writer created.
            Assert.Equal(2, (await notes.GetAsync(slot)).Count());
        }
    }
}
