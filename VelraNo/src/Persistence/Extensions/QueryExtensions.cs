/*
 * Narrows IQueryable sources by center, by date and time, by secretary and by doctor. Each method
 * returns a new query built on the one passed in, so the filters can be chained in any order, and
 * none of them runs the query. Center filters take either a BaseCenterDto with office and clinic
 * ids or a center id string. Date filtering builds its predicate as an expression tree from a
 * caller-supplied DateTime selector. It has two modes: one continuous span, or a daily time window
 * repeated over a span of days.
 */
using VelraNo.Application.Contracts;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Common;
using VelraNo.Services.Dto.Requests;
using System.Linq.Expressions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Persistence.Extensions;

public static class QueryExtensions
{
    /// <summary>
    /// Both ids must match together, so a DTO that holds only one of them compares the other
    /// against its empty value.
    /// </summary>
    public static IQueryable<TSource> FilterCenter<TSource>(this IQueryable<TSource> source, BaseCenterDto centerDto)
        where TSource : BaseCenterEntity
    {
        return source.Where(x => x.OfficeId == centerDto.OfficeId && x.ClinicId == centerDto.ClinicId);
    }

    /// <summary>
    /// Checks one entity in memory: a set OfficeId decides alone, and ClinicId is compared only
    /// when OfficeId is null.
    /// </summary>
    public static bool FilterCenter<TSource>(this TSource source, BaseCenterDto centerDto)
        where TSource : BaseCenterEntity
    {
        var officeId = centerDto.OfficeId;
        if (officeId != null)
            return source.OfficeId == officeId;

        return source.ClinicId == centerDto.ClinicId;
    }


    public static IQueryable<TSource> FilterCenter<TSource>(this IQueryable<TSource> source, string centerId)
        where TSource : BaseCenterEntity
    {
        // Null, empty or whitespace ids throw before any format check.
        ArgumentException.ThrowIfNullOrWhiteSpace(centerId);
        // The office format is tried first and the clinic format second; the matched id is
        // compared with the navigation's UniqeId rather than the foreign key.
        if (centerId.IsOfficeId())
        {
            var id = centerId.ToCenterId();
            return source.Where(x => x.Office.UniqeId == id);
        }


        if (centerId.IsClinicId())
        {
            var id = centerId.ToCenterId();
            return source.Where(x => x.Clinic.UniqeId == id);
        }

        throw new ArgumentException(
            "Unknown center ID format. Expected 'o_' for Office or 'c_' for Clinic.", nameof(centerId));
    }


    public static IQueryable<T> FilterByDateTime<T>(
        this IQueryable<T> query,
        DateTime? fromDate,
        DateTime? toDate,
        TimeSpan? fromTime,
        TimeSpan? toTime,
        Expression<Func<T, DateTime>> selector,
        DateTimeFilterType filterType = DateTimeFilterType.DateTime)
    {
        // Missing bounds default to today, and to the whole day from 00:00:00 to 23:59:59.
        fromDate ??= DateTime.Today;
        toDate ??= DateTime.Today;
        fromTime ??= TimeSpan.Zero;
        toTime ??= new TimeSpan(23, 59, 59);
        if (filterType == DateTimeFilterType.DateTime)
        {
            // Rebuilt from date parts plus hours, minutes and seconds, so any milliseconds in the
            // times are dropped.
            var from = new DateTime(
                fromDate.Value.Year,
                fromDate.Value.Month,
                fromDate.Value.Day,
                fromTime.Value.Hours,
                fromTime.Value.Minutes,
                fromTime.Value.Seconds);

            var to = new DateTime(
                toDate.Value.Year,
                toDate.Value.Month,
                toDate.Value.Day,
                toTime.Value.Hours,
                toTime.Value.Minutes,
                toTime.Value.Seconds);

            // Reusing the selector's own parameter and body lets the comparisons bind to the same
            // row variable, keeping the tree translatable by the query provider.
            var param = selector.Parameters[0];
            var prop = selector.Body;

            // Both ends are inclusive; if the end is before the start, nothing matches.
            var gte = Expression.GreaterThanOrEqual(prop, Expression.Constant(from));
            var lte = Expression.LessThanOrEqual(prop, Expression.Constant(to));

            var combined = Expression.AndAlso(gte, lte);

            var final = Expression.Lambda<Func<T, bool>>(combined, param);

            return query.Where(final);
        }
        else
        {
            var param = selector.Parameters[0];
            var prop = selector.Body;

            var firstDate = fromDate.Value.Date;
            var lastDate = toDate.Value.Date;

            // A reversed day range yields a constant false predicate, which gives an empty result.
            if (lastDate < firstDate)
                return query.Where(Expression.Lambda<Func<T, bool>>(Expression.Constant(false), param));

            var from = firstDate.Add(fromTime.Value);

            DateTime to;
            // A window that crosses midnight, such as 22:00 to 06:00 over days 1 to 3, extends the
            // span end to day 4 at 06:00 so the last night is kept whole.
            if (fromTime.Value <= toTime.Value)
            {
                to = lastDate.Add(toTime.Value);
            }
            else
            {
                to = lastDate.AddDays(1).Add(toTime.Value);
            }

            var gte = Expression.GreaterThanOrEqual(prop, Expression.Constant(from));
            var lte = Expression.LessThanOrEqual(prop, Expression.Constant(to));
            var rangeCondition = Expression.AndAlso(gte, lte);

            // Besides the outer span, each row's time of day must fall within the window.
            var timeOfDay = Expression.Property(prop, nameof(DateTime.TimeOfDay));
            var afterFromTime = Expression.GreaterThanOrEqual(timeOfDay, Expression.Constant(fromTime.Value));
            var beforeToTime = Expression.LessThanOrEqual(timeOfDay, Expression.Constant(toTime.Value));

            // Normal window, 08:00 to 17:00: needs 08:00 ≤ t AND t ≤ 17:00. Wrapped window, 22:00
            // to 06:00: needs t ≥ 22:00 OR t ≤ 06:00.
            var timeCondition = fromTime.Value <= toTime.Value
                ? Expression.AndAlso(afterFromTime, beforeToTime)
                : Expression.OrElse(afterFromTime, beforeToTime);

            var finalCombined = Expression.AndAlso(rangeCondition, timeCondition);

            var lambda = Expression.Lambda<Func<T, bool>>(finalCombined, param);

            return query.Where(lambda);
        }
    }

