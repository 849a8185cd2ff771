using Newtonsoft.Json;
using System.Collections.Generic;

namespace VelraNo.Application.ExternalServices.Tamin.DarmanApiModels
{
	#region --> Bases

	/// <summary>
	/// Root of every request parameter type: the token travels with the object but is kept out of
	/// the JSON body.
	/// </summary>
	public abstract class BaseTokenParams
	{
		/// <summary>
		/// Newtonsoft skips this member in both directions, so it is never written into a request
		/// and never filled from a response.
		/// </summary>
		[JsonIgnore]
		public string? JwtToken { get; set; }
	}

	/// <summary>
	/// Base parameters for Paraclinic API endpoints
	/// </summary>
	public abstract class BaseDarmanApiParaClinicParams : BaseTokenParams
	{
		/// <summary>
		/// Newtonsoft writes names as declared, so the body holds "userInformation" with "parID"
		/// inside. DarmanApiRequestListParams adds its own top-level parID; the two are separate
		/// fields, and setting one leaves the other unset.
		/// </summary>
		public Userinformation userInformation { get; set; }

		public class Userinformation
		{
			/// <summary>
			/// PAR centur code
			/// </summary>
			public string parID { get; set; }
		}
	}

	/// <summary>
	/// Base parameters for Drugs API endpoints
	/// </summary>
	public abstract class BaseDarmanApiDrugParams : BaseTokenParams
	{
		/// <summary>
		/// In classes derived from this base, the name Userinformation binds to this nested type,
		/// not to the top-level Userinformation declared later in the namespace.
		/// </summary>
		public Userinformation userInformation { get; set; }

		public class Userinformation
		{
			/// <summary>
			/// PHA centur code
			/// از شماره صدوری ایدی داروخانه دسترس داشته باشند امکان ایحاد نسخه داریم که PHA کسانی که 
			/// </summary>
			public string phaId { get; set; }
		}

	}



	#endregion

	#region DarmanApiGetActivePrescParams

	/// <summary>
	/// The body carries PhaID at the top level and phaId inside userInformation. They are
	/// independent, and both are serialized.
	/// </summary>
	public class DarmanApiGetActivePrescParams : BaseDarmanApiDrugParams
	{
		/// <summary>
		/// The nullable annotation has no runtime effect; null is still written as JSON null unless
		/// the serializer settings drop nulls.
		/// </summary>
		public string? patientNationalCode { get; set; }
		public string? trackingCode { get; set; }
		public string PhaID { get; set; }
	}
	#endregion


	#region Admin-Methods

	#region DarmanApiGetActivePresResponse

	/// <summary>
	/// Represents the response root object for prescriptions data
	/// </summary>
	public class DarmanApiGetActivePresResponse
	{
		/// <summary>
		/// Declared long, unlike the int identifiers elsewhere, so values above 2,147,483,647 still
		/// fit.
		/// </summary>
		public long headeprscid { get; set; }
		public string prescdate { get; set; }
		public string docspec { get; set; }
		public string doctorFullName { get; set; }
		public string patientfirstname { get; set; }
		public string patientlastname { get; set; }
		public string custname { get; set; }
		public object comments { get; set; }
		public string refeR_REASON { get; set; }
		public Finaldetailspresc[] finalDetailsPresc { get; set; }
	}


	/// <summary>
	/// Represents a detailed prescription item
	/// </summary>
	public class Finaldetailspresc
	{
		public Druginfo drugInfo { get; set; }
		/// <summary>
		/// Counts arrive as text. Subtracting remainingCount from prescribedCount first needs both
		/// parsed, e.g. "3" and "1" give 2.
		/// </summary>
		public string prescribedCount { get; set; }
		public string remainingCount { get; set; }
		public string drugInstruction { get; set; }
	}

	/// <summary>
	/// Represents drug information details
	/// </summary>
	public class Druginfo
	{
		/// <summary>
		/// Every flag here, including requiresBarcodeInquiry, is a string rather than a bool, so
		/// any check has to compare its text.
		/// </summary>
		public string drugCode { get; set; }
		public string drugName { get; set; }
		public string drugForm { get; set; }
		public string insuranceStatus { get; set; }
		public string requiresBarcodeInquiry { get; set; }
		public string hospitalDrug { get; set; }
		public string maxAge { get; set; }
	}

