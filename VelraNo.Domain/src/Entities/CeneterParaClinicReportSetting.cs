/*
 * A center's number of report preparation days for one module.
 */
using VelraNo.Shared;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities
{
    public class CeneterParaClinicReportSetting : BaseCenterEntity
    {
        public AppEnums.SpecializedDoctorModules Module { get; set; }
        public int NumberOfReportPreparationDay { get; set; }
        /// <summary>
        /// Recomputed on each read from local time: 3 days read on the 10th gives the 13th.
        /// </summary>
        public DateTime PreparationDate => DateTime.Now.AddDays(NumberOfReportPreparationDay);
    }
}
