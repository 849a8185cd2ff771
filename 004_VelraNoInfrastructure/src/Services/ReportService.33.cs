using System.Linq.Expressions;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.License;
using VelraNo.Persistence;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services
{
    public partial class ReportService(ApplicationDbContext dbContext,IGenericUnitOfWork unitOfWork,IGenericRepository genericRepository,
        IMapper mapper,IUserService userService,ApplicationDbContext appDbContext,IGenericQueryUnitOfWork genericQueryUnitOfWork,
        ISalamatService<SimpleTrackingCodeResult> simpleTrackingCodeService,IDoctorService doctorService,
        IGenericQueryRepository genericQueryRepository,
        ILicenseChecker licenseChecker) : IReportService, IScopedDependency
    {
        public async Task<SystemSummaryResponse> GetSystemSummary(GetSystemSummaryParams request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));
            
            var centerInfo= currentUserInfo.GetCenterId();
            
            var queryReception = dbContext.Receptions.FilterCenter(centerInfo).Where(x=>!x.IsDelete).AsNoTracking();
            // Done services are scoped through their reception's clinic and office, not through
            // FilterCenter. Services whose reception is deleted are excluded.
            var queryDoneService = dbContext.DoneServices.Where(x =>
               x.Reception.ClinicId == centerInfo.ClinicId && x.Reception.OfficeId == centerInfo.OfficeId && !x.Reception.IsDelete
            ).AsNoTracking();

            if (request.DoctorId != null)
            {
                queryReception = queryReception.Where(x => x.DoctorId == request.DoctorId.Value);
                // A done service counts when any of its assigned doctors matches the requested
                // doctor, so a service shared by several doctors counts for each of them.
                queryDoneService = queryDoneService.Where(x=>x.DoneServiceUsers.Any(d=>d.DoctorId==request.DoctorId));
            }
            
            SystemSummaryResponse result = new();
            // These counts are awaited one after another because a single DbContext must not run
            // queries at the same time.
            result.TotalReceptions = await queryReception.CountAsync();
            result.TotalDoneServices = await queryDoneService.CountAsync();
            // Patient gender counts are scoped only by center and ignore DoctorId, so they stay
            // the same when a doctor filter is given.
            result.TotalPatients.Male =
                await dbContext.CenterPatients.FilterCenter(centerInfo)
                    .CountAsync(x => x.Patient.User.Gender == (int)Gender.Male);
            
            result.TotalPatients.Female =
                await dbContext.CenterPatients.FilterCenter(centerInfo)
                    .CountAsync(x => x.Patient.User.Gender == (int)Gender.Famale);
            
            // A reception counts as electronic when any one of the three prescription ids is set.
            // This uses the doctor-filtered reception query.
            result.TotalElectronicPrescribe = await queryReception.Where(x => x.EprscId!=null || x.SalamatTrackingCode!=null || x.ParaClinicEprscId!=null).CountAsync();
            
            

            return result;
        }

        /// <summary>
        /// The caller decides the scope of the report, such as center, doctor and dates, through
        /// the query it passes in. This method runs that query several times, once for each
        /// projection below.
        /// </summary>
        public async Task<ReceptionReportMetaData> GetReceptionReport(IQueryable<Reception> query)
        {

            // For paraclinic e-prescriptions (ParaClinicEprscId set), Fee and discount come from
            // the reception itself, and the service, material, tax, paraclinic, doctor, Salamat
            // and clinic shares are forced to 0. Other receptions take these sums from their
            // DoneServices, and DoctorPrice comes from the reception. InCome and ParamedicianPrice
            // are always summed from DoneServices, whatever the reception type.
            var queryTotal = query.Select(x=> new
            {
                HasSalamat = x.SalamatTrackingCode != null,
                IsInForward = x.IsInForward,
                ParentID=x.ForwardId,
                ParamDescription = x.ParamDescription,
                EprscId=x.EprscId,
                Fee = x.ParaClinicEprscId!=null ? x.Fee : x.DoneServices.Sum(d=>d.Price),
                DiscaountPrice= x.ParaClinicEprscId!=null ? x.PaidPrice : x.DoneServices.Sum(d=>d.DiscountPrice),
                ServicePrice = x.ParaClinicEprscId==null ? x.DoneServices.Sum(d => d.ServicePrice):0,
                MaterialPrice = x.ParaClinicEprscId == null ? x.DoneServices.Sum(d => d.MaterialPrice):0,
                TaxPrice = x.ParaClinicEprscId==null ? x.DoneServices.Sum(d => d.TaxPrice):0,
                InCome = x.DoneServices.Sum(d=>(d.Price -(d.MaterialPrice+d.ServicePrice+d.TaxPrice))),
                ParaclinicPrice = x.ParaClinicEprscId==null ? x.DoneServices.Sum(d=>d.ParaclinicPrice):0,
                DoctorPrice = x.ParaClinicEprscId==null ? x.DoctorPrice:0,
                SalamatPrice = x.ParaClinicEprscId==null ? x.DoneServices.Sum(s=>s.SalamatPrice):0,
                ParamedicianPrice = x.DoneServices.Sum(p=>p.TechnicalPrice),
                ClinicPrice = x.ParaClinicEprscId==null ? x.DoneServices.Sum(p=>p.ClinicPrice):0,
                PaidPrice = x.PaidPrice,
                InDebt = x.InDebt,
								ContributionDeCharges =  x.DiscountPrice,

			});
			

			// This is grouped by both tariff and EprscId, so one tariff can produce several rows,
			// one per distinct prescription id. Example: two receptions under tariff "A" with
			// EprscId null and "X" give two rows, each with ReceptionCount 1.
			var resultTotals = await queryTotal
					.GroupBy(x => new { x.ParamDescription, x.EprscId })
				.Select(g=> new
                {
                    paramDescription=g.Key.ParamDescription,
                    EprcId=g.Key.EprscId,
                    hasSalamat = g.Any(x=>x.HasSalamat),
                    Fee = g.Sum(x=>x.Fee).ToRial(),
                    DiscountPrice = g.Sum(x => x.DiscaountPrice).ToRial(),
                    ServicePrice = g.Sum(x => x.ServicePrice).ToRial(),
                    MaterialPrice = g.Sum(x => x.MaterialPrice).ToRial(),
                    TaxPrice = g.Sum(x => x.TaxPrice).ToRial(),
                    InCome = g.Sum(x => x.InCome).ToRial(),
                    ParaclinicSalamatPrice = g.Sum(x => x.ParaclinicPrice).ToRial(),
                    DoctorPrice = g.Sum(x => x.DoctorPrice).ToRial(),
                    SalamatPrice = g.Sum(x => x.SalamatPrice).ToRial(),
                    ParamedicianPrice = g.Sum(x => x.ParamedicianPrice).ToRial(),
                    ClinicPrice = g.Sum(x => x.ClinicPrice).ToRial(),
                    PaidPrice = g.Sum(x => x.PaidPrice).ToRial(),
                    ContributionDeCharge = g.Sum(x => x.ContributionDeCharges).ToRial(),
                    InDebt = g.Sum(x => x.InDebt).ToRial(),
                    ReceptionCount = g.Count(),
                    DoubleReceptionCount = g.Count(x => x.IsInForward && x.ParentID == null),
                    FromDoubleReceptionCount = g.Count(x => x.IsInForward && x.ParentID != null),
                    SalamatReceptionCount = g.Count(x => x.HasSalamat),
                    ElectronicPrescribeCount = g.Count(x => x.EprscId != null)
                }).ToListAsync();


            var receptons = query.Select(x=> new
            {
                IsInForward = x.IsInForward,
                ParentId = x.ForwardId,
                InDebt = x.InDebt,
                ContributionDeCharges = x.DiscountPrice,
                IsEprsc = x.EprscId!=null,
                IsSalamat = x.SalamatTrackingCode!=null,
                ParamDescription=x.ParamDescription,
                Fee = x.Fee,
                DoneServices = x.DoneServices.Select(d=> new
                {
                    Price=d.Price,
                    Servoce = d.ServicePrice,
                    Tax = d.TaxPrice,
                    Material = d.MaterialPrice,
                    Paraclinic = d.ParaclinicPrice,
                    Weage=d.DoctorPrice,
                    SalamatPrice = d.SalamatPrice,
                    ClinicPrice=d.ClinicPrice,
                    ParamedicianPrice = d.TechnicalPrice,
                    PaidPrice = d.DiscountPrice
                }),

                ParaclinicPrice = x.ParaClinicEprscId!=null ? x.Fee : 0
                
            });
            


            // Forwarded receptions (IsInForward true) are left out of these per-tariff sums. The
            // counts in resultTotals still include them.
            var reptonTotalsGroupBySalamat = receptons.Where(x => x.IsInForward != true)
                .GroupBy(x => new { x.ParamDescription, x.IsEprsc }).Select(x => new
                {
                    ParamDescription = x.Key.ParamDescription,
                    IsEprsc = x.Key.IsEprsc,
                    Fee = x.Sum(x => x.Fee),
                    Servoce = x.Sum(x => x.DoneServices.Sum(d => d.Servoce)),
                    ParaclinicPrice = x.Sum(x=>x.ParaclinicPrice),
                    Tax = x.Sum(x => x.DoneServices.Sum(d => d.Tax)),
                    Material = x.Sum(x => x.DoneServices.Sum(d => d.Material)),
                    Price=x.Sum(x => x.DoneServices.Sum(d => d.Price)),
                    Paraclinic = x.Sum(x => x.DoneServices.Sum(d => d.Paraclinic)),
                    Weage = x.Sum(x => x.DoneServices.Sum(d => d.Weage)),
                    SalamatPrice = x.Sum(x => x.DoneServices.Sum(d => d.SalamatPrice)),
                    ParamedicianPrice = x.Sum(x => x.DoneServices.Sum(d => d.ParamedicianPrice)),
                    ClinicPrice = x.Sum(x => x.DoneServices.Sum(d => d.ClinicPrice)),
                    PaidPrice = x.Sum(x => x.DoneServices.Sum(d => d.PaidPrice)),
                    
                });

            
			var reptondoneServiceTotalGroupBySalamat = 
					
					
				reptonTotalsGroupBySalamat;
            


			// This materializes the grouped query, which sends the DoneServices sums to the
			// database in one round trip.
			var resultDoneService = reptondoneServiceTotalGroupBySalamat.ToList();




			// eprscPrice adds up the Fee of rows that have a prescription id. It is already
			// converted with ToRial here and is converted again where it is used.
			var eprscPrice = resultTotals.Where(x => x.EprcId != null).Select(x=>x.Fee).Sum();
			var totalReceptionCounts = new List<dz<bool, bool, int?, string,long>>();

            // This streams the receptions through ForEachAsync and counts them per
            // ParamDescription on the client. The lambda changes a local list, so its body must
            // stay synchronous and must not run in parallel.
            await query.Select(x => new
            {
				HasSalamat = x.SalamatTrackingCode!=null,
				EprscId = x.EprscId,
				Weage = x.DoctorPrice,
				TypeParamCode = x.ParamDescription
			}).ForEachAsync(x =>
				{

					// The running count for this tariff is read before the old entry is removed,
					// so the new entry carries the previous count plus one. If a tariff has no
					// entry yet, the count starts from 0 and becomes 1.
					var resultTypeCount = totalReceptionCounts.FirstOrDefault(c =>
								(c.Field2 == x.TypeParamCode))?.Field5 ?? 0;

					// This removes every entry with the same ParamDescription, so the list ends
					// with exactly one entry per tariff. Example: three receptions under tariff
					// "A" leave one entry with Field5 = 3.
					totalReceptionCounts.RemoveAll(c =>
							(c.Field2 == x.TypeParamCode));
					// Only the HasSalamat flag of the last reception seen for a tariff is kept in
					// Field1. The other flag is always false, and the int field is always null
					// here.
					totalReceptionCounts.Add(dz.Create(x.HasSalamat,false,(int?)null, x.TypeParamCode, ++resultTypeCount));

				});


            // Only groups without an e-prescription are kept here. Each decimal sum is cast to
            // long, so any fractional part is truncated before it is totaled.
            var resultSalamats =
					resultDoneService.Where(x => Convert.ToBoolean(x.IsEprsc) == false)
                    .Select(x=> new
                    {
						fee = (long)x.Fee,
                        servicePrice = (long) x.Servoce,
                        tax = (long) x.Tax,
                        material=(long) x.Material,
                        price = (long) x.Price,
                        paraclinic = (long) x.ParaclinicPrice,
                        doctorPrice = (long) x.Weage,
                        salamatPrice = (long) x.SalamatPrice,
                        paramedic = (long) x.ParamedicianPrice,
                        clinic = (long) x.ClinicPrice,
                        paidPrice = (long) x.PaidPrice,
                        typeParamCode = x.ParamDescription
                    }).ToList();

            // This gives per-tariff fee totals over the groups without an e-prescription. The
            // Salamat summary row adds them up into Price.
            var resultSalamatTotals = resultSalamats.GroupBy(x => x.typeParamCode)
                .Select(x => new { x.Key, Sum = x.Sum(z => z.fee) });



			// Each tariff keeps one entry here, so summing Field5 gives the total number of
			// receptions, the same figure as the count of the query.
			var resultRecption = totalReceptionCounts.Select(x => new
			{
				x.Field2,
				x.Field1,
				x.Field5
			}).ToList();






			// Totals covers every group. ElectronicPrescribe covers only groups with a
			// prescription id. In Summary, the money figures come from the groups without an
			// e-prescription, while the count, debt and contribution fields come from every group.
			var result = new ReceptionReportMetaData()
            {
                Totals = new BaseReportTotalsResponse()
                {
                    Type = "تعرفه",
                    EprcsFee = (long) eprscPrice.ToRial(),
                    
                    Fee = (long) resultTotals.Sum(x=>x.Fee).ToRial(),
                    ServicePrice = (long) resultTotals.Sum(x=>x.ServicePrice).ToRial(),
                    TaxPrice =(long)resultTotals.Sum(x=>x.TaxPrice).ToRial(),
                    MaterialPrice = (long)resultTotals.Sum(x=>x.MaterialPrice).ToRial(),
                    ParaclinicPrice = (long)resultTotals.Sum(x=>x.ParaclinicSalamatPrice).ToRial(),
                    DoctorPrice = (long)resultTotals.Sum(x=>x.DoctorPrice).ToRial(),
                    SalamatPrice = (long) resultTotals.Sum(x=>x.SalamatPrice).ToRial(),
                    ParamedicianPrice = (long) resultTotals.Sum(x=>x.ParamedicianPrice).ToRial(),
                    ClinicPrice = (long) resultTotals.Sum(x=>x.ClinicPrice).ToRial(),
                    DiscountPrice = (long) resultTotals.Sum(x=>x.DiscountPrice).ToRial(),
                    PaidPrice = (long) resultTotals.Sum(x=>x.PaidPrice).ToRial(),
                    ContributionDeCharge = (long) resultTotals.Sum(x=>x.ContributionDeCharge).ToRial(),
                    InDebt = (long) resultTotals.Sum(x=>x.InDebt).ToRial(),

                    ReceptionCounts = resultRecption.Sum(x=>x.Field5),
                    DoubleReceptionCounts = resultTotals.Sum(x => x.DoubleReceptionCount),
                    FromDoubleReceptionCounts = resultTotals.Sum(x => x.FromDoubleReceptionCount),
                    SalamatReceptionCounts = resultTotals.Sum(x => x.SalamatReceptionCount),
                    ElectronicPrescribeCounts = resultTotals.Sum(x => x.ElectronicPrescribeCount)
                },
                ParamDescriptionTitles = resultTotals.Select(x=>x.paramDescription)
                    .ToList() ,
                ElectronicPrescribe = new BaseReportTotalsResponse()
                {
                    Type = "نسخ الکترونیک",
                    EprcsFee = (long) resultTotals.Where(x=>x.EprcId!=null).Sum(x=>x.Fee).ToRial(),
                    
                    Fee = (long) resultTotals.Where(x=>x.EprcId!=null).Sum(x=>x.Fee).ToRial(),
                    ServicePrice = (long) resultTotals.Where(x=>x.EprcId!=null).Sum(x=>x.ServicePrice).ToRial(),
                    TaxPrice =(long)resultTotals.Where(x=>x.EprcId!=null).Sum(x=>x.TaxPrice).ToRial(),
                    MaterialPrice = (long)resultTotals.Where(x=>x.EprcId!=null).Sum(x=>x.MaterialPrice).ToRial(),
                    ParaclinicPrice = (long)resultTotals.Where(x=>x.EprcId!=null).Sum(x=>x.ParaclinicSalamatPrice).ToRial(),
                    DoctorPrice = (long)resultTotals.Where(x=>x.EprcId!=null).Sum(x=>x.DoctorPrice).ToRial(),
                    SalamatPrice = (long) resultTotals.Where(x=>x.EprcId!=null).Sum(x=>x.SalamatPrice).ToRial(),
                    ParamedicianPrice = (long) resultTotals.Where(x=>x.EprcId!=null).Sum(x=>x.ParamedicianPrice).ToRial(),
                    ClinicPrice = (long) resultTotals.Where(x=>x.EprcId!=null).Sum(x=>x.ClinicPrice).ToRial(),
                    DiscountPrice = (long) resultTotals.Where(x=>x.EprcId!=null).Sum(x=>x.DiscountPrice).ToRial(),
                    PaidPrice = (long) resultTotals.Where(x=>x.EprcId!=null).Sum(x=>x.PaidPrice).ToRial(),
                    ContributionDeCharge = (long) resultTotals.Where(x=>x.EprcId!=null).Sum(x=>x.ContributionDeCharge).ToRial(),
                    InDebt = (long) resultTotals.Where(x=>x.EprcId!=null).Sum(x=>x.InDebt).ToRial(),

                    ReceptionCounts = resultTotals.Where(x=>x.EprcId!=null).Sum(x=>x.ReceptionCount),
                    DoubleReceptionCounts = resultTotals.Where(x=>x.EprcId!=null).Sum(x=>x.DoubleReceptionCount),
                    FromDoubleReceptionCounts = resultTotals.Where(x=>x.EprcId!=null).Sum(x=>x.FromDoubleReceptionCount),
                        SalamatReceptionCounts = resultTotals.Where(x=>x.EprcId!=null).Sum(x=>x.SalamatReceptionCount),
                        ElectronicPrescribeCounts = resultTotals.Where(x=>x.EprcId!=null).Sum(x=>x.ElectronicPrescribeCount),
                    },
                 Summary = new List<BaseReportTotalsResponse>()
{
    new BaseReportTotalsResponse()
    {
        // In this row only Fee and EprcsFee go through ToRial. The other money fields take the raw
        // long sums.
        Type = "تعرفه",
        EprcsFee =(long) eprscPrice.ToRial(),

        Fee = (long) resultSalamats.Sum(x => x.fee).ToRial(),
        ServicePrice = (long) resultSalamats.Sum(x => x.servicePrice),
        TaxPrice = (long) resultSalamats.Sum(x => x.tax),
        MaterialPrice = (long) resultSalamats.Sum(x => x.material),
        ParaclinicPrice = (long) resultSalamats.Sum(x => x.paraclinic),
        DoctorPrice = (long) resultSalamats.Sum(x => x.doctorPrice),
        SalamatPrice = (long) resultSalamats.Sum(x => x.salamatPrice),
        ParamedicianPrice = (long) resultSalamats.Sum(x => x.paramedic),
        ClinicPrice = (long) resultSalamats.Sum(x => x.clinic),
        DiscountPrice = (long) resultSalamats.Sum(x => x.price),
        PaidPrice = (long) resultSalamats.Sum(x => x.paidPrice),
        ContributionDeCharge = (long) resultTotals.Sum(x=>x.ContributionDeCharge).ToRial(),
        InDebt = (long) resultTotals.Sum(x=>x.InDebt).ToRial(),
        ReceptionCounts = resultRecption.Sum(x=>x.Field5),
        DoubleReceptionCounts = resultTotals.Sum(x => x.DoubleReceptionCount),
        FromDoubleReceptionCounts = resultTotals.Sum(x => x.FromDoubleReceptionCount),
        SalamatReceptionCounts = resultTotals.Sum(x => x.SalamatReceptionCount),
        ElectronicPrescribeCounts = resultTotals.Sum(x => x.ElectronicPrescribeCount)
    },
    new BaseReportTotalsResponse()
    {
        Type = "سلامت",
        EprcsFee =(long) eprscPrice.ToRial(),
        Price = (long) resultSalamatTotals.Sum(x => x.Sum),
        Fee = (long) resultSalamats.Sum(x => x.fee).ToRial(),
        ServicePrice = (long) resultSalamats.Sum(x => x.servicePrice).ToRial(),
        TaxPrice = (long) resultSalamats.Sum(x => x.tax).ToRial(),
        MaterialPrice = (long) resultSalamats.Sum(x => x.material ).ToRial(),
        ParaclinicPrice = (long) resultSalamats.Sum(x => x.paraclinic).ToRial(),
        DoctorPrice = (long) resultSalamats.Sum(x => x.doctorPrice).ToRial(),
        SalamatPrice = (long) resultSalamats.Sum(x => x.salamatPrice).ToRial(),
        ParamedicianPrice = (long) resultSalamats.Sum(x => x.paramedic).ToRial(),
        ClinicPrice = (long) resultSalamats.Sum(x => x.clinic).ToRial(),
        DiscountPrice = (long) resultSalamats.Sum(x => x.price).ToRial(),
        PaidPrice = (long) resultSalamats.Sum(x => x.paidPrice).ToRial(),
        ContributionDeCharge = (long) resultTotals.Sum(x=>x.ContributionDeCharge).ToRial(),
        InDebt = (long) resultTotals.Sum(x=>x.InDebt).ToRial(),
        ReceptionCounts = resultRecption.Sum(x=>x.Field5),
        DoubleReceptionCounts = resultTotals.Sum(x => x.DoubleReceptionCount),
        FromDoubleReceptionCounts = resultTotals.Sum(x => x.FromDoubleReceptionCount),
        SalamatReceptionCounts = resultTotals.Sum(x => x.SalamatReceptionCount),
        ElectronicPrescribeCounts = resultTotals.Sum(x => x.ElectronicPrescribeCount)
    }
}

                
            };


            return result;
        }
        
    }
}
