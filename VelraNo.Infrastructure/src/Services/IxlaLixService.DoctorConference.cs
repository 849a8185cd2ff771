/*
 * Builds, for each doctor returned by GetFreeCenterAsync, a tree of centers and departments where
 * that doctor can be booked. For each center from GetNotFreeCenterAsync and each of its
 * departments, it keeps the department if a service list was found or if either free-time lookup
 * returned entries. A center is kept only if at least one of its departments was kept. Every await
 * runs in turn, so the number of lookups grows with doctors × centers × departments.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using VelraNo.Application.DTOs.Requests.IxlaLix;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.Helpers;
using VelraNo.Services.Dto.Requests;
using VelraNo.Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Infrastructure.Services;

public partial class IxlaLixService : IIxlaLixService, IScopedDependency
{
    #region reservetime

    /// <summary>
    /// Returns one entry per doctor, in the order GetFreeCenterAsync yields them, including doctors
    /// whose ServiceCenters list ends up empty.
    /// </summary>
    public async Task<IReadOnlyCollection<GetDoctorsForIxlaLix>> GetDoctorConferenceAsync()
    {
        var listresult = new List<GetDoctorsForIxlaLix>();
        var result = await GetFreeCenterAsync();

        foreach (var item in result)
        {
            // Centers are looked up per doctor by mobile number and CodeMeli, so the same center
            // may be fetched again for other doctors.
            var centers = await GetNotFreeCenterAsync(item.MobileNumber, item.CodeMeli);
            var listcenter = new List<DoctorCenterResponse>();

            foreach (var center in centers)
            {
                var centerdepasrtments = await GetDepartmentsForSiteCenterAsync(center.Code);
                int counterdepartment = 0;

                var listcenterdepasrtments = new List<DoctorCenterDepartmentResponse>();

                foreach (var centerdepasrtment in centerdepasrtments)
                {
                    // The department code is passed only for calendar type "p"; for any other type
                    // this lookup runs with null in its place.
                    var freetimes = await GetFreeTimeForGetPossibleServices(item.CodeMeli, item.ApplicationsDictionariesCalendarTypeKey ?? 0,
                       null,
                      item.ApplicationsDictionariesCalendarType == "p" ? centerdepasrtment.Code : null);

                    // Null calendar type and key are turned into "" and 0 before the second
                    // free-time lookup.
                    var freetimes2 = await GetFreeTime(item.CodeMeli, item.ApplicationsDictionariesCalendarType ?? "", item.ApplicationsDictionariesCalendarTypeKey ?? 0,
                      centerdepasrtment.Code);


                    var listsercives = new List<DoctorServiceDto>();
                    // Only department 71 gets a service list: type "s" uses the conference
                    // services and type "p" the normal ones. Any other case leaves the list empty,
                    // so the free-time check below decides.
                    if (centerdepasrtment.Code == 71 && item.ApplicationsDictionariesCalendarType == "s")
                        listsercives = await GetDoctorConferenceServiceAsync(item.CodeMeli ?? 0);

                    if (centerdepasrtment.Code == 71 && item.ApplicationsDictionariesCalendarType == "p")
                        listsercives = await GetDoctorNormalServiceAsync(item.CodeMeli ?? 0);


                    // A department with services is kept with DoctorServices filled, whatever the
                    // free-time results were.
                    if (listsercives != null && listsercives.Count != 0)
                    {
                        listcenterdepasrtments.Add(new DoctorCenterDepartmentResponse()
                        {
                            CenterName = center.FullName,
                            CenterCode = center.Code,
                            DepartmentName = centerdepasrtment.Title,
                            DepartmentCode = centerdepasrtment.Code,
                            DoctorServices = listsercives,
                        });

                        counterdepartment += 1;
                    }
                    else
                    {
                        // Without services, one non-empty free-time result is enough to keep the
                        // department, but DoctorServices is not set.
                        if ((freetimes != null && freetimes.Count != 0) || (freetimes2 != null && freetimes2.Count != 0))
                        {
                            listcenterdepasrtments.Add(new DoctorCenterDepartmentResponse()
                            {
                                CenterName = center.FullName,
                                CenterCode = center.Code,
                                DepartmentName = centerdepasrtment.Title,
                                DepartmentCode = centerdepasrtment.Code,
                            }); counterdepartment += 1;
                        }
                    }

                }
                // counterdepartment rises once per kept department, so it is zero exactly when
                // listcenterdepasrtments is empty. For example, two departments with no services
                // and no free times leave the center out.
                if (counterdepartment > 0)
                    listcenter.Add(new DoctorCenterResponse() { CenterName = center.FullName, CenterCode = center.Code, Services = listcenterdepasrtments });
            }
            listresult.Add(new GetDoctorsForIxlaLix()
            {
                CodeMeli = item.CodeMeli,
                FullName = item.FullName,
                Picture = item.Picture,
                ApplicationsDictionariesCalendarType = item.ApplicationsDictionariesCalendarType,
                ServiceCenters = listcenter,
            });

        }
        return listresult;



    }
    #endregion
}
