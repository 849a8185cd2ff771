/*
 * Maintains parent-to-member family links stored as Family rows keyed by ParentId and MemberId.
 * UpdateFamiliesAsync replaces a parent's whole set of rows: it validates the parent, stages
 * deletion of the existing rows, validates each requested member, stages new rows, and commits
 * everything with one SaveChangesAsync. If any check throws, that call never runs, so nothing from
 * the request is written. RemoveFamilyMemeberAsync deletes a single link row, RemoveFamilyAsync
 * deletes all of a parent's rows, and GetFamilyAsync builds a read-only view from the parent's
 * rows and their related users and patient records.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Family;
using VelraNo.Application.DTOs.Responses.Family;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.FamilyMembers;
using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Infrastructure.Services;

public class FamilyService : IFamilyService, IScopedDependency
{

    #region ctor

    private readonly ApplicationDbContext _context;

    public FamilyService(ApplicationDbContext context)
    {
        _context = context;
    }

    #endregion

    #region Public-Members

    public async Task UpdateFamiliesAsync(UpdateFamilyMemberDto updateFamilyMember)
    {
        Ensure.ArgumentNotNull(updateFamilyMember, nameof(updateFamilyMember));

        // AllAsync with a not-equal test is true when no user has this id, including when the
        // Users table is empty.
        if (await _context.Users.AllAsync(x => x.Id != updateFamilyMember.ParentId))
        {
            throw new BadRequestException("اطلاعات سرپرست خانواده یافت نشد");
        }

        var currentFamilyList = await _context.Families.Where(x => x.ParentId == updateFamilyMember.ParentId)
            .ToListAsync();

        // The old rows are only staged for deletion here; they are deleted in the final
        // SaveChangesAsync together with the new rows.
        _context.Families.RemoveRange(currentFamilyList);

        if (updateFamilyMember.Members.Any(x => x.HasSupplementInsurance))
        {
            var curentPaitenParent = await _context.Patients.FirstOrDefaultAsync(x => x.UserId == updateFamilyMember.ParentId);

            // This check fails both when the parent has no patient record and when that record has
            // no SupplementInuranceId, because a null result is not equal to true.
            if (curentPaitenParent?.SupplementInuranceId.HasValue != true)
            {

                throw new BadRequestException("سرپرست خانواده بیمه تکمیلی فعالی ندارد");
            }

        }

        foreach (var memeber in updateFamilyMember.Members)
        {
            if (await _context.Users.AllAsync(x => x.Id != memeber.MemberId))
            {
                throw new BadRequestException($"اطلاعات شخص با کد {memeber.MemberId} یافت نشد");
            }

            // Rejects a reverse link: the member already has the current parent recorded as its
            // own member. This query reads saved rows, so the staged removals do not affect it.
            if (await _context.Families.AnyAsync(x => x.ParentId == memeber.MemberId && x.MemberId == updateFamilyMember.ParentId))
            {
                throw new BadRequestException("سرپرست خانواده فعلی قبلا به عنوان عضو خانواده همین اعضاء به ثبت رسیده است");
            }

            // An empty Members list leaves the parent with no rows. Duplicate member entries are
            // not merged and each one becomes a separate row.
            await _context.Families.AddAsync(new Family
            {
                MemberId = memeber.MemberId,
                ParentId = updateFamilyMember.ParentId,
                MemberType = memeber.MemberType,
                HasSupplementInsurance = memeber.HasSupplementInsurance
            });
        }

        await _context.SaveChangesAsync();
    }

    public async Task RemoveFamilyMemeberAsync(int id)
    {
        // The id is the Family row's own Id, not a user id.
        var member = await _context.Families.FirstOrDefaultAsync(x => x.Id == id);

        if (member == null)
        {
            throw new BadRequestException("اطلاعات عضو یافت نشد");
        }

        _context.Families.Remove(member);
        await _context.SaveChangesAsync();
    }

    public async Task RemoveFamilyAsync(int parentId)
    {
        // No error is raised when the parent has no rows; the save then has nothing to delete.
        var currentFamilyList = await _context.Families.Where(x => x.ParentId == parentId)
                                 .ToListAsync();

        _context.Families.RemoveRange(currentFamilyList);
        await _context.SaveChangesAsync();
    }

    public async Task<GetFamilyResponse> GetFamilyAsync(int parentId)
    {
        var familyList = await _context.Families.AsNoTracking()
                            .Include(x => x.Member)
                            .Include(x => x.Parent)
                            .Include(x => x.Member.Patients)
                            .Include(x => x.Parent.Patients)
                            .Where(x => x.ParentId == parentId).ToListAsync();

        // Parent details come from the first row. With no rows, the parent fields are null,
        // Members is an empty list, and ParentId still echoes the argument. PatientId and
        // ParentPatienId use the first patient record of each user.
        return new GetFamilyResponse
        {
            ParentFirstName = familyList?.FirstOrDefault()?.Parent?.FirstName,
            ParentLastName = familyList?.FirstOrDefault()?.Parent?.LastName,
            ParentPatienId = familyList?.FirstOrDefault()?.Parent?.Patients?.FirstOrDefault()?.Id,
            ParentInsuranceId = familyList?.FirstOrDefault()?.Parent?.Patients?.FirstOrDefault()?.InsuranceId,
            ParentId = parentId, Members = familyList?.Select(x => new FamilyMemberResponse
            {
                Id = x.Id,
                FirstName = x.Member?.FirstName,
                LastName = x.Member?.LastName,
                MemberType = x.MemberType,
                MemberTypeName = x.MemberType.GetDisplayName(),
                PatientId = x.Member?.Patients?.FirstOrDefault()?.Id,
            }).ToList()
        };
    }

    #endregion
}
