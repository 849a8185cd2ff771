/*
 * Data shapes for Tamin service-catalog and prescription line data, with no logic.
 * LaboratoryResponse wraps a list of RootLaboratory catalog entries. TaminGetPrescriptionDto and
 * TaminGetLaboratoryPrecriptionDto each describe one line item, with nested service, service-type
 * and dosing objects. TaminUpdateModelRequest repeats the drug line shape in PascalCase with
 * I-prefixed nested classes, and the last three classes each hold a single id. Inside each class,
 * SrvId, SrvType and ParTarefGrp resolve to that class's own nested type ahead of the using static
 * imports, so same-named nested types stay distinct and cannot be assigned to one another.
 */
using static VelraNo.Application.ExternalServices.Tamin.TaminModels.dto.TaminGetPrescriptionDto;
using static VelraNo.Application.ExternalServices.Tamin.TaminModels.dto.TaminGetLaboratoryPrecriptionDto;

namespace VelraNo.Application.ExternalServices.Tamin.TaminModels.dto
{

    /// <summary>
    /// Both data and list are reference types left null unless set, so check each before reading
    /// data.list.
    /// </summary>
    public class LaboratoryResponse
    {
        public GetTaminLaboratoryServicesDto data { get; set; }
    }
    public class GetTaminLaboratoryServicesDto
    {
        public List<RootLaboratory> list { get; set; }
    }

    /// <summary>
    /// One catalog entry in which every scalar, including srvId and srvPrice, is a string, whereas
    /// the nested SrvId classes type the same fields as int. Moving values across needs parsing,
    /// and int.Parse throws on empty text.
    /// </summary>
    public class RootLaboratory
    {
        public string srvId { get; set; }
        public SrvType srvType { get; set; }
        public string srvCode { get; set; }
        public string srvName { get; set; }
        public string srvName2 { get; set; }
        public string srvBimSw { get; set; }
        public string srvSex { get; set; }
        public string srvPrice { get; set; }
        public string srvPriceDate { get; set; }
        public string doseCode { get; set; }
        public ParTarefGrp parTarefGrp { get; set; }
        public string status { get; set; }
        public string statusstDate { get; set; }
        public string bGType { get; set; }
        public string gSrvCode { get; set; }
        public string agreementFlag { get; set; }
        public string isDeleted { get; set; }
        public string visible { get; set; }
        public string dentalServiceType { get; set; }
        public string wsSrvCode { get; set; }
        public string hosprescType { get; set; }
        public string srvCodeComplete { get; set; }

        /// <summary>
        /// Same fields as the other SrvType classes except that it has no prescTypeId.
        /// </summary>
        public class SrvType
        {
            public string srvType { get; set; }
            public string srvTypeDes { get; set; }
            public string status { get; set; }
            public string statusstDate { get; set; }
            public string custType { get; set; }
        }

        public class ParTarefGrp
        {
            public string parGrpCode { get; set; }
            public string parGrpDesc { get; set; }
            public string parGrpRem { get; set; }
            public string status { get; set; }
            public string statusStDate { get; set; }
        }
    }

    /// <summary>
    /// Laboratory variant of a prescription line. Unlike TaminGetPrescriptionDto,
    /// noteDetailsEprscId is a non-nullable long, so an unset id reads as 0 rather than null.
    /// timesAday, drugInstruction, drugAmntId and drugInstId are all object here instead of typed
    /// classes or int.
    /// </summary>
    public class TaminGetLaboratoryPrecriptionDto
    {
        public long noteDetailsEprscId { get; set; }
        public SrvId srvId { get; set; }
        public int srvQty { get; set; }
        public int srvRem { get; set; }
        public int srvPrice { get; set; }
        public object timesAday { get; set; }
        public object dose { get; set; }
        public object doseCode { get; set; }
        public object repeat { get; set; }
        public object isBrand { get; set; }
        public object dateDo { get; set; }
        /// <summary>
        /// isOk is a string here and in the drug line shape, not a bool, so compare its text.
        /// </summary>
        public string isOk { get; set; }
        public object drugInstruction { get; set; }
        public object isPayable { get; set; }
        public object organId { get; set; }
        public object organDesc { get; set; }
        public object illnessId { get; set; }
        public object illnessDesc { get; set; }
        public object planId { get; set; }
        public object planDesc { get; set; }
        public object organDet { get; set; }
        public object organDetDesc { get; set; }
        public object confirmStatusflag { get; set; }
        public object drugAmntId { get; set; }
        public object drugInstId { get; set; }
        public object isDentalService { get; set; }
        public object noteHeadEprscId { get; set; }
        public object tooth { get; set; }
        public object referenceStatus { get; set; }
        public object repeatDays { get; set; }
        public bool readOnly { get; set; }

        public class SrvType
        {
            public string srvType { get; set; }
            public string srvTypeDes { get; set; }
            public string status { get; set; }
            public string statusstDate { get; set; }
            public string custType { get; set; }
            public int prescTypeId { get; set; }
        }

