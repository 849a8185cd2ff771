/*
 * Manages patient reminders and the tracking entries logged against them through the EF Core
 * context. Every query on reminders is passed through FilterCenter with the id from the center
 * service. Trackings are never filtered directly: CenterTrackings reaches them through their
 * parent reminder, so each tracking lookup and list starts from it. Deletes are soft and set
 * IsDelete, and both list methods hide deleted rows unless ShowDeleted is true. Adding or editing
 * a tracking with IsFinal saves the tracking first, then marks the parent reminder final in a
 * second save.
 */
namespace VelraNo.Infrastructure.Services;

public class PatientReminderService(
    ApplicationDbContext context,
    IUserService userService,
    IMapper mapper,
    ICenterService centerSevice)
    : IPatientReminderService, IScopedDependency
{
    public async Task<PatientReminder> AddReminderAsync(AddPatientReminderDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var data = mapper.Map<PatientReminder>(request);
        // Called after mapping, so the center stored on the reminder comes from the center service
        // rather than from the request.
        data.SetCenter(centerSevice.GetCenterId());
        context.PatientReminders.Add(data);
        await context.SaveChangesAsync();
        return data;
    }

    public async Task UpdateReminderAsync(EditPatientReminderDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));


        var center = centerSevice.GetCenterId();
        // The lookup goes through the center filter, so an id belonging to another center finds
        // nothing and gets the same BadRequestException as a missing id.
        var patientReminder = await context.PatientReminders.FilterCenter(center)
            .FirstOrDefaultAsync(x => x.Id == request.Id);

        if (patientReminder == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت  نشد");
        }

        // The entity was loaded with tracking, so mapping the request onto it in place lets
        // SaveChangesAsync write the changed values.
        mapper.Map(request, patientReminder);
        await context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetPatientReminderResponse>> GetRemindersAsync(GetPatientRemindersParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var center = centerSevice.GetCenterId();

        // No tracking is needed because rows are only mapped to responses. Patient and its User
        // are eagerly loaded so the mapping can read them, while the Where clauses below that
        // navigate through Patient become joins in SQL either way.
        var query = context.PatientReminders.AsNoTracking()
            .Include(x => x.Patient)
            .ThenInclude(x => x.User)
            .FilterCenter(center);

        // Passes CreateDate as the column that the request's date range is applied to.
        query = query.FilterByDateTime(request, s => s.CreateDate);

        if (request.PatientId != null)
        {
            query = query.Where(x => x.PatientId == request.PatientId);
        }

        if (request.PatientNationalCode != null)
        {
            query = query.Where(x => x.Patient.User.NationalCode == request.PatientNationalCode);
        }


        if (request.PatientMobile != null)
        {
            query = query.Where(x => x.Patient.SmsPhone == request.PatientMobile);
        }

        if (request.PatientCustomId != null)
        {
            query = query.Where(x => x.Patient.CustomPatientIds.Any(x => x.CustomId == request.PatientCustomId));
        }



        // True keeps only reminders without a DueDate, false keeps only those with one, and null
        // applies neither filter.
        if (request.AlwaysShow != null)
        {
            if (request.AlwaysShow == true)
            {
                query = query.Where(x => x.DueDate == null);
            }

            if (request.AlwaysShow == false)
            {
                query = query.Where(x => x.DueDate != null);
            }
        }

        // Null ShowDeleted hides deleted reminders, matching false; only an explicit true includes
        // them.
        if (request.ShowDeleted != null)
        {
            if (request.ShowDeleted == false)
            {
                query = query.Where(x => x.IsDelete == false);
            }
        }
        else
        {
            query = query.Where(x => x.IsDelete == false);
        }

        // Null ShowFinals keeps finalized reminders; only an explicit false hides them.
        if (request.ShowFinals != null)
        {
            if (request.ShowFinals == false)
            {
                query = query.Where(x => x.IsFinal == false);
            }
        }


        // All filters compose into one query that runs here. There is no paging, so every matching
        // row is loaded and mapped.
        var res = await query.ToListAsync();

        return mapper.Map<IEnumerable<GetPatientReminderResponse>>(res);
    }

    public async Task DeleteReminderAsync(int id)
    {
        Ensure.ArgumentNotNull(id, nameof(id));

        var center = centerSevice.GetCenterId();
        var reminder = await context.PatientReminders.FilterCenter(center)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (reminder == null)
        {
            throw new BadRequestException("اطلاعات یادآوری یافت نشد");
        }

        // Soft delete: the row stays, and its trackings are left unchanged, so CenterTrackings
        // still reaches them.
        reminder.IsDelete = true;
        await context.SaveChangesAsync();
    }

    public async Task<PatientReminderTracking> AddReminderTrackingAsync(AddPatientReminderTrackingDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request.Description));

        var center = centerSevice.GetCenterId();
        // Checking against center-filtered reminders stops a tracking from being attached to a
        // reminder of another center.
        var reminderExists = await context.PatientReminders.FilterCenter(center)
            .AnyAsync(x => x.Id == request.PatientReminderId);
        if (!reminderExists)
        {
            throw new BadRequestException("اطلاعات یادآوری یافت نشد");
        }

        var data = mapper.Map<PatientReminderTracking>(request);
        // Assigned after mapping, so the tracking user is always the current user, whatever the
        // request carried.
        data.TrackingUserId = userService.CurrentUserId();
        context.PatientReminderTrackings.Add(data);
        await context.SaveChangesAsync();

        // Runs after the tracking is saved, in a separate save, so if finalizing throws, the
        // tracking stays stored.
        if (request.IsFinal)
        {
            await FinalizePatientReminder(request.PatientReminderId);
        }

        return data;
    }

    public async Task UpdateReminderTrackingAsync(EditPatientReminderTrackingDto request)
    {

        Ensure.ArgumentNotNull(request, nameof(request));

        // Found through CenterTrackings, so a tracking whose reminder belongs to another center is
        // reported as not found.
        var patientReminderTracking =
            await CenterTrackings().FirstOrDefaultAsync(x => x.Id == request.Id);

        if (patientReminderTracking == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت  نشد");
        }

        var center = centerSevice.GetCenterId();
        // Validates the reminder id named in the request against the current center before the
        // request is mapped onto the tracking.
        var reminderExists = await context.PatientReminders.FilterCenter(center)
            .AnyAsync(x => x.Id == request.PatientReminderId);
        if (!reminderExists)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت  نشد");
        }

        mapper.Map(request, patientReminderTracking);
        await context.SaveChangesAsync();

        if (request.IsFinal)
        {
            await FinalizePatientReminder(request.PatientReminderId);
        }
    }

    public async Task<IEnumerable<GetPatientReminderTrackingResponse>> GetReminderTrackingsAsync(
        GetPatientReminderTrakingsParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // Loads the tracking user and the reminder's patient and user with each row so the
        // response mapping can read them.
        var query = CenterTrackings().AsNoTracking()
            .Include(x => x.TrackingUser)
            .Include(x => x.PatientReminder)
            .ThenInclude(x => x.Patient)
            .ThenInclude(x => x.User)
            .AsQueryable();

        if (request.Id != null)
        {
            query = query.Where(x => x.Id == request.Id);
        }

        if (request.PatientReminderId != null)
        {
            query = query.Where(x => x.PatientReminderId == request.PatientReminderId);
        }

        if (request.PatientId != null)
        {
            query = query.Where(x => x.PatientReminder.PatientId == request.PatientId);
        }


        if (request.PatientNationalCode != null)
        {
            query = query.Where(x => x.PatientReminder.Patient.User.NationalCode == request.PatientNationalCode);
        }


        if (request.PatientMobile != null)
        {

            query = query.Where(x => x.PatientReminder.Patient.SmsPhone == request.PatientMobile);
        }


        // Same rule as for reminders: null or false hides deleted trackings, and only true
        // includes them.
        if (request.ShowDeleted != null)
        {
            if (request.ShowDeleted == false)
            {
                query = query.Where(x => x.IsDelete == false);
            }
        }
        else
        {
            query = query.Where(x => x.IsDelete == false);
        }


        // Both bounds are truncated to midnight, and the upper bound runs to the following
        // midnight, so an UpToRegisterDate of the 5th includes all records created on the 5th.
        if (request.FromRegisterDate != null)
        {
            query = query.Where(x => x.CreateDate >= request.FromRegisterDate.Value.Date);
        }

        if (request.UpToRegisterDate != null)
        {
            // Computed outside the lambda, so the query compares CreateDate against one
            // precomputed value.
            var upToExclusive = request.UpToRegisterDate.Value.Date.AddDays(1);
            query = query.Where(x => x.CreateDate < upToExclusive);
        }

        var res = await query.ToListAsync();

        return mapper.Map<IEnumerable<GetPatientReminderTrackingResponse>>(res);
    }

    /// <summary>
    /// Flips IsFinal on every call, so two calls restore the original state. Unlike the finalize
    /// methods, this can also clear the flag.
    /// </summary>
    public async Task ToggleFinalAsync(int id)
    {
        var center = centerSevice.GetCenterId();
        var item = await context.PatientReminders.FilterCenter(center)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (item == null)
        {
            throw new BadRequestException("دیتا موجود نیست");
        }

        item.IsFinal = !item.IsFinal;
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Always sets IsFinal to true, so repeat calls leave it unchanged. It follows the same steps
    /// as FinalizePatientReminder, apart from the exception message.
    /// </summary>
    public async Task FinalizePatientReminderAsync(int id)
    {
        var center = centerSevice.GetCenterId();
        var item = await context.PatientReminders.FilterCenter(center)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (item == null)
        {
            throw new BadRequestException("دیتا موجود نیست");
        }

        item.IsFinal = true;
        await context.SaveChangesAsync();
    }

    public async Task DeleteTrackingAsync(int id)
    {
        Ensure.ArgumentNotNull(id, nameof(id));
        var item = await CenterTrackings().FirstOrDefaultAsync(x => x.Id == id);
        if (item == null)
        {
            throw new BadRequestException("اطلاعات پیگیری یافت نشد");
        }

        item.IsDelete = true;
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Also called by the tracking add and update methods after their own saves, where it loads the
    /// reminder again under the center filter.
    /// </summary>
    public async Task FinalizePatientReminder(int patientReminderId)
    {
        var center = centerSevice.GetCenterId();
        var patientReminder =
            await context.PatientReminders.FilterCenter(center).FirstOrDefaultAsync(x => x.Id == patientReminderId);

        if (patientReminder == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت  نشد");
        }

        patientReminder.IsFinal = true;
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// The reminder query is built but not run, so EF Core folds it into the tracking query as an
    /// EXISTS subquery. Reminders marked deleted are not excluded.
    /// </summary>
    private IQueryable<PatientReminderTracking> CenterTrackings()
    {
        var reminders = context.PatientReminders.FilterCenter(centerSevice.GetCenterId());
        return context.PatientReminderTrackings.Where(x => reminders.Any(r => r.Id == x.PatientReminderId));
    }
}
