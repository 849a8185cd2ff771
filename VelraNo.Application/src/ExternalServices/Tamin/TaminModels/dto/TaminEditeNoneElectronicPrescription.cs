/*
 * Edit request types: EditTaminPrescriptionDto carries identifiers, an otpCode and a list of
 * EditTaminDrugLatest items. Both that class and EditTaminParaClinicLatest point each line to a
 * nested Service, which itself nests ServiceType and ParTarefGroup. As a result, a code, type and
 * group travel as small objects rather than flat strings.
 */
using VelraNo.Application.ExternalServices.Tamin.TaminModels.dto;
using System.Collections.Generic;

namespace VelraNo.Application.ExternalServices.Tamin.TaminModels.dto
{
    public class EditTaminPrescriptionDto
    {
        public string Eprscid { get; set; }
        public string docId { get; set; }
        public string otpCode { get; set; }
        public List<EditTaminDrugLatest> updateModel { get; set; } = new();
    }

    public class EditTaminDrugLatest
    {
        public Service srvId { get; set; }
        public int srvQty { get; set; }
        /// <summary>
        /// Amount and instruction are wrapper objects holding only an integer id each, giving a
        /// nested shape rather than a bare number.
        /// </summary>
        public TbDrugAmount timesAday { get; set; }
        public DrugInstruction drugInstruction { get; set; }
        public string dose { get; set; }
        public string Repeat { get; set; }
        public string dateDo { get; set; }
        /// <summary>
        /// Nullable, so an omitted value stays null rather than 0.
        /// </summary>
        public int? referenceStatus { get; set; }
    }

    public class EditTaminParaClinicLatest
{
    public Service srvId { get; set; }
    public int srvQty { get; set; }
    public string dose { get; set; }
    public string illnessId { get; set; }
    public string planId { get; set; }
    public string dateDo { get; set; }
    public int? referenceStatus { get; set; }
    /// <summary>
    /// Kept as a string rather than a bool, so its accepted values are whatever text the caller
    /// sets.
    /// </summary>
    public string isDentalService { get; set; }
}

    public class Service
    {
        public string srvCode { get; set; }
        public ServiceType srvType { get; set; }
        public ParTarefGroup parTarefGrp { get; set; }
    }

    public class ParTarefGroup
    {
        public string parGrpCode { get; set; }
    }

    public class TbDrugAmount
    {
        public int drugAmntId { get; set; }
    }

    public class DrugInstruction
    {
        public int drugInstId { get; set; }
    }

    public class ServiceType
    {
        public string srvType { get; set; }
    }
}