        /// <summary>
        /// srvId and srvPrice are int here, so a price string taken from RootLaboratory must parse
        /// within int range. srvSex is object, while RootLaboratory keeps it as a string.
        /// </summary>
        public class SrvId
        {
            public int srvId { get; set; }
            public SrvType srvType { get; set; }
            public string srvCode { get; set; }
            public string srvName { get; set; }
            public string srvName2 { get; set; }
            public string srvBimSw { get; set; }
            public object srvSex { get; set; }
            public int srvPrice { get; set; }
            public string srvPriceDate { get; set; }
            public object doseCode { get; set; }
            public ParTarefGrp parTarefGrp { get; set; }
            public string status { get; set; }
            public string statusstDate { get; set; }
            public object bGType { get; set; }
            public object gSrvCode { get; set; }
            public object agreementFlag { get; set; }
            public string isDeleted { get; set; }
            public object visible { get; set; }
            public object dentalServiceType { get; set; }
            public string wsSrvCode { get; set; }
            public object hosprescType { get; set; }
            public object countIsRestricted { get; set; }
            public object terminology { get; set; }
            public string srvCodeComplete { get; set; }
        }

        public class ParTarefGrp
        {
            public string parGrpCode { get; set; }
            public string parGrpDesc { get; set; }
            public string parGrpRem { get; set; }
            public string status { get; set; }
            public string statusStDate { get; set; }
        }
    }

    /// <summary>
    /// PascalCase counterpart of TaminGetPrescriptionDto, with the nested types swapped for the
    /// I-prefixed classes. NoteDetailsEprscId is int while the read side is long?, so copying needs
    /// a null check and an explicit cast. An id above 2,147,483,647 wraps in an unchecked context
    /// or throws OverflowException in a checked one. SrvPrice is decimal, so an int price converts
    /// implicitly.
    /// </summary>
    public class TaminUpdateModelRequest
    {
        public int NoteDetailsEprscId { get; set; }
        public ISrvId SrvId { get; set; }
        public int SrvQty { get; set; }
        public int SrvRem { get; set; }
        public decimal SrvPrice { get; set; }
        public ITimesAday TimesAday { get; set; }
        public object Dose { get; set; }
        public object DoseCode { get; set; }
        public object Repeat { get; set; }
        public object IsBrand { get; set; }
        public object DateDo { get; set; }
        public string IsOk { get; set; }
        public IDrugInstruction DrugInstruction { get; set; }
        public object IsPayable { get; set; }
        public object OrganId { get; set; }
        public object OrganDesc { get; set; }
        public object IllnessId { get; set; }
        public object IllnessDesc { get; set; }
        public object PlanId { get; set; }
        public object PlanDesc { get; set; }
        public object OrganDet { get; set; }
        public object OrganDetDesc { get; set; }
        public object ConfirmStatusflag { get; set; }
        /// <summary>
        /// These ids also appear inside TimesAday and DrugInstruction. Nothing here keeps the
        /// top-level values and the nested ones equal, so a copy must set both.
        /// </summary>
        public int DrugAmntId { get; set; }
        public int DrugInstId { get; set; }
        public object IsDentalService { get; set; }
        public object NoteHeadEprscId { get; set; }
        public object Tooth { get; set; }
        public object ReferenceStatus { get; set; }
        public object RepeatDays { get; set; }
        public bool ReadOnly { get; set; }
    }

    public class IDrugInstruction
    {
        public int DrugInstId { get; set; }
        public string DrugInstCode { get; set; }
        public object DrugInstSumry { get; set; }
        public object DrugInstLatin { get; set; }
        public string DrugInstConcept { get; set; }
    }

    /// <summary>
    /// Mirrors TaminGetPrescriptionDto.TimesAday field for field in PascalCase, including the
    /// Visibled spelling.
    /// </summary>
    public class ITimesAday
    {
        public int DrugAmntId { get; set; }
        public string DrugAmntCode { get; set; }
        public string DrugAmntSumry { get; set; }
        public string DrugAmntLatin { get; set; }
        public string DrugAmntConcept { get; set; }
        public string Visibled { get; set; }
    }

    /// <summary>
    /// Mirrors TaminGetPrescriptionDto.SrvId with three type differences: SrvPrice is decimal
    /// rather than int, SrvBimSw is object rather than string, and BGType is string rather than
    /// object, so copying BGType needs a conversion from object.
    /// </summary>
    public class ISrvId
    {
        public int SrvId { get; set; }
        public ISrvType SrvType { get; set; }
        public string SrvCode { get; set; }
        public string SrvName { get; set; }
        public object SrvName2 { get; set; }
        public object SrvBimSw { get; set; }
        public object SrvSex { get; set; }
        public decimal SrvPrice { get; set; }
        public string SrvPriceDate { get; set; }
        public object DoseCode { get; set; }
        public object ParTarefGrp { get; set; }
        public string Status { get; set; }
        public string StatusstDate { get; set; }
        public string BGType { get; set; }
        public string GSrvCode { get; set; }
        public object AgreementFlag { get; set; }
        public object IsDeleted { get; set; }
        public string Visible { get; set; }
        public object DentalServiceType { get; set; }
        public string WsSrvCode { get; set; }
        public string HosprescType { get; set; }
        public object CountIsRestricted { get; set; }
        public object Terminology { get; set; }
        public string SrvCodeComplete { get; set; }
    }

