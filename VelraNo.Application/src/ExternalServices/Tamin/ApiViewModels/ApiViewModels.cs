/*
 * Plain property classes that give the service's replies and request bodies a typed shape, with no
 * logic, so all behaviour comes from property names and types. Most replies share one envelope of
 * status, family and reason plus a data object, and the list lookups add a wrapper that holds
 * list. Each region builds its own tree in which an envelope points to a data class and the data
 * class points to item classes. Several item trees repeat nearly the same fields with different
 * types, so a type change in one tree does not reach the others, except SrvType, which DrugList
 * and SrvId both use.
 */
using System.Collections.Generic;

namespace VelraNo.Application.ExternalServices.Tamin.ApiViewModels
{
	#region --> AmountUnitOfInsuranceCardResponse

	/// <summary>
	/// One entry of the amount lookup list; visibled is declared as a string, not a bool, so
	/// whatever flag value the reply carries is kept as text.
	/// </summary>
	public class ListAmount
	{
		public int drugAmntId { get; set; }
		public string drugAmntCode { get; set; }
		public string drugAmntSumry { get; set; }
		public string drugAmntLatin { get; set; }
		public string drugAmntConcept { get; set; }
		public string visibled { get; set; }
	}

	/// <summary>
	/// Middle layer between RootAmount and the entries, which sit at root.data.list; nothing
	/// initializes list, so it stays null when the reply has no list field.
	/// </summary>
	public class DataAmount
	{
		public List<ListAmount> list { get; set; }
	}

	/// <summary>
	/// Envelope for the amount lookup; data is annotated nullable, so check status and data before
	/// walking down to data.list.
	/// </summary>
	public class RootAmount
	{
		public int status { get; set; }
		public string? family { get; set; }
		public string? reason { get; set; }
		public DataAmount? data { get; set; }
	}
	#endregion

	#region --> ApiResponseViewModel

	/// <summary>
	/// Innermost error block of ApiResponseViewModel, reached as response.data.data.result; the
	/// error code is a string, and the two object-typed fields have no fixed type, so they need a
	/// runtime type test before use.
	/// </summary>
	public class Result
	{
		public string error_Msg { get; set; }
		public string error_Code { get; set; }
		public object complemantary_Msg { get; set; }
		public object head_EPRSC_ID { get; set; }
	}

	public class DataResult
	{
		public Result result { get; set; }
	}

	/// <summary>
	/// Second envelope nested inside ApiResponseViewModel that repeats status, family and reason,
	/// so one reply can carry one status at the outer level and another here, and both need
	/// checking.
	/// </summary>
	public class DataBack
	{
		public int status { get; set; }
		public string? family { get; set; }
		public string? reason { get; set; }
		public DataResult? data { get; set; }
	}

	/// <summary>
	/// Outer envelope of a doubly wrapped reply: its own status, then DataBack with another status,
	/// then DataResult, then Result. For example, an error message is read as
	/// response.data.data.result.error_Msg, and each step along that path is null when its level is
	/// missing.
	/// </summary>
	public class ApiResponseViewModel
	{
		public int status { get; set; }
		public string? family { get; set; }
		public string? reason { get; set; }
        public DataBack? data { get; set; }
    }

    #endregion

    #region --> TokenResponseViewModel

    /// <summary>
    /// Represents the response for token data validity
    /// </summary>
    public class TokenResponseViewModel
    {
        public int status { get; set; }
        public string family { get; set; }
        public string reason { get; set; }
        /// <summary>
        /// Unlike the other envelopes, the payload here is a bare string rather than an object, and
        /// none of this class's fields are annotated nullable.
        /// </summary>
        public string data { get; set; }
    }

    #endregion

    #region HasMeritResponseViewModel

	/// <summary>
	/// Person eligibility information data transfer object
	/// </summary>
	public class PersonData
	{
		/// <summary>
		/// Person's first name
		/// </summary>
		public string firstName { get; set; }

		/// <summary>
		/// Person's last name
		/// </summary>
		public string lastName { get; set; }

		/// <summary>
		/// Person's birth date
		/// </summary>
		public string birthDate { get; set; }

		/// <summary>
		/// Person's national code
		/// </summary>
		public string nationalCode { get; set; }

		/// <summary>
		/// Unique tracking code
		/// </summary>
		public string traceCode { get; set; }

		/// <summary>
		/// Indicates person's eligibility status
		/// </summary>
		public bool hasDeserve { get; set; }

		/// <summary>
		/// Special eligibility condition flag
		/// </summary>
		public bool special { get; set; }
	}

	/// <summary>
	/// API response wrapper for Has Merit endpoint containing person's eligibility information
	/// </summary>
	public class HasMeritResponseViewModel
	{
		/// <summary>
		/// Response status code
		/// </summary>
		public int status { get; set; }

