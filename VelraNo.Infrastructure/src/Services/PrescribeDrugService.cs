/*
 * Validates, stores, replaces, reads, deletes and summarises the drugs prescribed for a reception,
 * working directly on the EF Core context. Adding checks each drug's consumption values against
 * the constant tables for its insurance and records an audit entry through the log service after
 * saving. Updating deletes the reception's existing drugs and then reuses the add path, so both
 * share one validation and save flow. The summary method derives each drug's most common settings
 * from a doctor's past prescriptions.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Requests.PrescribeDrug;
using VelraNo.Application.DTOs.Responses.PrescribeDrugs;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.Salamat;
using VelraNo.Application.ExternalServices.Tamin;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public class PrescribeDrugService : IPrescribeDrugService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly IAlbenorLogService _log;

    public PrescribeDrugService(ApplicationDbContext context, IMapper mapper, IAlbenorLogService log)
    {
        _context = context;
        _mapper = mapper;
        _log = log;
    }

    public async Task AddAsync(AddPrescribeDrugDto addPrescribeDrugDto)
    {
        Ensure.ArgumentNotNull(addPrescribeDrugDto, nameof(addPrescribeDrugDto));

        // A null or empty drug list is rejected before any database access.
        if (addPrescribeDrugDto.Drugs?.Any() != true)
        {
            throw new BadRequestException("لیست دارو های تجویز شده نمی تواند خالی باشد");
        }

        // The reception is loaded through the tracked context, so the reason assignment further
        // down is persisted by the same save.
        var reception = await _context.Receptions.FindAsync(addPrescribeDrugDto.ReceptionId);
        if (reception == null)
        {
            throw new BadRequestException("اطلاعات پذیرش یافت نشد");
        }

        foreach (var drug in addPrescribeDrugDto.Drugs)
        {
            // Only the three listed insurances are checked; drugs with any other insurance id pass
            // through without validation.
            switch ((Insurances)drug.InsuranceId)
            {
                case Insurances.Tamin:
                case Insurances.Bazrsi:

                    // For these insurances, consumption must parse as an integer that is a key of
                    // NumberOfPeriods. For example, "abc" fails the parse, and "7" passes only if
                    // 7 is a key.
                    if (!int.TryParse(drug.Consumption, out var cInt) ||
                        TaminConstants.NumberOfPeriods.All(x => x.Key != cInt))
                    {
                        throw new BadRequestException(
                            $"مقدار {drug.Consumption} برای میزان مصرف مجاز نمی باشد");
                    }

                    if (!int.TryParse(drug.ConsumptionInstruction, out var cInst) ||
                        TaminConstants.Instructions.All(x => x.Key != cInst))
                        throw new BadRequestException(
                            $"مقدار {drug.ConsumptionInstruction} برای نحوه مصرف مجاز نمی باشد");


                    break;
                case Insurances.Salamat:

                    // A format of "o" in any letter case skips both checks. Otherwise consumption
                    // must equal a value in the size list for the lowercased format, and the
                    // instruction must equal a key of the instruction table, compared as strings.
                    if (drug.Format?.ToLower() != "o")
                    {
                        if (!SalamatConstants.GetAllConsumeSizesV2().TryGetValue(drug.Format?.ToLower(),
                                out var sizes)
                            || sizes.All(x => x.Value != drug.Consumption))
                        {
                            throw new BadRequestException(
                                $"مقدار {drug.Consumption} برای میزان مصرف مجاز نمی باشد");
                        }

                        if (SalamatConstants.GetConsumeInstruction().All(x => x.Key != drug.ConsumptionInstruction))
                            throw new BadRequestException(
                                $"مقدار {drug.ConsumptionInstruction} برای نحوه مصرف مجاز نمی باشد");
                    }

                    break;
            }
        }


        if (addPrescribeDrugDto.ReasonForReferenceId != null)
        {
            // AllAsync is true when no row has this id, including when the table is empty, which
            // rejects the request.
            if (await _context.ReasonForReferences.AllAsync(x => x.Id != addPrescribeDrugDto.ReasonForReferenceId))
            {
                throw new BadRequestException("کد علت مراجعه صحیح نمی باشد");
            }

            reception.UsedReasonForReferenceIdForPrescribeDrug = addPrescribeDrugDto.ReasonForReferenceId;
        }

        var prescribedDrugs = _mapper.Map<List<PrescribedDrug>>(addPrescribeDrugDto.Drugs);
        // Every mapped drug gets the request's reception id, whatever the mapping produced.
        prescribedDrugs.ForEach(i => { i.ReceptionId = addPrescribeDrugDto.ReceptionId; });
        await _context.PrescribedDrugs.AddRangeAsync(prescribedDrugs);

        // One save commits the reception's reason id and the new drugs together; the log entry is
        // written only after it succeeds.
        await _context.SaveChangesAsync();


        await _log.AddLogsAsync(new AddLogDto
        {
            LogType = PrilalorLogType.AddDrugElectronicPrescribe,
            ReceptionId = addPrescribeDrugDto.ReceptionId,
            PatientId = reception.PatientId,
            DoctorId = addPrescribeDrugDto.DoctorId,
            ClinicId = addPrescribeDrugDto.ClinicId,
            OfficeId = addPrescribeDrugDto.OfficeId
        });
    }

    public async Task UpdateAsync(AddPrescribeDrugDto updatePrescribeDrugDto)
    {
        Ensure.ArgumentNotNull(updatePrescribeDrugDto, nameof(updatePrescribeDrugDto));

        var drugs = await _context.PrescribedDrugs.Where(x => x.ReceptionId == updatePrescribeDrugDto.ReceptionId)
            .ToListAsync();
        // RemoveRange only marks the rows as deleted. If validation inside AddAsync throws, this
        // call saves nothing; otherwise AddAsync's save commits the deletions and insertions
        // together.
        _context.PrescribedDrugs.RemoveRange(drugs);
        
        if (updatePrescribeDrugDto.Drugs?.Any() == true)
        {
            await AddAsync(updatePrescribeDrugDto);
        }
        
        // With an empty or null list, this save commits the deletions alone. After AddAsync has
        // run, there is nothing left pending for it to save.
        await _context.SaveChangesAsync();
    }
    
    public async Task<IEnumerable<PrescribeDrugForResponse>> GetAsync(int receptionId)
    {
        // Read-only query; a reception with no drugs yields an empty sequence.
        var drugs = await _context.PrescribedDrugs.AsNoTracking().Where(x => x.ReceptionId == receptionId)
            .ToListAsync();
        return _mapper.Map<IEnumerable<PrescribeDrugForResponse>>(drugs);
    }

    public async Task DeleteAsync(Application.DTOs.Requests.Center.DeleteCenterObject id)
    {
        // Looks up by primary key taken from the request object's Id; a missing row is reported as
        // a bad request.
        var model = await _context.PrescribedDrugs.FindAsync(id.Id);
        if (model == null)
        {
            throw new BadRequestException("اطلاعات داروی تجویز شده یافت نشد");
        }
        

        _context.PrescribedDrugs.Remove(model);
        await _context.SaveChangesAsync();
        
        // The log is written after the delete is saved, using values still held by the removed
        // entity. The patient id is queried from the reception and falls back to the default value
        // if that reception no longer exists.
        await _log.AddLogsAsync(new AddLogDto()
        {
            LogType = PrilalorLogType.DeleteDrugElectronicPrescribe,
            ReceptionId = model.ReceptionId,
            PatientId = await _context.Receptions.Where(x => x.Id == model.ReceptionId).Select(x => x.PatientId)
                .FirstOrDefaultAsync(),
            ClinicId = id.ClinicId,
            OfficeId = id.OfficeId,
            Description =$"Insurance :{model.InsuranceId}"
        });
    }
    
    public async Task<IEnumerable<PrescribeDrugForResponse>> HighlyUsedDrugs(int doctorId)
    {
        // Only drugs that have both a reception and an insurance, and whose reception belongs to
        // this doctor, count toward the summary.
        var data =  await _context.PrescribedDrugs.Where(x => x.ReceptionId != null && x.InsuranceId != null 
                                                              && x.Reception.DoctorId == doctorId)
            .Select(x=> new PrescribeDrugForResponse
           {
               Id = x.Id,
               InsuranceId = x.InsuranceId.Value,
               CheckCode = x.CheckCode,
               Comment = x.Comment,
               Consumption = x.Consumption,
               ConsumptionInstruction = x.ConsumptionInstruction,
               Count = x.Count,
               DrugTitle = x.DrugTitle,
               Format = x.Format,
               NationalNumber = x.NationalNumber,
               ReceptionId = x.ReceptionId.Value,
               Usage = x.Usage,
               GenericCode = x.GenericCode,
               SrvCode = x.SrvCode,
           }).AsNoTracking().ToListAsync();
       var groupedList = data.GroupBy(x => x.NationalNumber).ToList();
       // DistinctBy keeps the first row seen for each national number; these rows are the output,
       // and the loop overwrites their fields in place.
       var distinctList = data.DistinctBy(x => x.NationalNumber).ToList();
        
        foreach (var item in groupedList)
        {
            // Each field takes its most frequent value within the drug's rows, and a tie goes to
            // the value seen first. For example, counts 2, 3, 2 give 2.
            var count = item.GroupBy(x => x.Count).MaxBy(x => x.Count())?.FirstOrDefault()?.Count ?? 0;
            var consumption = item.GroupBy(x => x.Consumption).MaxBy(x => x.Count())?.FirstOrDefault()?.Consumption;
            var consumptionInstruction = item.GroupBy(x => x.ConsumptionInstruction).MaxBy(x => x.Count())?.FirstOrDefault()?.ConsumptionInstruction;
            var usage = item.GroupBy(x => x.Usage).MaxBy(x => x.Count())?.FirstOrDefault()?.Usage;
            var srvCode= item.GroupBy(x => x.SrvCode).MaxBy(x => x.Count())?.FirstOrDefault()?.SrvCode;
            var genericCode= item.GroupBy(x => x.GenericCode).MaxBy(x => x.Count())?.FirstOrDefault()?.GenericCode;
            
            // A matching row always exists, because every group key comes from the same data as
            // the distinct list.
            var row = distinctList.FirstOrDefault(x => x.NationalNumber == item.Key);
            row.Count = count;
            row.Consumption = consumption;
            row.ConsumptionInstruction = consumptionInstruction;
            row.Usage = usage;
            row.SrvCode = srvCode;
            row.GenericCode = genericCode;
        }

        // Returns one row per national number, in first-seen order, without sorting by frequency
        // or limiting the number of rows.
        return distinctList;
    }
}
