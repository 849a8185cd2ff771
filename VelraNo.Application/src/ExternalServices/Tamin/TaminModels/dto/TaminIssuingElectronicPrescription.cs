/*
 * Types for an electronic prescription body. TaminIssuingElectronicPrescriptionDto holds patient,
 * mobile, type, dates, doctor identifiers, comments and creator fields, a list of drug lines and a
 * list of referral notes. Each drug line points to a full SrvId record with its SrvType, plus a
 * quantity, timing, repeat and instruction. Each referral note bundles a specialty, Icd10 entries,
 * complaints, a message, a date string and a quantity.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace VelraNo.Application.ExternalServices.Tamin.TaminModels.dto
{
    public class DocSpecReferred
    {
        public string specCode { get; set; }
    }

    public class Icd10
    {
        public string icdId { get; set; }
    }

    public class NoteDetailsReferralList
    {
        public DocSpecReferred docSpecReferred { get; set; }
        /// <summary>
        /// Neither list is initialized here, so both stay null unless set.
        /// </summary>
        public List<Icd10> icd10s { get; set; }
        public List<Complaint> complaints { get; set; }
        public string message { get; set; }
        public string referralHijriDate { get; set; }
        public int quantity { get; set; }
    }

    public class NoteDetailEprscDrugPresc
    {
        public SrvId srvId { get; set; }
        public int srvQty { get; set; }
        public TimesAdayDrugPresc timesAday { get; set; }
        /// <summary>
        /// Typed as object, so any value, whether number, string or null, can be assigned and is
        /// serialized as it stands.
        /// </summary>
        public object repeat { get; set; }
        public DrugInstructionDrugPresc drugInstruction { get; set; }
    }

    public class TaminIssuingElectronicPrescriptionDto
    {
        public string patient { get; set; }
        public string mobile { get; set; }

        public PrescType prescType { get; set; }
        public string prescDate { get; set; }
        public string expireDate { get; set; }
        public string docId { get; set; }
        public string docMobileNo { get; set; }
        public string docNationalCode { get; set; }
        /// <summary>
        /// Both line lists start empty, so items can be added directly; noteHeadEprscSupplementary
        /// has no default and starts null.
        /// </summary>
        public List<NoteDetailEprscDrugPresc> noteDetailEprscs { get; set; } = new List<NoteDetailEprscDrugPresc>();
        public List<NoteDetailsReferralList> noteDetailsReferralList { get; set; } = new List<NoteDetailsReferralList>();
        public string comments { get; set; }
        public string creatorType { get; set; }
        public string siamId { get; set; }
        /// <summary>
        /// Nullable, so a missing value stays null instead of 0.
        /// </summary>
        public long? referralFeedbackId { get; set; }
        public List<ComplaintDto> noteHeadEprscSupplementary { get; set; }

    }

    public class ComplaintDto
    {
        public string complaintIDs { get; set; }
    }

    public class SrvId
    {
        public int srvId { get; set; }
        public SrvType srvType { get; set; }
        public string srvCode { get; set; }
        public string srvName { get; set; }
        /// <summary>
        /// Many fields here are object, keeping whatever value the deserializer builds without
        /// typing it; reading them needs a cast or a runtime type check.
        /// </summary>
        public object srvBimSw { get; set; }
        public object srvSex { get; set; }
        /// <summary>
        /// An int, so a value absent from the payload leaves it at 0.
        /// </summary>
        public int srvPrice { get; set; }
        public string srvPriceDate { get; set; }
        public object doseCode { get; set; }
        public object formCode { get; set; }
        public object parTarefGrp { get; set; }
        public string status { get; set; }
        public string statusstDate { get; set; }
        public object bGType { get; set; }
        public object gSrvCode { get; set; }
        public object agreementFlag { get; set; }
        public string isDeleted { get; set; }
        public object visible { get; set; }
        public object dentalServiceType { get; set; }
        public string wsSrvCode { get; set; }
        public string srvCodeComplete { get; set; }
    }

    public class PrescType
    {
        /// <summary>
        /// Only the id is kept, wrapped in a one-field object so it serializes as a nested object.
        /// </summary>
        public int prescTypeId { get; set; }
    }

    public class SrvType
    {
        /// <summary>
        /// Every SrvType field is a string, including the status and date, so no format is checked
        /// here.
        /// </summary>
        public string srvType { get; set; }
        public string srvTypeDes { get; set; }
        public string status { get; set; }
        public string statusstDate { get; set; }
        public string custType { get; set; }
    }



}
