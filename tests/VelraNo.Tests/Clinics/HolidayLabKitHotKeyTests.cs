/*
 * Tests four office-level settings services: holidays, lab kits, hot keys and the municipality
 * report setting. Each test seeds offices or users through the shared Clinics fixture. It then
 * opens a request scope with fx.Request, passing an office id or null, and resolves services with
 * scope.Get. Results are checked through the services' own reads. Where a stored form or a row
 * count matters, the checks go straight to the database through fx.Context(scope).
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Holiday;
using VelraNo.Application.DTOs.Requests.HotKey;
using VelraNo.Application.DTOs.Requests.LabKit;
using VelraNo.Application.DTOs.Requests.MunicipalityReportSetting;
using VelraNo.Application.Exceptions;
using VelraNo.Services.Dto.Requests;
using static VelraNo.Shared.AppEnums.KeyBoardKeys;

namespace VelraNo.Tests.Clinics;

[Collection("Clinics")]
public class HolidayLabKitHotKeyTests(ClinicsFixture fx)
{
    [Fact]
    public async Task A_centers_holidays_are_added_listed_by_date_edited_and_deleted()
    {
        // A second office receives a holiday too, so the listing must filter by office.
        var (office, other) = (await fx.Office(), await fx.Office());
        using var scope = fx.Request(office.Id);
        var holidays = scope.Get<IHolidayService>();
        // This center key is reused for both listings of the office's holidays.
        var center = new BaseCenterDto(null, office.Id);

        // The holidays are added later-date first, so the expected order can only come from
        // sorting by date, not from insertion.
        await holidays.AddAsync(new AddHolidayDto { OfficeId = office.Id, Title = "Nowruz", Date = new DateTime(2031, 3, 21) });
        await holidays.AddAsync(new AddHolidayDto { OfficeId = office.Id, Title = "Yalda", Date = new DateTime(2030, 12, 21) });
        await holidays.AddAsync(new AddHolidayDto { OfficeId = other.Id, Title = "Other", Date = new DateTime(2031, 1, 1) });
        var listed = (await holidays.GetAsync(center)).ToList();
        Assert.Equal([("Yalda", new DateTime(2030, 12, 21)), ("Nowruz", new DateTime(2031, 3, 21))], listed.Select(x => (x.Title, x.Date)));

        // listed[0] is the earlier-dated holiday; it is edited, and the later one is deleted.
        await holidays.UpdateAsync(new UpdateHolidayDto { Id = listed[0].Id, Title = "Shab-e Yalda", Date = new DateTime(2030, 12, 22) });
        await holidays.DeleteAsync(listed[1].Id);
        // The same Id survives with its new title and date, and nothing else remains for the
        // office.
        Assert.Equal([(listed[0].Id, "Shab-e Yalda", new DateTime(2030, 12, 22))], (await holidays.GetAsync(center)).Select(x => (x.Id, x.Title, x.Date)));
    }

    [Fact]
    public async Task Lab_kits_are_created_edited_paged_toggled_out_of_the_select_list_and_deleted_within_their_center()
    {
        var office = await fx.Office();
        using var scope = fx.Request(office.Id);
        var kits = scope.Get<ILabKitService>();

        // No office is passed in the requests; the kit's center comes from the scope, as the
        // other-office read below shows.
        var first = await kits.CreateAsync(new CreateLabKitRequest { Name = "Pars Azmoon" });
        var second = await kits.CreateAsync(new CreateLabKitRequest { Name = "Delta" });
        await kits.UpdateAsync(new UpdateLabKitRequest { Id = second.Id, Name = "Delta Darman" });
        Assert.Equal("Delta Darman", (await kits.GetByIdAsync(second.Id)).Name);

        // The office is new and holds only these two kits. TotalCount is therefore 2, and a page
        // size of 1 on page 2 yields the second-created kit.
        var page = await kits.GetAsync(new GetLabKitRequest { PageNumber = 2, PageSize = 1 });
        Assert.Equal((2, "Delta Darman"), (page.Pagination.TotalCount, page.List.Single().Name));

        // Toggling marks the kit IsDelete and drops it from the select list, yet GetByIdAsync
        // still returns it.
        await kits.ToggleAsync(first.Id);
        Assert.Equal(["Delta Darman"], (await kits.GetSelectListAsync()).Select(x => x.Name));
        Assert.True((await kits.GetByIdAsync(first.Id)).IsDelete);

        await kits.DeleteAsync(first.Id);
        Assert.Equal([second.Id], (await kits.GetAsync(new GetLabKitRequest())).List.Select(x => x.Id));

        using var otherScope = fx.Request((await fx.Office()).Id);
        // A scope for another office cannot read this office's kit; the service answers with
        // BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => otherScope.Get<ILabKitService>().GetByIdAsync(second.Id));
    }

    /// <summary>
    /// Nine actions share one key pair, and Select is fixed to Enter with no second key. Reading
    /// Report and Select is therefore enough to tell which save is in effect.
    /// </summary>
    private static HotKeyDto HotKeys(Keys key1, Keys? key2)
    {
        var value = new HotKeyValue { Key1 = key1, Key2 = key2 };
        return new HotKeyDto { Save = value, MoveUp = value, MoveDown = value, Edit = value, Delete = value, Search = value, Refresh = value, Create = value, Report = value, Select = new HotKeyValue { Key1 = Keys.Enter } };
    }

    [Fact]
    public async Task The_default_hot_keys_and_a_users_own_are_saved_and_read_back_and_a_user_without_own_keys_gets_the_defaults()
    {
        var (user, other) = (await fx.User(), await fx.User());
        // No office is set, because hot keys are stored per user or as defaults.
        using var scope = fx.Request(null);
        var hotKeys = scope.Get<IHotKeyService>();

        await hotKeys.UpdateDefaultAsync(HotKeys(Keys.F2, null));
        // The same user is saved twice; the second save must replace the first.
        await hotKeys.UpdateAsync(user.Id, HotKeys(Keys.Ctrl, Keys.S));
        await hotKeys.UpdateAsync(user.Id, HotKeys(Keys.Alt, Keys.S));

        // A null Key2 renders as nothing between the commas, which gives "F2,,Enter".
        Assert.Equal("F2,,Enter", Read(await hotKeys.GetAsync()));
        Assert.Equal("Alt,S,Enter", Read(await hotKeys.GetByUserIdAsync(user.Id)));
        // A user with no saved keys falls back to the defaults.
        Assert.Equal("F2,,Enter", Read(await hotKeys.GetByUserIdAsync(other.Id)));
        // SingleAsync proves the user has one row after two updates. The string is the raw stored
        // text of the Save column after the second update.
        Assert.Equal("18+83", await fx.Context(scope).HotKeys.Where(x => x.UserId == user.Id).Select(x => x.Save).SingleAsync());

        static string Read(HotKeyDto dto) => $"{dto.Report.Key1},{dto.Report.Key2},{dto.Select.Key1}";
    }

    [Fact]
    public async Task The_municipality_report_setting_of_a_center_is_written_once_and_updated()
    {
        var office = await fx.Office();
        using var scope = fx.Request(office.Id);
        var settings = scope.Get<IMunicipalityReportSettingService>();

        // Two updates on the same office: the second must overwrite the first instead of adding a
        // row.
        await settings.UpdateAsync(new MunicipalityReportSettingDto { CenterCode = "C-1", CenterName = "First", SoftwareCreatorCode = "S-1" });
        await settings.UpdateAsync(new MunicipalityReportSettingDto { CenterCode = "C-2", CenterName = "Second", SoftwareCreatorCode = "S-2" });

        var read = await settings.GetAsync();
        Assert.Equal(("C-2", "Second", "S-2"), (read.CenterCode, read.CenterName, read.SoftwareCreatorCode));
        // Exactly one setting row exists for the office after both updates.
        Assert.Equal(1, await fx.Context(scope).MunicipalityReportSetting.CountAsync(x => x.OfficeId == office.Id));
    }
}
