/*
 * Keeps the paraclinic items a doctor attaches to one prescribe group and reason for reference, as
 * PrescribeGroupParaClinic rows. Each row is told apart by which repo id it fills:
 * TaminParaClinicRepoId or SalamatParaClinicRepoId. Tamin and Salamat each get their own add, get
 * and remove methods, and every query filters on its own id column, so work on one kind never
 * touches rows of the other. An add replaces that kind's list for the doctor, reason and group,
 * creating new repo entries through paraClinicRepoService before linking them. All writes share
 * the scoped context and end with SaveChangesAsync.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ReasonForReference;
using VelraNo.Application.DTOs.Responses.ReasonForReference;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.DoctorReasonForReference;
using VelraNo.Persistence.DataContext;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services
{
    public class PrescribeGroupParaClinicService : IPrescribeGroupParaClinicService, IScopedDependency
    {
        private readonly ApplicationDbContext context;
        private readonly IMapper mapper;
        private readonly IParaClinicRepoService paraClinicRepoService;

        public PrescribeGroupParaClinicService(ApplicationDbContext context, IMapper mapper, IParaClinicRepoService paraClinicRepoService)
        {
            this.context = context;
            this.mapper = mapper;
            this.paraClinicRepoService = paraClinicRepoService;
        }

        public async Task AddTaminParaClinicAsync(CreateTaminPrescribeGroupParaClinicDto request)
        {
            // The TaminParaClinicRepoId filter limits the wipe to Tamin rows, so Salamat rows
            // under the same doctor, reason and group remain.
            var query = context.PrescribeGroupParaClinics.Where(x => x.PrescribeGroupId == request.PrescribeGroupId && x.ReasonForReferenceId == request.ReasonForReferenceId && x.DoctorId == request.DoctorId && x.TaminParaClinicRepoId != null);
            // ExecuteDelete runs in the database right away, apart from the SaveChangesAsync at
            // the end of this method.
            query.ExecuteDelete();

            // Existing repo entries chosen by id become one tracked link each and are saved
            // together with the links made in the loop below.
            var taminParaClinics = request.GetTaminParaclinicList().Select(x => new PrescribeGroupParaClinic
            {
                PrescribeGroupId = request.PrescribeGroupId,
                ReasonForReferenceId = request.ReasonForReferenceId,
                TaminParaClinicRepoId = x,
                DoctorId = request.DoctorId,
            });

            await context.PrescribeGroupParaClinics.AddRangeAsync(taminParaClinics);


            // Each new paraclinic is created in the repo first, because the link needs the id that
            // AddTaminParaClinicAsync returns.
            foreach (var item in request.GetDoctorTaminParaclinic())
            {
                var newTaminDrugId = await paraClinicRepoService.AddTaminParaClinicAsync(item);

                await context.PrescribeGroupParaClinics.AddAsync(new PrescribeGroupParaClinic
                {
                    PrescribeGroupId = request.PrescribeGroupId,
                    ReasonForReferenceId = request.ReasonForReferenceId,
                    TaminParaClinicRepoId = newTaminDrugId,
                    DoctorId = request.DoctorId,
                });

            }

            await context.SaveChangesAsync();
        }

        public async Task<IEnumerable<PrescribeGroupTaminParaclinicResponse>> GetTaminParaClinicsAsync(int doctorId, int? reasonId, int? groupId)
        {
            // The groupId and reasonId nullable arguments are compared as values, null included,
            // and rows that are not Tamin rows are left out before projection.
            return await context.PrescribeGroupParaClinics.AsNoTracking().Include(x => x.TaminParaClinics).Where(x => x.PrescribeGroupId == groupId && x.ReasonForReferenceId == reasonId && x.DoctorId == doctorId && x.TaminParaClinicRepoId != null).ProjectTo<PrescribeGroupTaminParaclinicResponse>(mapper.ConfigurationProvider).ToListAsync();
        }

        public async Task RemoveTaminParaClincAsync(int id)
        {
            var prescribeGroupParaClinic = await context.PrescribeGroupParaClinics.FirstOrDefaultAsync(x => x.Id == id);

            // The null-conditional check sends two cases to the same exception: no row with this
            // id, and a row that exists but is a Salamat row. For example, passing the id of a
            // Salamat row here throws instead of removing it.
            if (prescribeGroupParaClinic?.TaminParaClinicRepoId is null)
            {
                throw new BadRequestException("اطلاعات درخواستی یافت نشد");
            }

            context.PrescribeGroupParaClinics.Remove(prescribeGroupParaClinic);

            // The check above makes sure the Tamin repo id is not null, so Value is safe to read;
            // the repo entry is removed along with the link.
            await paraClinicRepoService.RemoveTaminParaClinicAsync(prescribeGroupParaClinic.TaminParaClinicRepoId.Value);

            await context.SaveChangesAsync();
        }


        public async Task AddSalamatParaClinicAsync(CreateSalamatPrescribeGroupParaClinicDto request)
        {
            // This filter mirrors the Tamin add but uses the Salamat id column, so only Salamat
            // rows for this key are deleted at once.
            var query = context.PrescribeGroupParaClinics.Where(x => x.PrescribeGroupId == request.PrescribeGroupId && x.ReasonForReferenceId == request.ReasonForReferenceId && x.DoctorId == request.DoctorId && x.SalamatParaClinicRepoId != null);
            query.ExecuteDelete();

            var salamatParaClinics = request.GetSalamatParaclinicList().Select(x => new PrescribeGroupParaClinic
            {
                PrescribeGroupId = request.PrescribeGroupId,
                ReasonForReferenceId = request.ReasonForReferenceId,
                SalamatParaClinicRepoId = x,
                DoctorId = request.DoctorId,
            });

            await context.PrescribeGroupParaClinics.AddRangeAsync(salamatParaClinics);


            // New Salamat paraclinics are created through the repo service one by one, and each
            // returned id becomes a new link.
            foreach (var item in request.GetDoctorSalamatParaclinic())
            {
                var newSalamatDrugId = await paraClinicRepoService.AddSalamatParaClinicAsync(item);
                await context.PrescribeGroupParaClinics.AddAsync(new PrescribeGroupParaClinic
                {
                    PrescribeGroupId = request.PrescribeGroupId,
                    ReasonForReferenceId = request.ReasonForReferenceId,
                    SalamatParaClinicRepoId = newSalamatDrugId,
                    DoctorId = request.DoctorId,
                });
            }

            await context.SaveChangesAsync();
        }

        public async Task<IEnumerable<PrescribeGroupSalamatParaclinicResponse>> GetSalamatParaClinicsAsync(int doctorId, int? reasonId, int? groupId)
        {
            // This works like the Tamin read, but keeps only rows that have a Salamat repo id.
            return await context.PrescribeGroupParaClinics.AsNoTracking().Include(x => x.SalamatParaClinics).Where(x => x.PrescribeGroupId == groupId && x.ReasonForReferenceId == reasonId && x.DoctorId == doctorId && x.SalamatParaClinicRepoId != null).ProjectTo<PrescribeGroupSalamatParaclinicResponse>(mapper.ConfigurationProvider).ToListAsync();
        }

        public async Task RemoveSalamatParaClinicsAsync(int id)
        {
            var prescribeGroupParaClinic = await context.PrescribeGroupParaClinics.FirstOrDefaultAsync(x => x.Id == id);

            // The request fails in two cases: the row is missing, or it holds a Tamin item instead
            // of a Salamat one.
            if (prescribeGroupParaClinic?.SalamatParaClinicRepoId is null)
            {
                throw new BadRequestException("اطلاعات درخواستی یافت نشد");
            }

            context.PrescribeGroupParaClinics.Remove(prescribeGroupParaClinic);

            // Here the Salamat repo entry is removed, while the Tamin path removes the Tamin
            // entry.
            await paraClinicRepoService.RemoveSalamatParaClinicAsync(prescribeGroupParaClinic.SalamatParaClinicRepoId.Value);

            await context.SaveChangesAsync();
        }
    }
}