	#endregion

	#region DarmanApiInquiryResponse

	public class DarmanApiInquiryResponse
	{
		/// <summary>
		/// شماره پیگیری
		/// </summary>
		public string TrackingCode { get; set; }
		/// <summary>
		/// بارکد یکتا
		/// </summary>
		public string BarcodeUid { get; set; }
		/// <summary>
		/// وضعیت
		/// </summary>
		public string status { get; set; }
		/// <summary>
		/// پیغام وضعیت
		/// </summary>
		public string statusMessage { get; set; }
	}


	#endregion

	#region DarmanApiPostNonElectronicPrescParams

	public class DarmanApiPostNonElectronicPrescParams : BaseDarmanApiDrugParams
	{
		public NonElectronicPrescHead nonElectronicPrescHead { get; set; }
		/// <summary>
		/// A null array is written as JSON null, not as [], unless the serializer settings drop
		/// nulls.
		/// </summary>
		public NonElectronicPrescDet[] nonElectronicPrescDetList { get; set; }
	}
	public class NonElectronicPrescHead
	{
		/// <summary>
		/// کد ملی بیمار
		/// </summary>
		public string PatientNationalCode { get; set; }
		/// <summary>
		/// شماره نظام پزشکی پزشک
		/// </summary>
		public string DocId { get; set; }
		/// <summary>
		/// شماره موبایل بیمار
		/// </summary>
		public string PatientMobile { get; set; }
		/// <summary>
		/// تاریخ نسخه میلادی
		/// </summary>
		public string PrescDate { get; set; }
	}

	/// <summary>
	/// Every member is a string, so numeric values such as quantities are sent quoted, e.g. "2"
	/// rather than 2.
	/// </summary>
	public class NonElectronicPrescDet
	{
		/// <summary>
		/// کد دارویی از بانک پایه دارویی سازمان غذا و داروی وزارت بهداشت ایران
		/// </summary>
		public string DrugCode { get; set; }
		/// <summary>
		/// <br/>تعداد
		/// <br/>رقمی
		/// </summary>
		public string SrvQty { get; set; }
		/// <summary>
		/// <br/>دفعات در روز
		/// <br/>رقمی
		/// </summary>
		public string TimesAday { get; set; }
		/// <summary>
		/// <br/>مقدار
		/// <br/>رقمی
		/// <br/>44
		/// </summary>
		public string Dose { get; set; }
		/// <summary>
		/// <br/>دفعات تجویز
		/// <br/>رقمی
		/// <br/>0
		/// </summary>
		public string Repeat { get; set; }
		/// <summary>
		/// <br/>شرح دستور مصرف
		/// <br/>رقمی
		/// <br/>0
		/// </summary>
		public string DrugInstId { get; set; }
	}


	#endregion

	#region DarmanApiPostNonElectronicPrescResponse

	public class DarmanApiPostNonElectronicPrescResponse
	{
		public Druginfo drugInfo { get; set; }
		public string prescribedCount { get; set; }
		public string remainingCount { get; set; }
		public string drugInstruction { get; set; }

		/// <summary>
		/// This nested Druginfo has the same shape as the top-level Druginfo but is a distinct
		/// type. An instance of one cannot be assigned to the other.
		/// </summary>
		public class Druginfo
		{
			public string drugCode { get; set; }
			public string drugName { get; set; }
			public string drugForm { get; set; }
			public string insuranceStatus { get; set; }
			public string requiresBarcodeInquiry { get; set; }
			public string hospitalDrug { get; set; }
			public string maxAge { get; set; }
		}
	}


	#endregion


	#region DarmanApiPostPrescParams

	public class DarmanApiPostPrescParams : BaseDarmanApiDrugParams
	{
		/// <summary>
		/// An int on the wire, not an object, even though the name reads like a header.
		/// </summary>
		public int electronicPrescHead { get; set; }
		public string patientMobileNo { get; set; }
		public Drugslist[] drugsList { get; set; }
		/// <summary>
		/// A single JSON string, not an array, so the whole barcode list travels as one text value.
		/// </summary>
		public string barcodesList { get; set; }
	}

	/// <summary>
	/// Same shape as BaseDarmanApiDrugParams.Userinformation, but the userInformation property of
	/// derived request classes binds to the nested type, not this one.
	/// </summary>
	public class Userinformation
	{
		public string phaId { get; set; }
	}