    public static IQueryable<T> FilterByDateTime<T>(
        this IQueryable<T> query,
        IDateTimeFilter request, Expression<Func<T, DateTime>> selector)
    {
        // A request with no filter type falls back to the continuous DateTime mode.
        return query.FilterByDateTime(request.From, request.UpTo, request.FromTime, request.UpToTime, selector,
            request.DateTimeFilterType ?? DateTimeFilterType.DateTime);
    }

    /// <summary>
    /// The request's date range; with onlyDate the request's times are left out, so whole days
    /// are taken.
    /// </summary>
    public static IQueryable<T> FilterByDateTime<T>(
        this IQueryable<T> query,
        IDateTimeFilter request, Expression<Func<T, DateTime>> selector, bool onlyDate)
    {
        // Passing null times makes the main overload default them to 00:00:00 and 23:59:59.
        return query.FilterByDateTime(request.From, request.UpTo, onlyDate ? null : request.FromTime,
            onlyDate ? null : request.UpToTime, selector, request.DateTimeFilterType ?? DateTimeFilterType.DateTime);
    }

    /// <summary>
    /// The receptions the secretary made; all of them when no secretary is given.
    /// </summary>
    public static IQueryable<Reception> FilterSecretary(this IQueryable<Reception> query, int? secretaryId)
    {
        return secretaryId is null ? query : query.Where(x => x.CreatorId == secretaryId);
    }

    /// <summary>
    /// The receptions of the doctor; all of them when no doctor is given.
    /// </summary>
    public static IQueryable<Reception> FilterDoctors(this IQueryable<Reception> query, int? doctorId)
    {
        return doctorId is null ? query : query.Where(x => x.DoctorId == doctorId);
    }

    /// <summary>
    /// The done services' user rows of the center.
    /// </summary>
    public static IQueryable<DoneServiceUsers> FilterCenter(this IQueryable<DoneServiceUsers> source, BaseCenterDto centerDto)
    {
        // The center is read through the done service's reception, and both its clinic and office
        // ids must equal the DTO's.
        return source.Where(x => x.DoneService.Reception.ClinicId == centerDto.ClinicId && x.DoneService.Reception.OfficeId == centerDto.OfficeId);
    }

    /// <summary>
    /// The patients registered in the center.
    /// </summary>
    public static IQueryable<Patient> FilterCenter(this IQueryable<Patient> source, BaseCenterDto centerDto)
    {
        // As with the generic query overload, office and clinic ids must both match.
        return source.Where(x => x.ClinicId == centerDto.ClinicId && x.OfficeId == centerDto.OfficeId);
    }
}
