/*
 * Defines a fixed catalogue of licensable application modules as static readonly Module values,
 * each with a numeric Id, a Persian label in Name and a list of Action route descriptors; Ids 1 to
 * 28 also set IsBase to true. An Action can give a route Prefix alone, a Prefix with selected
 * Methods under it, or full route paths in Methods with no Prefix. This lets a module cover a
 * whole controller or only chosen endpoints. The fields are initialized in textual order when the
 * class is first used, and GetAll gathers them by hand into a new List for callers that walk the
 * whole catalogue.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.License;

/// <summary>
/// Every Id in this class is distinct, running 1 to 45 and then 47. Adding a module means choosing
/// an unused Id and also adding the field to GetAll, because nothing collects the fields
/// automatically.
/// </summary>
public static class AppModules
    {
        
        /// <summary>
        /// Display comes from System.ComponentModel.DataAnnotations; its Name is a second,
        /// reflection-readable label that is independent of the Persian Name set in the
        /// initializer.
        /// </summary>
        [Display(Name = "FilingElectronicFile")]
        public static readonly Module FilingElectronicFile = new Module
        {
            Id = 1,
            Name = "تشکیل پرونده الکترونیک",
            Actions = new List<Action>
            {
                new Action { Prefix = "api/Patient", Methods = ["AddPatient", "EditPatient"] }
            },
            IsBase = true
        };
 
        /// <summary>
        /// This Action limits the module to four named methods under one prefix, rather than the
        /// whole api/Reception route.
        /// </summary>
        [Display(Name = "ReceptionAndFund")]
        public static readonly Module ReceptionAndFund = new Module
        {
            Id = 2,
            Name = "پذیرش و صندوق",
            Actions = new List<Action>
            {
                new Action { Prefix = "api/Reception", Methods = ["AddReception", "RevokeReception", "UpdateReception","AddReceptionServices"] }
            },
            IsBase = true
        };

        /// <summary>
        /// Methods may hold a sub-path such as "GetDoctors/pagination", so an entry is not always a
        /// single route segment.
        /// </summary>
        [Display(Name = "OnlineReserveTime")]
        public static readonly Module OnlineReserveTime = new Module
        { 
            Id = 3,
            Name = "نوبت دهی الکترونیک",
            Actions = new List<Action>
            {
                new Action { Prefix = "api/OnlineReserveTime", Methods = ["GetDoctors", "GetDoctors/pagination", "AddPatientReserveTime"] },
            },
            IsBase = true
        };

        /// <summary>
        /// The Action is written inline on one line, but it has the same Prefix-plus-Methods shape
        /// as the entries above.
        /// </summary>
        [Display(Name = "WaitingVisit")]
        public static readonly Module WaitingVisit = new Module
        {
            Id = 4,
            Name = "صف انتظار",
            Actions = new List<Action> { new Action { Prefix = "api/WaitingVisit", Methods = ["GetWaitingVisit", "ClearWaitingVisit", "RemoveWaitingVisit" ,"GetQueue"] } } ,
            IsBase = true
        };

        /// <summary>
        /// Actions here holds one Action with neither Prefix nor Methods set. This differs from
        /// SpeechToText, whose list holds no Action at all, so code reading Actions sees one entry
        /// with unset properties here and zero entries there.
        /// </summary>
        [Display(Name = "WaitingVisit")]
        public static readonly Module PatientHistory = new Module
        {
            Id = 5,
            Name = "مشاهده سوابق بیمار",
            Actions = new List<Action> { new Action() },
            IsBase = true
        };

        /// <summary>
        /// Collection-expression syntax fills the List&lt;Action&gt; here. That yields the same
        /// kind of list as new List&lt;Action&gt; { ... } used elsewhere. This module covers two
        /// insurance prefixes and gives no method filter for either.
        /// </summary>
        [Display(Name = "ElectronicPrescribe")]
        public static readonly Module ElectronicPrescribe = new Module
        {
            Id = 6,
            Name = "نسخه نویسی الکترونیک",
            Actions =
            [
                new Action { Prefix = "api/SalamatInsurance" },
                new Action { Prefix = "api/TaminInsurance" }
            ],
            IsBase = true
        };

        [Display(Name = "SendElectronicPrewscribeToPatient")]
        public static readonly Module SendElectronicPrescribeToPatient = new Module
        {
            Id = 7,
            Name = "مشاهده سوابق بیمار",
            Actions = new List<Action> { new Action() },
            IsBase = true
        };


        [Display(Name = "DrugInterference")]
        public static readonly Module DrugInterference = new Module
        {
            Id = 8,
            Name = "هشدار تداخل دارویی",
            Actions =
            [
                new Action { Prefix = "api/DrugInterference" },
                new Action { Prefix = "api/DrugInterference" }
            ],
            IsBase = true
        };

        /// <summary>
        /// From here down through Id 28, most modules map to exactly one prefix with no Methods.
        /// The exceptions have an empty Action or, for ManageUserRoles, a single named method.
        /// </summary>
        [Display(Name = "InsuranceManagement")]
        public static readonly Module InsuranceManagement = new Module
        {
            Id = 9,
            Name = "مدیریت بیمه گری",
            Actions = new List<Action> { new Action  {Prefix = "api/InsuranceFunds" } },
            IsBase = true
        };

        [Display(Name = "VitalSign")]
        public static readonly Module VitalSign = new Module
        {
            Id = 10,
            Name = "ثبت علائم حیاتی بیمار",
            Actions = new List<Action> { new Action {Prefix = "api/VitalSign"} },
            IsBase = true
        };

        [Display(Name = "TextLaboratory")]
        public static readonly Module TextLaboratory = new Module
        {
            Id = 11,
            Name = "ثبت آزمایش ها",
            Actions = new List<Action> { new Action {Prefix = "api/TextLaboratory" } },
            IsBase = true
        };

        [Display(Name = "Allergies")]
        public static readonly Module Allergies = new Module
        {
            Id = 12,
            Name = "ثبت آلرژی",
            Actions = new List<Action> { new Action  { Prefix = "api/Allergies" } },
            IsBase = true
        };

        /// <summary>
        /// This one module covers two separate prefixes, so routes under either of them belong to
        /// it.
        /// </summary>
        [Display(Name = "PatientInterest")]
        public static readonly Module PatientInterest = new Module
        {
            Id = 13,
            Name = "ثبت علایق خاص",
            Actions = new List<Action>
            {
                new Action { Prefix = "api/Interests" },
                new Action { Prefix = "api/PatientInterest" },
            },
            IsBase = true
        };

        /// <summary>
        /// Reports and PrintReport (Id 19) both use the prefix "api/Report", and Attendance lists
        /// methods under that same path. One route can therefore appear under more than one module.
        /// </summary>
        [Display(Name = "Reports")]
        public static readonly Module Reports = new Module
        {
            Id = 14,
            Name = "آمار و گزارشات",
            Actions = new List<Action> { new Action  {Prefix = "api/Report" } },
            IsBase = true
        };

        /// <summary>
        /// An empty Actions list: this module names no routes at all. SpeechToText,
        /// CalculateDoctorAndAssistantFinancialAmount and LightPen are the only modules with an
        /// empty list.
        /// </summary>
        [Display(Name = "SpeechToText")]
        public static readonly Module SpeechToText = new Module
        {
            Id = 15,
            Name = "تبدیل صوت به متن",
            Actions = new List<Action> {  },
            IsBase = true
        };

        [Display(Name = "CalculateDoctorAndAssistantFinancialAmount")]
        public static readonly Module CalculateDoctorAndAssistantFinancialAmount = new Module
        {
            Id = 16,
            Name = "محاسبه سهم دستیار و پزشک",
            Actions = new List<Action> {  },
            IsBase = true
        };

        [Display(Name = "Event")]
        public static readonly Module Event = new Module
        {
            Id = 17,
            Name = "ثبت رویداد",
            Actions = new List<Action> { new Action {Prefix = "api/CalenderEvent" } },
            IsBase = true
        };

        [Display(Name = "PatientReminder")]
        public static readonly Module PatientReminder = new Module
        {
            Id = 18,
            Name = "یاد آوری بیماران",
            Actions = new List<Action> { new Action { Prefix = "api/PatientReminder" } },
            IsBase = true
        };

        /// <summary>
        /// Uses a collection expression with a single element, which is equivalent to a one-item
        /// List&lt;Action&gt;.
        /// </summary>
        [Display(Name = "PrintReport")]
        public static readonly Module PrintReport = new Module
        {
            Id = 19,
            Name = "ارائه رسید و چاپ گزارشات",
            Actions = [new Action { Prefix = "api/Report" }],
            IsBase = true
        };

        [Display(Name = "Contacts")]
        public static readonly Module Contacts = new Module
        {
            Id = 20,
            Name = "دفترچه تلفن",
            Actions = new List<Action> { new Action {Prefix = "api/Contact"} },
            IsBase = true
        };

        /// <summary>
        /// This prefix does not start with "api/", so it names a route outside the api path; TV's
        /// "tv" prefix below does the same.
        /// </summary>
        [Display(Name = "Contacts")]
        public static readonly Module Chat = new Module
        {
            Id = 21,
            Name = "چت و گفتگو",
            Actions = new List<Action>
            {
                new Action { Prefix = "OnlineChat" },
            },
            IsBase = true
        };

        /// <summary>
        /// An Action with an empty object initializer is the same as new Action(): a single
        /// descriptor with no Prefix or Methods.
        /// </summary>
        [Display(Name = "OfficialCorrespondence")]
        public static readonly Module OfficialCorrespondence = new Module
        {
            Id = 22,
            Name = "مکاتبات اداری",
            Actions = new List<Action> { new Action  {  } },
            IsBase = true
        };

        
        [Display(Name = "Note")]
        public static readonly Module Note = new Module
        {
            Id = 23,
            Name = "یادداشت و هشدار",
            Actions = new List<Action> { new Action {  } },
            IsBase = true
        };


        [Display(Name = "CenterNotification")]
        public static readonly Module CenterNotification = new Module
        {
            Id = 24,
            Name = "مدیریت اطلاعیه ها",
            Actions = new List<Action>
            {
                new Action { Prefix = "api/Notification" },
            },
            IsBase = true
        };

        [Display(Name = "Encyclopedia")]
        public static readonly Module Encyclopedia = new Module
        {
            Id = 25,
            Name = "دانشنامه",
            Actions = new List<Action> { new Action {  } },
            IsBase = true
        };

        /// <summary>
        /// Only UpdateRoles is named, so other methods under api/UserRole are not listed for this
        /// module.
        /// </summary>
        [Display(Name = "ManageUserRoles")]
        public static readonly Module ManageUserRoles = new Module
        {
            Id = 26,
            Name = "مدیریت پیشرفته دسترسی ها",
            Actions = new List<Action>
            {
                new Action { Prefix = "api/UserRole", Methods = ["UpdateRoles"] },
            },
            IsBase = true
        };

        [Display(Name = "SmsPanel")]
        public static readonly Module SmsPanel = new Module
        {
            Id = 27,
            Name = "سیستم پیامک",
            Actions = new List<Action> { new Action { Prefix = "api/Sms" } },
            IsBase = true
        };

        [Display(Name = "PatientPanel")]
        public static readonly Module PatientPanel = new Module
        {
            Id = 28,
            Name = "پنل اختصاصی برای بیمار",
            Actions = new List<Action> { new Action {  } },
            IsBase = true
        };

        /// <summary>
        /// IsBase is not assigned from here on, so Ids 29 to 47 keep the property's default value.
        /// The modules above all set it to true explicitly.
        /// </summary>
        [Display(Name = "AddImages")]
        public static readonly Module AddImages = new Module
        {
            Id = 29,
            Name = "اسکن تصاویر",
            Actions = new List<Action> { new Action { Prefix = "api/Gallery" } },
        };

        [Display(Name = "CustomerClub")]
        public static readonly Module CustomerClub = new Module
        {
            Id = 30,
            Name = "باشگاه مشتریان",
            Actions = new List<Action> { new Action() },
        };
        
        [Display(Name = "DentalModule")]
        public static readonly Module DentalModule = new Module
        {
            Id = 31,
            Name = "ماژول دندان پزشکی",
            Actions = new List<Action>
            {
                new Action { Prefix = "api/DentalHistory" },
                new Action { Prefix = "api/DentalStatus" }
            },
        };

        [Display(Name = "ParaClinicModule")]
        public static readonly Module ParaClinicModule = new Module
        {
            Id = 32,
            Name = "ماژول پاراکلینیک و جوابدهی",
            Actions = new List<Action>
            {
                new Action { Prefix = "api/ParaClinicReport" },
                new Action { Prefix = "api/ParaClinicReportTemplate" }
            },
        };

        [Display(Name = "LightPen")]
        public static readonly Module LightPen = new Module
        {
            Id = 33,
            Name = "قلم نوری + اضافه کردن متن + ویزیت الکترونیک",
            Actions = new List<Action> { },
        };

        [Display(Name = "Accounting")]
        public static readonly Module Accounting = new Module
        {
            Id = 34,
            Name = "حسابداری پیشرفته",
            Actions = new List<Action>
            {
                new Action { Prefix = "api/Accounting" }
            },
        };

        /// <summary>
        /// The first Action gives a full path in Methods with no Prefix, which ties the module to
        /// that one endpoint. The other three cover whole prefixes.
        /// </summary>
        [Display(Name = "WareHouse")]
        public static readonly Module WareHouse = new Module
        {
            Id = 35,
            Name = "انبارداری",
            Actions = new List<Action>
            {
                new Action { Methods = ["api/Material/GetMaterialKardex"] },
                new Action { Prefix = "api/WareHouse" },
                new Action { Prefix = "api/WareHouseTransferService" },
                new Action { Prefix = "api/Factor" },
            },
        };

        /// <summary>
        /// Both Methods entries are full paths under api/Report, the prefix also used by Reports
        /// and PrintReport. No Prefix is set on this Action.
        /// </summary>
        [Display(Name = "Attendance ")]
        public static readonly Module Attendance = new Module
        {
            Id = 36,
            Name = "ماژول حضور و غیاب",
            Actions = new List<Action>
            {
                new Action { Methods = ["api/Report/GetSecretaryRollCallReport", "api/Report/GetSecretaryRollCallReport"] }
            },
        };

        [Display(Name = "OnlineConsultant ")]
        public static readonly Module OnlineConsultant = new Module
        {
            Id = 37,
            Name = "مشاوره آنلاین",
            Actions = new List<Action> { new Action { Prefix = "api/OnlineConsultant" } },
        };

        [Display(Name = "OnlineVideoConsultant ")]
        public static readonly Module OnlineVideoConsultant = new Module
        {
            Id = 38,
            Name = "مشاوره ویدئویی",
            Actions = new List<Action> { new Action() },
        };

        /// <summary>
        /// The Display names from Attendance through CloudServiceWithImages end in a trailing
        /// space, which is part of the string that reflection returns.
        /// </summary>
        [Display(Name = "TV ")]
        public static readonly Module TV = new Module
        {
            Id = 39,
            Name = "مشاهده صف بیماران TV",
            Actions = new List<Action> { new Action{Prefix = "tv"} },
        };

        [Display(Name = "CloudService ")]
        public static readonly Module CloudService = new Module
        {
            Id = 40,
            Name = "سرویس ابری",
            Actions = new List<Action> { new Action {} },
        };

        [Display(Name = "CloudServiceWithImages ")]
        public static readonly Module CloudServiceWithImages = new Module
        {
            Id = 41,
            Name = "سرویس ابری به همراه تصاویر",
            Actions = new List<Action> { new Action {}, },
        };


        /// <summary>
        /// This Methods entry starts with "/", unlike the other full paths in Attendance and
        /// WareHouse. Any comparison against it sees the leading slash as part of the value.
        /// </summary>
        [Display(Name = "Survey")]
        public static readonly Module Survey = new Module
        {
            Id = 42,
            Name = "نظرسنجی",
            Actions = new List<Action> { new Action { Methods = ["/api/Sms/GetReceivedMessages"] } },
        };


        [Display(Name = "Salary")]
        public static readonly Module Salary = new Module
        {
            Id = 43,
            Name = "حقوق و دستمزد",
            Actions = new List<Action> { new Action() },
        };

        [Display(Name = "MedicalDocument")]
        public static readonly Module MedicalDocument = new Module
        {
            Id = 44,
            Name = "ماژول اسناد پزشکی",
            Actions = new List<Action> { new Action() },
        };


        /// <summary>
        /// Shares the "api/ParaClinicReport" prefix with ParaClinicModule (Id 32), so that route is
        /// listed under both modules.
        /// </summary>
        [Display(Name = "Radiology")]
        public static readonly Module Radiology = new Module
        {
            Id = 45,
            Name = "ماژول تصویربرداری",
            Actions = new List<Action>
            {
                new Action { Prefix = "api/ParaClinicReport" }
            },
        };
        /// <summary>
        /// Lab uses Id 47; no module in this class has Id 46.
        /// </summary>
        [Display(Name = "Lab")]
        public static readonly Module Lab = new Module
        {
            Id = 47,
            Name = "ماژول آزمایشگاه",
            Actions = new List<Action>
            {
                new Action { Prefix = "api/Laboratory" }
            },
        };
   
        /// <summary>
        /// Returns a newly built list on each call, so callers can change the list without
        /// affecting later calls. The order is not Id order: DentalModule (Id 31) comes after
        /// MedicalDocument (Id 44). The list holds 46 entries, one for each field above. Because
        /// the fields are listed by hand, a field that is left out here never appears to callers of
        /// GetAll.
        /// </summary>
        public static List<Module> GetAll() =>
        [
            FilingElectronicFile, ReceptionAndFund, OnlineReserveTime, WaitingVisit, PatientHistory,
            ElectronicPrescribe, SendElectronicPrescribeToPatient, DrugInterference, InsuranceManagement, VitalSign,
            TextLaboratory, Allergies, PatientInterest, Reports, SpeechToText, CalculateDoctorAndAssistantFinancialAmount,
            Event, PatientReminder, PrintReport, Contacts, Chat, OfficialCorrespondence, Note, CenterNotification,
            Encyclopedia, ManageUserRoles, SmsPanel, PatientPanel, AddImages, CustomerClub, ParaClinicModule, LightPen,
            Accounting, WareHouse, Attendance, OnlineConsultant, OnlineVideoConsultant, TV, CloudService,
            CloudServiceWithImages, Survey, Salary, MedicalDocument, DentalModule,Radiology,Lab
        ];
    }