	public class Drugslist
	{
		public string drugCode { get; set; }
		/// <summary>
		/// Prices and counts are int, so they cannot carry fractions or values above 2,147,483,647.
		/// </summary>
		public int phaDrugPrice { get; set; }
		public int requestedCount { get; set; }
	}

	#endregion

	#region DarmanApiPostPrescResponse

	public class DarmanApiPostPrescResponse
	{
		/// <summary>
		/// An int here, while DarmanApiRemovePrescParams takes requestId as a string, so passing it
		/// on needs ToString().
		/// </summary>
		public int requestId { get; set; }
		public int requestPrice { get; set; }
		public int phaRequestPrice { get; set; }
		public int isNotePatient { get; set; }
		public string docId { get; set; }
		public string docFName { get; set; }
		public string docLName { get; set; }
		public string userId { get; set; }
		public string phaId { get; set; }
		public string month { get; set; }
		public Finaldetailregisterpresc[] finalDetailRegisterPrescs { get; set; }
	}

	public class Finaldetailregisterpresc
	{
		public string drugCode { get; set; }
		public int drugCount { get; set; }
		public int itemPrice { get; set; }
		/// <summary>
		/// float keeps about seven significant digits, so a value such as 0.3 is stored
		/// approximately; round before displaying or comparing.
		/// </summary>
		public float franshiz { get; set; }
		public int phaItemPrice { get; set; }
	}

	#endregion

	#region DarmanApiReactivationParams
	public class DarmanApiReactivationParams : BaseDarmanApiDrugParams
	{
		public string ReactivationDataInput { get; set; }
        /// <summary>
        /// Written as "BarcodeUid" here but as "barcodeUid" in DramanApiInquiryParams, because
        /// names are emitted exactly as declared.
        /// </summary>
        public string BarcodeUid { get; set; }
		public string NoteHeadId { get; set; }
	}

	#endregion

	#region DarmanApiReferRequestParams

	/// <summary>
	/// parID goes inside userInformation here, whereas TaminDeliverReferRequestDto writes its
	/// nested field as "ParID".
	/// </summary>
	public class DarmanApiReferRequestParams : BaseDarmanApiParaClinicParams
	{
		public int eprsC_ID { get; set; }
		public string reason { get; set; }
	}

	#endregion

	#region DarmanApiRegisterTheDiagnosisParams

	public class DarmanApiRegisterTheDiagnosisParams : BaseDarmanApiParaClinicParams
	{
		/// <summary>
		/// An int here but a string in TaminDeliverRegisterDiagnosisRequestDto, so a non-numeric
		/// identifier cannot be carried by this type.
		/// </summary>
		public int REGISTER_ID { get; set; }
		public bool ISNORMAL { get; set; }
		public string COMMENT { get; set; }
		public string ST_DOCID { get; set; }
		/// <summary>
		/// A null list is written as JSON null and an empty list as [], so the two produce
		/// different bodies.
		/// </summary>
		public List<string> DIAGNOSISCODE { get; set; }
	}

	#endregion

	#region DarmanApiRemovePrescParams

	/// <summary>
	/// Derives from BaseTokenParams only, so the body has no userInformation. The pharmacy is
	/// identified solely by the top-level PhaId.
	/// </summary>
	public class DarmanApiRemovePrescParams : BaseTokenParams
	{
		public string requestId { get; set; }
		public string PhaId { get; set; }
	}


	#endregion

	#region DarmanApiRequestListParams

    /// <summary>
    /// Represents the parameters for retrieving paraclinic request list
    /// </summary>
    /// <remarks>
    /// Usage Example:
    /// <code>
    /// var requestParams = new DarmanApiRequestListParams 
    /// {
    ///     patientNationalCode = "1234567890",
    ///     trackingCode = "TR123",
    ///     parID = "PAR789",
    ///     JwtToken = token
    /// };
    /// </code>
    /// </remarks>
	public class DarmanApiRequestListParams : BaseDarmanApiParaClinicParams
	{
		/// <summary>
		/// کد ملی بیمار
		/// </summary>
		public string? patientNationalCode { get; set; } 
		/// <summary>
		/// کد یکتای نسخه الکترونیک
		/// </summary>
		public string? trackingCode { get; set; }
		/// <summary>
		/// شماره صدور پروانه مسِئول فنی مرکز پاراکلینیک
		/// </summary>
		public string? parID { get; set; }
	}


