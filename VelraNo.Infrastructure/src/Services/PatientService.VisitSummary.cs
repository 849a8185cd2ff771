/*
 * Builds a patient's visit history for the current center and fetches stored file contents by id.
 * GetVisitSummaryAsync loads the qualifying receptions with their doctor, prescriptions and visit
 * notes, and turns each one into a response item. It then runs two more queries keyed on the
 * calendar dates of those visits, and attaches vital signs and text laboratory results to every
 * item whose visit fell on that date. Matching is by date only, so visits on the same day share
 * the same vital sign and text laboratory data. GetImages asks the file store for one page of
 * files and returns their contents in the order of the requested ids.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Responses.Patient;
using VelraNo.Application.ExternalServices.FileStore;
using VelraNo.Application.ExternalServices.FileStore.DTOs;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services;

public partial class PatientService : IPatientService, IScopedDependency
{
    /// <summary>
    /// Returns visits newest first. If the patient has no qualifying reception in the current
    /// center, it returns an empty list and the later date-based queries match nothing.
    /// </summary>
    public async Task<IEnumerable<GetVisitSummaryResponse>> GetVisitSummaryAsync(GetVisitSummaryDto request)
    {
        // The center id scopes only the reception query through FilterCenter. The vital signs and
        // text laboratory values loaded later are filtered by patient and date alone.
        var centerId = centerService.GetCenterId();
        var receptions = context.Receptions
            .Include(x => x.Doctor.User)
            .Include(x => x.PrescribedLaboratories)
            .Include(x => x.PrescribedDrugs)
            .Include(x => x.Galleries)
            .Include(x => x.VisitNotes)
            .FilterCenter(centerId)
            .AsNoTracking()
            .AsQueryable();

        // A reception counts as a visit if it is flagged as visited or has at least one note, drug
        // or laboratory; receptions with none of these are left out. The Id ordering matters
        // later: the in-memory sort by VisitDate is stable, so visits with equal dates stay in
        // descending Id order.
        receptions = receptions.Where(p => p.PatientId == request.PatientId &&
                                           (p.IsVisited || p.VisitNotes.Any()
                                            || p.PrescribedDrugs.Any() || p.PrescribedLaboratories.Any())
                                  ).OrderByDescending(p => p.Id);
        // A null or empty DoctorIds array skips this filter, so visits from every doctor are
        // returned.
        if (request.DoctorIds is { Length: > 0 })
        {
            // This matches doctors recorded on the reception's done services, not the reception's
            // own DoctorId. A visit can therefore be returned for a doctor who is not its assigned
            // doctor. DoneServices is not included because it is only used inside the translated
            // query condition.
            receptions = receptions.Where(x =>x.DoneServices.Any(d=>d.DoneServiceUsers.Any(u=>u.DoctorId!=null && request.DoctorIds.Contains(u.DoctorId.Value))));
        }
        // Everything from here on runs in memory on these loaded entities and their included
        // collections.
        var receptionList = await receptions.ToListAsync();
        // Drugs, Laboratories and VisitNotes are deferred Select projections over the already
        // loaded collections; each stays null when its source collection is null.
        var result = receptionList.Select(p => new GetVisitSummaryResponse

        {
            DoctorId = p.DoctorId,
            Comment = p.Comment,
            DoctorFullName = p.GetDoctorName(),
            ReceptionId = p.Id,
            ReceptionCustomId = p.CustomId,
            VisitDate = p.ReceptionDate,
            Drugs = p.PrescribedDrugs?.Select(x => x.DrugTitle),
            Laboratories = p.PrescribedLaboratories?.Select(x => x.LoincCode),
            VisitNotes = p.VisitNotes?.Select(x => new GetVisitSummaryResponse.VisitNoteDto
            {
                Text = x.Text,
                Type = x.Type
            })
        }).OrderByDescending(x => x.VisitDate).ToList();

        // The time is stripped so that, for example, a vital sign taken at 10:30 matches a visit
        // at 09:00 on the same day. Distinct keeps the list passed to Contains short when several
        // visits share a day.
        var dates = result.Select(x => x.VisitDate.Date).Distinct().ToList();
        // No ordering is applied. When a patient has several vital-sign records on one day, which
        // one the loop below picks depends on the order the database returns them in.
        var vitalSigns = await context.VitalSigns
            .Where(x => x.PatientId == request.PatientId && dates.Contains(x.CreateDate.Date))
            .ProjectTo<GetVisitSummaryResponse.VitalSignDto>(mapper.ConfigurationProvider)
            .ToListAsync();

        // آزمایش های متنی
        var textLaboratoryValues = await context.TextLaboratoryValue.AsNoTracking()
            .Include(x => x.LaboratoryGroup)
            .Where(x => x.PatientId == request.PatientId &&
                        dates.Contains(x.CreateDate.Date)).ToListAsync();

        // The key includes the full CreateDate with its time, so values of the same laboratory
        // group entered at different moments form separate groups. The loop below still emits one
        // DTO per value row, not one per group.
        var textLaboratories = textLaboratoryValues
            .GroupBy(x => new { x.LaboratoryGroupId, x.LaboratoryGroup.Title, x.CreateDate }).ToList();
        List<TextLaboratoryLabel> textLabGroups = new();
        // The label query is skipped entirely when the patient has no text values on any visit
        // date.
        if (textLaboratories.Count > 0)
        {
            // Each group id is collected once, so all labels are loaded in a single query.
            var txtLabGroups = textLaboratories.SelectMany(t => t).Select(c => c.LaboratoryGroupId).Distinct()
                .ToList();
            textLabGroups = await context.TextLaboratoryLabel.AsNoTracking()
                .Where(x => txtLabGroups.Contains(x.LaboratoryGroupId)).ToListAsync();
        }

        foreach (var item in result)
        {
            // Takes the first record whose date matches; an item with no match keeps whatever
            // VitalSign it already had.
            var vitalSign = vitalSigns.FirstOrDefault(x => x.CreateDate.Date == item.VisitDate.Date);
            if (vitalSign != null)
                item.VitalSign = vitalSign;

            // Picks the groups recorded on the item's day. For example, two visits on the same day
            // both receive the same set of text results, built as separate DTO instances.
            var todayTxtLab = textLaboratories.Where(x => x.Key.CreateDate.Date == item.VisitDate.Date).ToList();
            var txtLabs = new List<GetVisitSummaryResponse.TextLaboratoryDto>();
            foreach (var labGroup in todayTxtLab)
            {
                foreach (var txtVal in labGroup)
                {
                    var group= new GetVisitSummaryResponse.TextLaboratoryDto()
                    {
                        Title = labGroup.Key.Title
                    };

                    // The label row for the group decides which of the fifteen parameters appear.
                    // If no label row exists, labLabel is null, every check below fails, and the
                    // DTO carries only its title.
                    var labLabel = textLabGroups.FirstOrDefault(x => x.LaboratoryGroupId == labGroup.Key.LaboratoryGroupId);

                    // Each parameter is emitted only when its label is non-empty, pairing the
                    // label with the value in the same slot. For example, labels set only for
                    // slots 1 and 3 produce two entries, in slot order.
                    if (!string.IsNullOrEmpty(labLabel?.Parameter1Label))
                    {
                        group.Values.Add(new GetVisitSummaryResponse.TextLaboratoryListDto
                        {
                            Label = labLabel?.Parameter1Label,
                            Value = txtVal.Parameter1Value
                        });
                    }

                    if (!string.IsNullOrEmpty(labLabel?.Parameter2Label))
                    {
                        group.Values.Add(new GetVisitSummaryResponse.TextLaboratoryListDto
                        {
                            Label = labLabel?.Parameter2Label,
                            Value = txtVal.Parameter2Value
                        });
                    }

                    if (!string.IsNullOrEmpty(labLabel?.Parameter3Label))
                    {
                        group.Values.Add(new GetVisitSummaryResponse.TextLaboratoryListDto
                        {
                            Label = labLabel?.Parameter3Label,
                            Value = txtVal.Parameter3Value
                        });
                    }

                    if (!string.IsNullOrEmpty(labLabel?.Parameter4Label))
                    {
                        group.Values.Add(new GetVisitSummaryResponse.TextLaboratoryListDto
                        {
                            Label = labLabel?.Parameter4Label,
                            Value = txtVal.Parameter4Value
                        });
                    }

                    if (!string.IsNullOrEmpty(labLabel?.Parameter5Label))
                    {
                        group.Values.Add(new GetVisitSummaryResponse.TextLaboratoryListDto
                        {
                            Label = labLabel?.Parameter5Label,
                            Value = txtVal.Parameter5Value
                        });
                    }

                    if (!string.IsNullOrEmpty(labLabel?.Parameter6Label))
                    {
                        group.Values.Add(new GetVisitSummaryResponse.TextLaboratoryListDto
                        {
                            Label = labLabel?.Parameter6Label,
                            Value = txtVal.Parameter6Value
                        });
                    }

                    if (!string.IsNullOrEmpty(labLabel?.Parameter7Label))
                    {
                        group.Values.Add(new GetVisitSummaryResponse.TextLaboratoryListDto
                        {
                            Label = labLabel?.Parameter7Label,
                            Value = txtVal.Parameter7Value
                        });
                    }

                    if (!string.IsNullOrEmpty(labLabel?.Parameter8Label))
                    {
                        group.Values.Add(new GetVisitSummaryResponse.TextLaboratoryListDto
                        {
                            Label = labLabel?.Parameter8Label,
                            Value = txtVal.Parameter8Value
                        });
                    }

                    if (!string.IsNullOrEmpty(labLabel?.Parameter9Label))
                    {
                        group.Values.Add(new GetVisitSummaryResponse.TextLaboratoryListDto
                        {
                            Label = labLabel?.Parameter9Label,
                            Value = txtVal.Parameter9Value
                        });
                    }

                    if (!string.IsNullOrEmpty(labLabel?.Parameter10Label))
                    {
                        group.Values.Add(new GetVisitSummaryResponse.TextLaboratoryListDto
                        {
                            Label = labLabel?.Parameter10Label,
                            Value = txtVal.Parameter10Value
                        });
                    }

                    if (!string.IsNullOrEmpty(labLabel?.Parameter11Label))
                    {
                        group.Values.Add(new GetVisitSummaryResponse.TextLaboratoryListDto
                        {
                            Label = labLabel?.Parameter11Label,
                            Value = txtVal.Parameter11Value
                        });
                    }

                    if (!string.IsNullOrEmpty(labLabel?.Parameter12Label))
                    {
                        group.Values.Add(new GetVisitSummaryResponse.TextLaboratoryListDto
                        {
                            Label = labLabel?.Parameter12Label,
                            Value = txtVal.Parameter12Value
                        });
                    }

                    if (!string.IsNullOrEmpty(labLabel?.Parameter13Label))
                    {
                        group.Values.Add(new GetVisitSummaryResponse.TextLaboratoryListDto
                        {
                            Label = labLabel?.Parameter13Label,
                            Value = txtVal.Parameter13Value
                        });
                    }

                    if (!string.IsNullOrEmpty(labLabel?.Parameter14Label))
                    {
                        group.Values.Add(new GetVisitSummaryResponse.TextLaboratoryListDto
                        {
                            Label = labLabel?.Parameter14Label,
                            Value = txtVal.Parameter14Value
                        });
                    }

                    if (!string.IsNullOrEmpty(labLabel?.Parameter15Label))
                    {
                        group.Values.Add(new GetVisitSummaryResponse.TextLaboratoryListDto
                        {
                            Label = labLabel?.Parameter15Label,
                            Value = txtVal.Parameter15Value
                        });
                    }
                    // The DTO is added even when no parameter passed its check.
                    txtLabs.Add(group);
                }
            }

            // This is assigned on every item, so items with no text results get an empty list
            // rather than null.
            item.TextLaboratories = txtLabs;
        }


        return result;
    }

    /// <summary>
    /// Returns one string per requested id, in the order of ids, with duplicated ids producing
    /// duplicated entries.
    /// </summary>
    public async Task<List<string>> GetImages(int[] ids)
    {
        var images = new List<string>();
        // Only the first page of 50 is requested. Any id the store does not return in that page
        // becomes an empty string below.
        var file = await fileStoreService.GetAsync(new FileStoreGetMedicalFilesModel.Request
        {
            Page = 1,
            PageSize = 50,
            Ids = ids
        });

        foreach (var id in ids)
        {
            // Looking each file up by id, rather than relying on the store's order, keeps the
            // results aligned with the input ids.
            var f = file.List.Find(x => x.Id == id)?.File ?? string.Empty;
            images.Add(f);
        }

        return images;
    }
}