    /// <summary>
    /// Same fields as TaminGetPrescriptionDto.SrvType, including the int PrescTypeId, which reads 0
    /// when unset.
    /// </summary>
    public class ISrvType
    {
        public string SrvType { get; set; }
        public string SrvTypeDes { get; set; }
        public string Status { get; set; }
        public string StatusstDate { get; set; }
        public string CustType { get; set; }
        public int PrescTypeId { get; set; }
    }

    /// <summary>
    /// Drug prescription line as read from the service. noteDetailsEprscId is long?, so unlike the
    /// lab variant it can be null. timesAday and drugInstruction are typed nested classes, and
    /// drugAmntId and drugInstId are int.
    /// </summary>
    public class TaminGetPrescriptionDto
    {
        public long? noteDetailsEprscId { get; set; }
        public SrvId srvId { get; set; }
        public int srvQty { get; set; }
        public int srvRem { get; set; }
        public int srvPrice { get; set; }
        /// <summary>
        /// Nested dosing objects such as this one and drugInstruction are null unless set, so check
        /// them before reading drugAmntId or drugInstId through them.
        /// </summary>
        public TimesAday timesAday { get; set; }
        public object dose { get; set; }
        public object doseCode { get; set; }
        public object repeat { get; set; }
        public object isBrand { get; set; }
        public object dateDo { get; set; }
        public string isOk { get; set; }
        public DrugInstruction drugInstruction { get; set; }
        public object isPayable { get; set; }
        public object organId { get; set; }
        public object organDesc { get; set; }
        public object illnessId { get; set; }
        public object illnessDesc { get; set; }
        public object planId { get; set; }
        public object planDesc { get; set; }
        public object organDet { get; set; }
        public object organDetDesc { get; set; }
        public object confirmStatusflag { get; set; }
        public int drugAmntId { get; set; }
        public int drugInstId { get; set; }
        public object isDentalService { get; set; }
        public object noteHeadEprscId { get; set; }
        public object tooth { get; set; }
        public object referenceStatus { get; set; }
        public object repeatDays { get; set; }
        public bool readOnly { get; set; }

        public class DrugInstruction
        {
            public int drugInstId { get; set; }
            public string drugInstCode { get; set; }
            public object drugInstSumry { get; set; }
            public object drugInstLatin { get; set; }
            public string drugInstConcept { get; set; }
        }

        public class SrvId
        {
            public int srvId { get; set; }
            public SrvType srvType { get; set; }
            public string srvCode { get; set; }
            public string srvName { get; set; }
            public object srvName2 { get; set; }
            public string srvBimSw { get; set; }
            public object srvSex { get; set; }
            public int srvPrice { get; set; }
            public string srvPriceDate { get; set; }
            public object doseCode { get; set; }
            public object parTarefGrp { get; set; }
            public string status { get; set; }
            public string statusstDate { get; set; }
            public object bGType { get; set; }
            public string gSrvCode { get; set; }
            public object agreementFlag { get; set; }
            public object isDeleted { get; set; }
            public string visible { get; set; }
            public object dentalServiceType { get; set; }
            public string wsSrvCode { get; set; }
            public string hosprescType { get; set; }
            public object countIsRestricted { get; set; }
            public object terminology { get; set; }
            public string srvCodeComplete { get; set; }
        }

        public class SrvType
        {
            public string srvType { get; set; }
            public string srvTypeDes { get; set; }
            public string status { get; set; }
            public string statusstDate { get; set; }
            public string custType { get; set; }
            public int prescTypeId { get; set; }
        }

        public class TimesAday
        {
            public int drugAmntId { get; set; }
            public string drugAmntCode { get; set; }
            public string drugAmntSumry { get; set; }
            public string drugAmntLatin { get; set; }
            public string drugAmntConcept { get; set; }
            public string visibled { get; set; }
        }
    }

    /// <summary>
    /// This class and the next keep only the id of TimesAday and DrugInstruction respectively.
    /// </summary>
    public class TimesAdayDrugPresc
    {
        public int drugAmntId { get; set; }
    }

    public class DrugInstructionDrugPresc
    {
        public int drugInstId { get; set; }
    }

    /// <summary>
    /// Holds a single id typed as string, so a numeric id must be formatted as text.
    /// </summary>
    public class Complaint
    {
        public string id { get; set; }
    }
}
