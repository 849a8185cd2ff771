/*
 * Keeps the drug list that a doctor attaches to one prescribe group and reason for reference, as
 * PrescribeGroupDrug rows that point at Salamat drug repo entries. AddAsync replaces the whole
 * Salamat list for a doctor, reason and group: it clears the old links, relinks the drugs chosen
 * by id, and creates new repo drugs through drugRepoService before linking them. GetAsync reads
 * the links back for the same key, and RemoveAsync deletes one link together with its repo drug.
 * Every write goes through the shared scoped ApplicationDbContext and ends with SaveChangesAsync.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ReasonForReference;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.DoctorReasonForReference;
using VelraNo.Persistence.DataContext;
using VelraNo.Application.Contracts.Services;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services
{
    public class PrescribeGroupDrugService : IPrescribeGroupDrugService, IScopedDependency
    {
        private ApplicationDbContext context;
        private readonly IMapper mapper;
        private readonly IDrugRepoService drugRepoService;



        public PrescribeGroupDrugService(ApplicationDbContext context, IMapper mapper, IDrugRepoService drugRepoService)
        {
            this.context = context;
            this.mapper = mapper;
            this.drugRepoService = drugRepoService;
        }

        public async Task AddAsync(CreatePrescribeGroupDrugDto request)
        {
            // Only links that carry a Salamat drug id are selected, so rows for this doctor,
            // reason and group with a null SalamatDrugRepoId are left alone.
            var query = context.PrescribeGroupDrugs.Where(x => x.PrescribeGroupId == request.PrescribeGroupId && x.ReasonForReferenceId == request.ReasonForReferenceId && x.DoctorId == request.DoctorId && x.SalamatDrugRepoId != null);
            // ExecuteDelete runs the delete in the database at once and does not wait for
            // SaveChangesAsync, so the old links are already gone even if a later step throws.
            query.ExecuteDelete();
            var salamatDrug = request.GetSalamatDrugList();

            var SalamatDrugs = salamatDrug.Select(x => new PrescribeGroupDrug
            {
                SalamatDrugRepoId = x,
                PrescribeGroupId = request.PrescribeGroupId,
                ReasonForReferenceId = request.ReasonForReferenceId,
                DoctorId = request.DoctorId,
            });

            await context.PrescribeGroupDrugs.AddRangeAsync(SalamatDrugs);

            // Drugs that are not yet in the repo are created one at a time, and the id each call
            // returns is linked straight away, so a request that names two new drugs adds two repo
            // drugs and two links.
            foreach (var item in request.GetListSalamatDrugDto())
            {
                var newSalamatDrugId = await drugRepoService.AddSalamatDrugAsync(item);
                await context.PrescribeGroupDrugs.AddAsync(new PrescribeGroupDrug
                {
                    SalamatDrugRepoId = newSalamatDrugId,
                    PrescribeGroupId = request.PrescribeGroupId,
                    ReasonForReferenceId = request.ReasonForReferenceId,
                    DoctorId = request.DoctorId,
                });

            }

            // One save writes both the id-based links and the links to the new drugs.
            await context.SaveChangesAsync();
        }

        public async Task<IEnumerable<PrescribeGroupDrugResponse>> GetAsync(int doctorId, int? reasonId, int? groupId)
        {
            // reasonId and groupId are matched exactly, null included, not used as wildcards, and
            // rows without a Salamat drug are left out of the result.
            return await context.PrescribeGroupDrugs.AsNoTracking().Where(x => x.ReasonForReferenceId == reasonId && x.PrescribeGroupId == groupId && x.DoctorId == doctorId && x.SalamatDrugRepoId != null).ProjectTo<PrescribeGroupDrugResponse>(mapper.ConfigurationProvider).ToListAsync();
        }

        public async Task RemoveAsync(int id)
        {
            var prescribeGroup = await context.PrescribeGroupDrugs.FirstOrDefaultAsync(x => x.Id == id);

            if (prescribeGroup is null)
            {
                throw new BadRequestException("اطلاعات درخواستی یافت نشد");
            }

            context.PrescribeGroupDrugs.Remove(prescribeGroup);

            // A link with no repo drug is removed by itself; otherwise its Salamat repo drug is
            // removed with it, before the save that follows.
            if (prescribeGroup.SalamatDrugRepoId is not null)
            {
                await drugRepoService.RemoveSalamatDrugAsync(prescribeGroup.SalamatDrugRepoId.Value);
            }


            await context.SaveChangesAsync();
        }
    }
}