    /// <summary>
    /// Represents a single paraclinic request response item
    /// </summary>
    public class DarmanApiResquestListResponse
    {
        /// <summary>
        /// نسخه الکترونیکی راهنما آزمایشگاه
        /// </summary>
        public int eprsC_ID { get; set; }
        /// <summary>
        /// استان
        /// </summary>
        public object province { get; set; }
        /// <summary>
        /// کد پرداخت کننده
        /// </summary>
        public string partypecode { get; set; }
        /// <summary>
        /// نام پرداخت کننده
        /// </summary>
        public string partypedesc { get; set; }
        /// <summary>
        /// کد ملی بیمار
        /// </summary>
        public string nationalcode { get; set; }
        /// <summary>
        /// شماره نظام پزشکی پزشک
        /// </summary>
        public string doC_MDID { get; set; }
        /// <summary>
        /// نام و نام خانوادگی پزشک
        /// </summary>
        public string doC_NAME { get; set; }
        /// <summary>
        /// عنوان تخصص پزشک
        /// </summary>
        public string doC_SPEC { get; set; }
        /// <summary>
        /// تاریخ نسخه
        /// </summary>
        public string prescdate { get; set; }
        /// <summary>
        /// توضیحات راهنمای آزمایشگاه
        /// </summary>
        public string comments { get; set; }
        /// <summary>
        /// شماره تماس با بیمار
        /// </summary>
        public string patienT_MOBILE { get; set; }
        /// <summary>
        /// علت ارجاع
        /// </summary>
        public object refeR_REASON { get; set; }
        /// <summary>
        /// جزئیات خدمات آزمایش
        /// </summary>
        public Detail[] details { get; set; }
    }

    /// <summary>
    /// Represents details of a specific service
    /// </summary>
    public class Detail
    {
        /// <summary>
        /// کد خدمت آزمایشگاهی
        /// </summary>
        public string paR_TAREF_CODE { get; set; }
        /// <summary>
        /// نام خدمت آزمایشگاهی
        /// </summary>
        public string paR_TAREF_NAME { get; set; }
        /// <summary>
        /// تعرفه خدمت آزمایشگاهی
        /// </summary>
        public int paR_TAREF_PRICE { get; set; }
        /// <summary>
        /// کد نوع آزمایش
        /// </summary>
        public string paR_TYPE_CODE { get; set; }
        /// <summary>
        /// نام نوع آزمایش
        /// </summary>
        public string paR_TYPE_NAME { get; set; }
        /// <summary>
        /// تعداد درخواست تجویز شده آزمایشگاهی
        /// </summary>
        public int requesT_QTY { get; set; }
        /// <summary>
        /// تعداد باقیمانده
        /// </summary>
        public int remaininG_QTY { get; set; }
    }
	#endregion

    #region --> DarmanApiRequestParPresParams

	public class DarmanApiRequestParPresParams : BaseDarmanApiParaClinicParams
	{
		public int eprsC_ID { get; set; }
		public string partypecode { get; set; }
		public string nationalcode { get; set; }
		public string doC_MDID { get; set; }
		public string tecH_MDID { get; set; }
		public string patienT_MOBILE { get; set; }
        /// <summary>
        /// Each detail carries its own price and quantity as int. Neither can be sent as null or as
        /// a fraction.
        /// </summary>
        public ParPresParamsDetail[] details { get; set; }
	}

	public class ParPresParamsDetail
	{
		public string paR_TAREF_CODE { get; set; }
		public int tareF_PRICE { get; set; }
		public int requesT_QTY { get; set; }
        /// <summary>
        /// Sent as a JSON bool, while PresReqDetail in the response declares iS2K as a string, so
        /// the two cannot be compared directly.
        /// </summary>
        public bool iS2K { get; set; }
    }

	#endregion


    #region --> DarmanApiRequestParPresResponse

    /// <summary>
    /// Represents the root response object for paraclinic prescription request
    /// </summary>
    public class DarmanApiRequestParPresResponse
	{
        /// <summary>
        /// Unique identifier for the registration
        /// </summary>
		public int registeR_ID { get; set; }

