/*
 * Body with the same header fields as the drug prescription request, but its lines are
 * NoteDetailEprscLaboratory items holding only a service reference and a quantity. That service
 * reference is cut down to a type, a code and a group code, each wrapped in its own small class.
 */
using System.Collections.Generic;

namespace VelraNo.Application.ExternalServices.Tamin.TaminModels.dto
{
    public class TaminrRegisterParaClinicPrescriptionDto
    {
        public string patient { get; set; }

        public string mobile { get; set; }
        /// <summary>
        /// A separate one-field type with the same shape as PrescType.
        /// </summary>
        public PrescTypeLaboratory prescType { get; set; }
        public string prescDate { get; set; }
        public string expireDate { get; set; }
        public string docId { get; set; }
        public string docMobileNo { get; set; }

        public string docNationalCode { get; set; }
        /// <summary>
        /// Unlike the referral list below it, this one has no default and is null until assigned.
        /// </summary>
        public List<NoteDetailEprscLaboratory> noteDetailEprscs { get; set; }
        public List<NoteDetailsReferralList> noteDetailsReferralList { get; set; } = new List<NoteDetailsReferralList>();
        public string comments { get; set; }

        public string creatorType { get; set; }

        public string siamId { get; set; }

        public long? referralFeedbackId { get; set; }
        /// <summary>
        /// No default either, so it is null unless the caller sets it.
        /// </summary>
        public List<ComplaintDto> noteHeadEprscSupplementary { get; set; }
    }

    public class PrescTypeLaboratory
    {
        public int prescTypeId { get; set; }
    }

    public class SrvTypeLaboratory
    {
        public string srvType { get; set; }
    }

    public class ParTarefGrpLaboratory
    {
        public string parGrpCode { get; set; }
    }

    public class SrvIdLaboratory
    {
        public SrvTypeLaboratory srvType { get; set; }
        public string srvCode { get; set; }
        /// <summary>
        /// Wrapped in its own type, so the group code serializes as a nested object rather than a
        /// plain string.
        /// </summary>
        public ParTarefGrpLaboratory parTarefGrp { get; set; }
    }

    public class NoteDetailEprscLaboratory
    {
        public SrvIdLaboratory srvId { get; set; }
        public int srvQty { get; set; }
    }
}
