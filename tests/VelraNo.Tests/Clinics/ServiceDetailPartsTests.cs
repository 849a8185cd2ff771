/*
 * Tests how a center manages three things it adds to a service detail: labels, ordered steps and
 * per-insurer codes. Each test takes an office from the fixture and saves any entities it needs
 * straight through the fixture. It then resolves the services from a request scope for that
 * office. It checks the values returned and the BadRequestException thrown for unknown ids or
 * broken rules. Some later checks open a second request scope for the same office before they read
 * or delete again.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.ServiceDetailCustomNationalCode;
using VelraNo.Application.DTOs.Requests.ServiceDetailLabelGroups;
using VelraNo.Application.DTOs.Requests.ServiceDetailSteps;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// What a center adds to a service: label groups, steps and an insurer's own code.
/// </summary>
[Collection("Clinics")]
public class ServiceDetailPartsTests(ClinicsFixture fx)
{
    [Fact]
    public async Task A_centers_label_group_is_renamed_toggled_and_kept_while_a_service_uses_it()
    {
        var office = await fx.Office();
        using var scope = fx.Request(office.Id);
        var labels = scope.Get<IServiceDetailLabelService>();

        // A label created in an office scope takes that office as its OfficeId, as the tuple check
        // below expects.
        var label = await labels.CreateAsync(new CreateServiceDetailLabelDto { Name = "Tube" });
        Assert.Equal("Red tube", (await labels.UpdateAsync(new UpdateServiceDetailLabelDto { Id = label.Id, Name = "Red tube" })).Name);
        await labels.ToggleAsync(label.Id);
        // The pattern `is var l` always matches, so the conditional only projects the fetched
        // label into a tuple. One toggle must leave the label readable by id, with IsDelete set to
        // true.
        Assert.Equal((office.Id, true), (await labels.GetByIdAsync(label.Id)) is var l ? (l.OfficeId.Value, l.IsDelete) : default);
        // int.MaxValue serves as an id that no label is expected to have. Both update and toggle
        // must refuse it with BadRequestException instead of returning null.
        await Assert.ThrowsAsync<BadRequestException>(() => labels.UpdateAsync(new UpdateServiceDetailLabelDto { Id = int.MaxValue }));
        await Assert.ThrowsAsync<BadRequestException>(() => labels.ToggleAsync(int.MaxValue));

        // Once a service detail points at the label, the label is in use and its hard delete must
        // be refused.
        await fx.SaveAsync(new ServiceDetail { Title = "CBC", ServiceDetailLabelId = label.Id });
        await Assert.ThrowsAsync<BadRequestException>(() => labels.DeleteAsync(label.Id));
        using var next = fx.Request(office.Id);
        // A second label that nothing references can be deleted outright. Afterwards GetByIdAsync
        // returns null and a repeated delete throws, unlike the toggle above, which keeps the row.
        var spare = await next.Get<IServiceDetailLabelService>().CreateAsync(new CreateServiceDetailLabelDto { Name = "Spare" });
        await next.Get<IServiceDetailLabelService>().DeleteAsync(spare.Id);
        Assert.Null(await next.Get<IServiceDetailLabelService>().GetByIdAsync(spare.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => next.Get<IServiceDetailLabelService>().DeleteAsync(spare.Id));
    }

    [Fact]
    public async Task A_services_steps_are_kept_in_order_per_center_and_need_a_known_service()
    {
        var office = await fx.Office();
        var service = await fx.SaveAsync(new ServiceDetail { Title = "Implant" });
        using var scope = fx.Request(office.Id);
        var steps = scope.Get<IServiceDetailStepService>();
        // A step cannot be created for a service detail id that matches no row.
        await Assert.ThrowsAsync<BadRequestException>(() => steps.CreateAsync(new CreateServiceDetailStepDto { ServiceDetailId = int.MaxValue, Name = "x" }));

        // The steps are created out of order, Order 2 before Order 1, so the listing checks prove
        // that reads sort by Order and not by insertion.
        var second = await steps.CreateAsync(new CreateServiceDetailStepDto { ServiceDetailId = service.Id, Name = "Crown", Order = 2 });
        var first = await steps.CreateAsync(new CreateServiceDetailStepDto { ServiceDetailId = service.Id, Name = "Screw", Order = 1 });
        // The update renames the step and keeps Order 2. Both GetAsync and GetSelectListAsync must
        // then return Screw (order 1) before Crown fit (order 2).
        await steps.UpdateAsync(new UpdateServiceDetailStepDto { Id = second.Id, ServiceDetailId = service.Id, Name = "Crown fit", Order = 2 });
        Assert.Equal(["Screw", "Crown fit"], (await steps.GetAsync(service.Id)).Select(x => x.Name));
        Assert.Equal([first.Id, second.Id], (await steps.GetSelectListAsync(service.Id)).Select(x => x.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => steps.UpdateAsync(new UpdateServiceDetailStepDto { Id = int.MaxValue, ServiceDetailId = service.Id }));
        // A scope for a different office sees no steps for the same service, so steps are kept per
        // center.
        using (var other = fx.Request((await fx.Office()).Id))
            Assert.Empty(await other.Get<IServiceDetailStepService>().GetAsync(service.Id));

        using var next = fx.Request(office.Id);
        // Deleting the first step leaves only the renamed one, and deleting the same id again
        // throws.
        await next.Get<IServiceDetailStepService>().DeleteAsync(first.Id);
        Assert.Equal(["Crown fit"], (await next.Get<IServiceDetailStepService>().GetAsync(service.Id)).Select(x => x.Name));
        await Assert.ThrowsAsync<BadRequestException>(() => next.Get<IServiceDetailStepService>().DeleteAsync(first.Id));
    }

    [Fact]
    public async Task An_insurers_code_for_a_service_is_kept_once_per_center()
    {
        var office = await fx.Office();
        var service = await fx.SaveAsync(new ServiceDetail { Title = "X-ray" });
        // Random.Shared.Next excludes its upper bound, so the id lies between 100_000 and
        // int.MaxValue - 1 and Id - 1 stays positive. The test expects no insurer to exist at Id -
        // 1.
        var insurance = await fx.SaveAsync(new Insurance { Id = Random.Shared.Next(100_000, int.MaxValue), Name = "Coded", CenterCode = "6" });
        using var scope = fx.Request(office.Id);
        var codes = scope.Get<IServiceDetailCustomCodeService>();
        // Adding a code needs both a known insurer and a known service detail; an unknown value
        // for either throws BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => codes.AddAsync(new AddServiceDetailCustomCodeDto { InsuranceId = insurance.Id - 1, ServiceDetailId = service.Id }));
        await Assert.ThrowsAsync<BadRequestException>(() => codes.AddAsync(new AddServiceDetailCustomCodeDto { InsuranceId = insurance.Id, ServiceDetailId = int.MaxValue }));

        var id = await codes.AddAsync(new AddServiceDetailCustomCodeDto { InsuranceId = insurance.Id, ServiceDetailId = service.Id, Code = "701" });
        // A second add for the same insurer and service is refused even when it carries a
        // different code. The code is changed through UpdateAsync instead, which keeps a single
        // row and replaces 701 with 703.
        await Assert.ThrowsAsync<BadRequestException>(() => codes.AddAsync(new AddServiceDetailCustomCodeDto { InsuranceId = insurance.Id, ServiceDetailId = service.Id, Code = "702" }));
        await codes.UpdateAsync(new UpdateServiceDetailCustomCodeDto { Id = id, InsuranceId = insurance.Id, ServiceDetailId = service.Id, Code = "703" });
        Assert.Equal((insurance.Id, "703"), Assert.Single(await codes.GetAsync(service.Id)) is var c ? (c.InsuranceId, c.Code) : default);
        await Assert.ThrowsAsync<BadRequestException>(() => codes.UpdateAsync(new UpdateServiceDetailCustomCodeDto { Id = int.MaxValue, InsuranceId = insurance.Id, ServiceDetailId = service.Id }));

        // After the delete the list is empty, and a repeated delete of the same id throws.
        await codes.DeleteAsync(id);
        Assert.Empty(await codes.GetAsync(service.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => codes.DeleteAsync(id));
    }
}
