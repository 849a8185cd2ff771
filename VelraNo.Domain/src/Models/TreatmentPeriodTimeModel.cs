/*
 * Record holding a patient's name, national code, paid amount and a done-services list; the list
 * stays mutable.
 */
using System.Collections.Generic;

namespace VelraNo.Domain.Models
{
    public record TreatmentPeriodTimeModel(
        string PatientFullName,
        string PatientNationalCode,
        long Paid,
        List<DoneServiceModel> DoneServices);
}