		/// <summary>
		/// Family reference
		/// </summary>
		public string family { get; set; }

		/// <summary>
		/// Descriptive reason for the response
		/// </summary>
		public string reason { get; set; }

		/// <summary>
		/// Detailed person eligibility data
		/// </summary>
		public PersonData data { get; set; }
	}

	#endregion

	#region

	/// <summary>
	/// Represents the detailed data returned by API deletion operation
	/// </summary>
	public class DataDelete
	{
		/// <summary>
		/// Status code indicating deletion operation result
		/// </summary>
		public string statusCode { get; set; }

		/// <summary>
		/// Detailed error message explaining deletion status
		/// </summary>
		public string errMessage { get; set; }
	}

	/// <summary>
	/// Represents the API response for deletion operations related to electronic prescriptions
	/// </summary>
	public class DeleteResponseViewModel
	{
		/// <summary>
		/// HTTP status code of the API response
		/// </summary>
		public int status { get; set; }

		/// <summary>
		/// Family or context reference for the API request
		/// </summary>
		public string family { get; set; }

		/// <summary>
		/// Textual reason for response status
		/// </summary>
		public string reason { get; set; }

		/// <summary>
		/// Detailed data about the deletion operation status
		/// </summary>
		public DataDelete data { get; set; }
	}


	#endregion

	#region

	/// <summary>
	/// ViewModel for eligibility information
	/// </summary>
	public class DeserveInfoViewModel
	{
		/// <summary>
		/// Unique system identifier
		/// </summary>
		public string siam_id { get; set; }

		/// <summary>
		/// Doctor's professional identification number
		/// </summary>
		public string docId { get; set; }

		/// <summary>
		/// Patient's national identification code
		/// </summary>
		public string patientId { get; set; }
	}

	#endregion

	#region InstrautionUnitOfInsuranceCardResponse

	/// <summary>
	/// One entry of the instruction lookup; it mirrors ListAmount with Inst-prefixed names but has
	/// no visibility field.
	/// </summary>
	public class ListInstrauction
	{
		public int drugInstId { get; set; }
		public string drugInstCode { get; set; }
		public string drugInstSumry { get; set; }
		public string drugInstLatin { get; set; }
		public string drugInstConcept { get; set; }
	}

	public class DataInstruction
	{
		public List<ListInstrauction> list { get; set; }
	}

	/// <summary>
	/// Same envelope shape as RootAmount, but its fields carry no nullable annotations, so the
	/// compiler gives no null warning when data is read without a check.
	/// </summary>
	public class RootInstruction
	{
		public int status { get; set; }
		public string family { get; set; }
		public string reason { get; set; }
		public DataInstruction data { get; set; }
	}
	#endregion

	#region --> DrugUnitOfInsuranceCardResponse

	/// <summary>
	/// One drug service entry, reached as root.data.list; it shares SrvType with SrvId, so a change
	/// to SrvType alters both trees.
	/// </summary>
	public class DrugList
	{
		public int srvId { get; set; }
		public SrvType srvType { get; set; }
		public string srvCode { get; set; }
		public string srvName { get; set; }
		public string srvBimSw { get; set; }
		public object srvSex { get; set; }
		/// <summary>
		/// Whole-number price; an int cannot hold a value above Int32.MaxValue (2,147,483,647) or a
		/// fractional amount.
		/// </summary>
		public int srvPrice { get; set; }
		public string srvPriceDate { get; set; }
		public object doseCode { get; set; }
		/// <summary>
		/// Typed as FormCode here, while SrvId and SrvIdFetch keep formCode as object.
		/// </summary>
		public FormCode formCode { get; set; }
		public object parTarefGrp { get; set; }
		public string status { get; set; }
		public string statusstDate { get; set; }
		public string bGType { get; set; }
		public object gSrvCode { get; set; }
		public object agreementFlag { get; set; }
		public object isDeleted { get; set; }
		public string visible { get; set; }
		public object dentalServiceType { get; set; }
		public string wsSrvCode { get; set; }
		public string srvCodeComplete { get; set; }
	}

	public class FormCode
	{
		public string formCode { get; set; }
		public string formDes { get; set; }
		public object formGrp { get; set; }
		public string status { get; set; }
		public string statusstDate { get; set; }
	}

	public class Data
	{
		public List<DrugList> list { get; set; }
	}

	/// <summary>
	/// Envelope for the drug lookup; items are at root.data.list, and each DrugList entry nests a
	/// SrvType and a FormCode.
	/// </summary>
	public class Root
	{
		public int status { get; set; }
		public string family { get; set; }
		public string reason { get; set; }
		public Data data { get; set; }
	}