        /// <summary>
        /// Electronic prescription request ID
        /// </summary>
		public int eprsC_ID { get; set; }

        /// <summary>
        /// Patient's national code
        /// </summary>
		public object patienT_NATCODE { get; set; }

        /// <summary>
        /// Doctor's medical code
        /// </summary>
		public string doC_MDID { get; set; }

        /// <summary>
        /// Doctor's full name
        /// </summary>
		public string doC_FULL_NAME { get; set; }

        /// <summary>
        /// Doctor's specialty code
        /// </summary>
		public string doC_SPEC_CODE { get; set; }

        /// <summary>
        /// Doctor's specialty description
        /// </summary>
		public string doC_SPEC_DESC { get; set; }

        /// <summary>
        /// Paraclinic center code
        /// </summary>
		public string paR_CODE { get; set; }

        /// <summary>
        /// Total amount of the request
        /// </summary>
		public object patienT_AMOUNT { get; set; }

        /// <summary>
        /// Paraclinic center name
        /// </summary>
		public string paR_NAME { get; set; }

        /// <summary>
        /// Paraclinic user identifier
        /// </summary>
		public string paR_USER { get; set; }

        /// <summary>
        /// Payment type code
        /// </summary>
		public string partypecode { get; set; }

        /// <summary>
        /// Payment type description
        /// </summary>
		public string partypedesc { get; set; }

        /// <summary>
        /// Prescription date
        /// </summary>
		public string prescdate { get; set; }

        /// <summary>
        /// Registration date
        /// </summary>
		public string regdate { get; set; }

        /// <summary>
        /// Total paraclinic request price
        /// </summary>
		public int requesT_PRICE { get; set; }

        /// <summary>
        /// Insurance charge price
        /// </summary>
		public int iS_PRICE { get; set; }

        /// <summary>
        /// Technical price of the request
        /// </summary>
		public int tecH_PRICE { get; set; }

        /// <summary>
        /// Request month
        /// </summary>
		public string month { get; set; }

        /// <summary>
        /// Service type code
        /// </summary>
		public string servicE_TYPE_CODE { get; set; }

        /// <summary>
        /// Service type description
        /// </summary>
		public string servicE_TYPE_DESC { get; set; }

        /// <summary>
        /// Registration year
        /// </summary>
		public string year { get; set; }

        /// <summary>
        /// Technical service provider medical code
        /// </summary>
		public string tecH_MDID { get; set; }

        /// <summary>
        /// Details of paraclinic requests
        /// </summary>
		public PresReqDetail[] details { get; set; }
	}

	/// <summary>
	/// Represents details of a paraclinic request
	/// </summary>
	public class PresReqDetail
	{
		/// <summary>
		/// Requested test code
		/// </summary>
		public string tareF_CODE { get; set; }

		/// <summary>
		/// Requested test name
		/// </summary>
		public string tareF_NAME { get; set; }

		/// <summary>
		/// Quantity or number of prescribed tests
		/// </summary>
		public int qty { get; set; }

		/// <summary>
		/// Item cost or price of the request
		/// </summary>
		public int iteM_PRICE { get; set; }

		/// <summary>
		/// Total request price
		/// </summary>
		public int requesT_PRICE { get; set; }

		/// <summary>
		/// Insurance item cost
		/// </summary>
		public int iteM_IS_PRICE { get; set; }

		/// <summary>
		/// Total amount paid
		/// </summary>
		public int patienT_AMOUNT { get; set; }

		/// <summary>
		/// Insurance charge for the item
		/// </summary>
		public int requesT_IS_PRICE { get; set; }

		/// <summary>
		/// Paraclinic result
		/// </summary>
		public string spiral { get; set; }

		/// <summary>
		/// Unit 2 zero flag
		/// </summary>
		public string iS2K { get; set; }

		/// <summary>
		/// Technical service cost
		/// </summary>
		public int tecH_PRICE { get; set; }
	}
    #endregion

	#region --> DramanApiInquiryParams

	public class DramanApiInquiryParams : BaseDarmanApiDrugParams
	{
		public string drugCode { get; set; }
		/// <summary>
		/// count is a string, so a quantity of 2 is sent as "2".
		/// </summary>
		public string count { get; set; }
		public string barcodeUid { get; set; }
		public string headId { get; set; }
	}

	#endregion

	#endregion
}