	public class SrvType
	{
		public string srvType { get; set; }
		public string srvTypeDes { get; set; }
		public string status { get; set; }
		public string statusstDate { get; set; }
		public string custType { get; set; }
	}
	#endregion

	#region --> EditElectronicPrescriptionViewModel

	/// <summary>
	/// Service record nested in an EditElectronicPrescription line. It has the same field names as
	/// DrugList, but srvBimSw, formCode, bGType and visible are object and isDeleted is string, so
	/// values cannot move between the two types without conversion.
	/// </summary>
	public class SrvId
	{
		public int srvId { get; set; }
		public SrvType srvType { get; set; }
		public string srvCode { get; set; }
		public string srvName { get; set; }
		public object srvBimSw { get; set; }
		public object srvSex { get; set; }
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

	/// <summary>
	/// One prescription line for editing. Because noteDetailsEprscId is int?, a line without an id
	/// stays null and can be told apart, whereas srvQty, srvRem and srvPrice fall back to 0 when
	/// absent, so a missing quantity and a quantity of zero look the same.
	/// </summary>
	public class EditElectronicPrescription
	{
		public int? noteDetailsEprscId { get; set; }
		public SrvId srvId { get; set; }
		public int srvQty { get; set; }
		public int srvRem { get; set; }
		public int srvPrice { get; set; }
		public object timesAday { get; set; }
		public object dose { get; set; }
		public object repeat { get; set; }
		public object isBrand { get; set; }
		public object dateDo { get; set; }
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
	}


	#endregion

	#region --> FetchDetailViewModel

	/// <summary>
	/// Field-for-field copy of SrvType kept as its own class, so the fetch tree does not depend on
	/// SrvType.
	/// </summary>
	public class SrvTypeFetch
	{
		public string srvType { get; set; }
		public string srvTypeDes { get; set; }
		public string status { get; set; }
		public string statusstDate { get; set; }
		public string custType { get; set; }
	}

	/// <summary>
	/// Matches SrvId field for field, including the object-typed formCode and visible, but points
	/// to SrvTypeFetch instead of SrvType.
	/// </summary>
	public class SrvIdFetch
	{
		public int srvId { get; set; }
		public SrvTypeFetch srvType { get; set; }
		public string srvCode { get; set; }
		public string srvName { get; set; }
		public object srvBimSw { get; set; }
		public object srvSex { get; set; }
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

	/// <summary>
	/// Same line shape as EditElectronicPrescription with LaboratoryId added; LaboratoryId is a
	/// non-nullable int, so it reads 0 when it is not set.
	/// </summary>
	public class FetchDetailViewModel
	{
		public int LaboratoryId { get; set; }
		public int? noteDetailsEprscId { get; set; }
		public SrvIdFetch srvId { get; set; }
		public int srvQty { get; set; }
		public int srvRem { get; set; }
		public int srvPrice { get; set; }
		public object timesAday { get; set; }
		public object dose { get; set; }
		public object repeat { get; set; }
		public object isBrand { get; set; }
		public object dateDo { get; set; }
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
	}

	#endregion

	#region --> AgreementFormViewModel

	/// <summary>
	/// Another copy of the SrvType fields, used by SrvIdF.
	/// </summary>
	public class SrvTypeF
	{
		public string srvType { get; set; }
		public string srvTypeDes { get; set; }
		public string status { get; set; }
		public string statusstDate { get; set; }
		public string custType { get; set; }
	}

	/// <summary>
	/// Copy of FormCode for the agreement-form tree, with formGrp left as object.
	/// </summary>
	public class FormCodeF
	{
		public string formCode { get; set; }
		public string formDes { get; set; }
		public object formGrp { get; set; }
		public string status { get; set; }
		public string statusstDate { get; set; }
	}

	/// <summary>
	/// Agreement-form service record. Unlike SrvId, it types srvBimSw, doseCode, bGType, gSrvCode
	/// and visible as string and formCode as FormCodeF, and this region declares no envelope class
	/// around it.
	/// </summary>
	public class SrvIdF
	{
		public int srvId { get; set; }
		public SrvTypeF srvType { get; set; }
		public string srvCode { get; set; }
		public string srvName { get; set; }
		public string srvBimSw { get; set; }
		public object srvSex { get; set; }
		public int srvPrice { get; set; }
		public string srvPriceDate { get; set; }
		public string doseCode { get; set; }
		public FormCodeF formCode { get; set; }
		public object parTarefGrp { get; set; }
		public string status { get; set; }
		public string statusstDate { get; set; }
		public string bGType { get; set; }
		public string gSrvCode { get; set; }
		public object agreementFlag { get; set; }
		public string isDeleted { get; set; }
		public string visible { get; set; }
		public object dentalServiceType { get; set; }
		public string wsSrvCode { get; set; }
		public string srvCodeComplete { get; set; }
	}
	#endregion
}
