/*
 * Builds the application's role hierarchy as a tree of Role objects and hands it out with
 * sequential integer Ids. The top-level sections live in static readonly fields. Each is a nested
 * object initializer with a Name, a DisplayName and optional Children. GetRolesTree asks GetNodes
 * for the sections in a fixed order, then passes that list to ConsumeIds. ConsumeIds resets a
 * shared static counter and numbers every role depth-first, each parent before its children. The
 * same Role instances are reused on every call, so each call rewrites their Ids in place, and a
 * role's Id depends only on its position in that walk.
 */
using System.Linq;

namespace VelraNo.Shared.Common;

/// <summary>
/// Static holder with no instance state. All role nodes and the numbering counter are static
/// fields, so every caller works with one shared set of Role objects and one counter.
/// </summary>
public static class RolesTree
{
    /// <summary>
    /// Running Id counter shared by the outer ConsumeIds call and all of its recursive calls. It is
    /// not kept per tree, so the outer call must reset it; GetRolesTree does this with reset: true.
    /// Without a reset, a second pass would continue from the last Id of the previous pass instead
    /// of starting again at 1.
    /// </summary>
    private static int _counter;

    /// <summary>
    /// Runs once, before the class is first used. The static field initializers above run first, so
    /// every Role object already exists by then, with no Ids assigned yet.
    /// </summary>
    static RolesTree()
    {
        // Starting value, so the first ++_counter gives 1. GetRolesTree sets the counter to zero
        // again before each pass, so Ids start at 1 on every call, not only the first.
        _counter = 0;
    }



    /// <summary>
    /// First entry in GetNodes, so in the depth-first numbering this root gets Id 1 as long as it
    /// stays first. Its whole subtree fills Ids 1 through 19, ending with EditPictures. No Id is
    /// written here; ConsumeIds sets one on every call.
    /// </summary>
    private static readonly Role _DashboardNode = new()
    {
        DisplayName = "داشبورد",
        Name = "Dashboard",
        Children =
        [
            new Role
            {
                // Nested group. ConsumeIds finishes all of a role's Children before it moves to
                // the next sibling. So ProfileSection gets 2, Profile and ChangePassword get 3 and
                // 4, and only then does the sibling SmsPanelMenu get 5.
                Name = "ProfileSection",
                DisplayName = "پروفایل",
                Children =
                [
                    new Role
                    {
                        // Leaf role with no Children. ConsumeIds treats a null Children like an
                        // empty list and does not recurse, so a leaf uses exactly one Id.
                        DisplayName = "پروفایل",
                        Name = "Profile"
                    },
                    new Role
                    {
                        DisplayName = "تغییر رمز",
                        Name = "ChangePassword"
                    }
                ]
            },
            new Role
            {
                Name = "SmsPanelMenu",
                DisplayName = "پنل پیامک",
                Children =
                [
                    new Role
                    {
                        // Only Name and DisplayName are set; Id is left for ConsumeIds. With the
                        // current layout, SendSingleSms gets 6 and SendGroupSms gets 7, right
                        // after their parent SmsPanelMenu at 5.
                        DisplayName = "پیام اختصاصی",
                        Name = "SendSingleSms"
                    },
                    new Role
                    {
                        DisplayName = "پیام گروهی",
                        Name = "SendGroupSms"
                    }
                ]
            },
            new Role
            {
                Name = "DashboardOnlineConsultant",
                DisplayName = "مشاوره آنلاین"
            },
            new Role
            {
                Name = "DeleteQueue",
                DisplayName = "حذف صف"
            },

            new Role
            {
                Name = "ReportSecretaryWorkTime",
                DisplayName = "گزارش کارکرد منشی"
            },
            new Role
            {
                Name = "ParaClinicReport",
                DisplayName = "جوابدهی",
                Children =
                [
                    new Role
                    {
                        // Third level under the dashboard root, Id 12 in the current layout. Ids
                        // are positions in the walk, not fixed values. Adding or removing a role
                        // anywhere earlier in the walk shifts this Id and the Id of every role
                        // after it.
                        DisplayName = "ایجاد",
                        Name = "AddParaClinicReport"
                    },
                    new Role
                    {
                        DisplayName = "ویرایش",
                        Name = "EditParaClinicReport"
                    },
                    new Role
                    {
                        DisplayName = "خدمات ارائه شده",
                        Name = "ParaClinicReportServices",
                    }
                ]
            },
            new Role
            {
                Name = "AddElectronicPrescribe",
                DisplayName = "ثبت نسخه الکترونیک"
            },
            new Role
            {
                Name = "PrintPrescribe",
                DisplayName = "چاپ نسخه"
            },
            new Role
            {
                Name = "AddEvent",
                DisplayName = "ثبت رویداد"
            },
             new Role
            {
                Name = "DeletePictures",
                DisplayName = "حذف تصاویر"
            },
             new Role
            {
                Name = "EditPictures",
                DisplayName = "ویرایش تصاویر"
            },
        ],

    };

    /// <summary>
    /// Second entry in GetNodes, so its Id follows the last Id of the dashboard subtree: 19 + 1 =
    /// 20. Its fourteen children are all leaves and take 21 through 34 in the order listed. Moving
    /// a child within this list changes which of those Ids it gets.
    /// </summary>
    private static readonly Role _ReceptionAndCacheNode = new()
    {
        Name = "Reception",
        DisplayName = "پذیرش و صندوق",
        Children =
        [
            new Role { Name = "AddReception", DisplayName = "ثبت" },
            new Role { Name = "EditReception", DisplayName = "ویرایش" },
            new Role { Name = "Cash", DisplayName = "صندوق" },
            new Role { Name = "TodayReception", DisplayName = "پذیرش های امروز" },
            new Role { Name = "DebtSettlement", DisplayName = "تسویه بدهی" },
            new Role { Name = "ReceptionDiscount", DisplayName = "تخفیف" },
            new Role { Name = "ReceptionAddPatientReminder", DisplayName = "ثبت یادآوری" },
            new Role { Name = "ReceptionAddPatient", DisplayName = "ایجاد بیمار" },
            new Role { Name = "ReceptionEditPatient", DisplayName = "ویرایش بیمار" },
            new Role { Name = "ReceptionAddGallery", DisplayName = "ایجاد تصاویر" },
            new Role { Name = "RevokeReception", DisplayName = "ابطال پذیرش" },
            new Role { Name = "ChangeReceptionServicesPrice", DisplayName = "تغییر قیمت خدمات" },
            new Role { Name = "ChangeReceptionPayable", DisplayName = "تغییر قابل پرداخت پذیرش " },
            new Role { Name = "ChangeReceptionDate", DisplayName = "تغییر تاریخ ثبت پذیرش " },
        ],
    };

    /// <summary>
    /// Third root. The reception subtree ends at 34, so this root gets 35 and its eight leaf
    /// children take 36 through 43. The next root therefore begins at 44.
    /// </summary>
    private static readonly Role _ReserveTimeNode = new()
    {
        Name = "ReserveTime",
        DisplayName = "رزرو وقت",
        Children =
        [
            new Role { Name = "ReserveTimeAdd", DisplayName = "افزودن" },
            new Role { Name = "ReserveTimeMerge", DisplayName = "ادغام نوبت" },
            new Role { Name = "ReserveTimeDelete", DisplayName = "حذف" },
            new Role { Name = "ReserveTimeGuest", DisplayName = "ثبت نوبت مهمان" },
            new Role { Name = "ReserveTimeSendSms", DisplayName = "ارسال پیامک" },
            new Role { Name = "ReserveTimeCancel", DisplayName = "کنسل نوبت" },
            new Role { Name = "ReserveTimeReport", DisplayName = "گزارش" },
            new Role { Name = "PrintReserveTime", DisplayName = "خروجی" },
        ],
    };

    /// <summary>
    /// Fourth root, Id 44 in the current order. It mixes leaves with two-level groups, and
    /// ConsumeIds flattens them in visiting order. AddPatient is 45, EditPatient 46 and
    /// PatientHistory 47. ScanGalleryImage is 48, with its children at 49 and 50, and
    /// PatientVitalSign is 51, with its six children at 52 through 57. The last child,
    /// PatientReport, closes the subtree at 82.
    /// </summary>
    private static readonly Role _PatientsNode = new()
    {
        Name = "Patients",
        DisplayName = "بیماران",
        Children =
        [
            new Role { Name = "AddPatient", DisplayName = "ایجاد" },
            new Role { Name = "EditPatient", DisplayName = "ویرایش" },

            new Role { Name = "PatientHistory", DisplayName = "سوابق" },

            new Role
            {
                Name = "ScanGalleryImage", DisplayName = "اسکن تصاویر",
                Children =
                [
                    new Role { Name = "CreateGalleryImage", DisplayName = "ایجاد تصاویر" },
                    new Role { Name = "EditGalleryImage", DisplayName = "ویرایش مشخصات تصاویر" },
                ],
            },
            new Role
            {
                Name = "PatientVitalSign", DisplayName = "علائم حیاتی",
                Children =
                [
                    new Role { Name = "AddPatientVitalSign", DisplayName = "ایجاد" },
                    new Role { Name = "EditPatientVitalSign", DisplayName = "ویرایش" },
                    new Role { Name = "DeletePatientVitalSign", DisplayName = "حذف" },
                    new Role { Name = "VitalSignChart", DisplayName = "نمودار علائم حیاتی" },
                    new Role { Name = "GrowthChart", DisplayName = "نمودار رشد" },
                    new Role { Name = "VitalSignReport", DisplayName = "گزارش" },
                ],
            },
            new Role
            {
                Name = "PatientLaboratory", DisplayName = "آزمایش ",
                Children =
                [
                    new Role { Name = "CreatePatientLaboraory", DisplayName = "ایجاد" },
                    new Role { Name = "DeletePatientLaboraory", DisplayName = "حذف" },
                ],
            },
            new Role
            {
                Name = "PatientAllergy", DisplayName = "آلرژی ",
                Children =
                [
                    new Role { Name = "AddPatientAllergy", DisplayName = "ایجاد" },
                    new Role { Name = "DeletePatientAllergy", DisplayName = "حذف" },
                ],
            },
            new Role
            {
                Name = "PatientInterest", DisplayName = "علایق خاص",
                Children =
                [
                    new Role { Name = "AddPatientInterest", DisplayName = "ایجاد" },
                    new Role { Name = "DeletePatientInterest", DisplayName = "حذف" },
                ],
            },
            new Role
            {
                Name = "PatientDisease", DisplayName = "بیماری خاص",
                Children =
                [
                    new Role { Name = "PatientDiseaseAdd", DisplayName = "ایجاد" },
                    new Role { Name = "PatientDiseaseDelete", DisplayName = "حذف" },
                ],
            },
            new Role { Name = "PatientSms", DisplayName = "پیامک" },
            new Role { Name = "PatientSummary", DisplayName = "خلاصه ویزیت" },
            new Role { Name = "PatientGallery", DisplayName = "آخرین تصاویر" },
            new Role { Name = "ChangePatientSalamatPhone", DisplayName = "تغییر شماره بیمه سلامت" },

            new Role
            {
                Name = "PatientReminder", DisplayName = "یادآوری",
                Children =
                [
                    new Role { Name = "PatientReminderAdd", DisplayName = "ایجاد" },
                    new Role { Name = "PatientReminderEdit", DisplayName = "ویرایش" },
                    new Role { Name = "PatientRemindeDelete", DisplayName = "ویرایش" },
                ],
            },
            new Role
            {
                Name = "PatientTreatmentPeriod", DisplayName = "طرح درمان",
                Children =
                [
                    new Role { Name = "PatientTreatmentPeriodAdd", DisplayName = "ایجاد" },
                    new Role { Name = "PatientTreatmentPeriodEdit", DisplayName = "ویرایش" },
                    new Role { Name = "PatientTreatmentPeriodDelete", DisplayName = "ویرایش" },
                ],
            },
            new Role { Name = "PatientReport", DisplayName = "گزارشات " },
        ],
    };

    /// <summary>
    /// Fifth root at Id 83, one past PatientReport's 82. All fifteen children are leaves and take
    /// 84 through 98, so the next root starts at 99.
    /// </summary>
    private static readonly Role _VisitNode = new()
    {
        Name = "Visit",
        DisplayName = "ویزیت",
        Children =
        [
            new Role { Name = "AddVisitText", DisplayName = "افزودن متن" },
            new Role { Name = "AddVisitImage", DisplayName = "افزودن تصاویر" },
            new Role { Name = "VisitReferenceRecords", DisplayName = "سوابق مراجعه " },
            new Role { Name = "VisitVitalSign", DisplayName = "علائم حیاتی " },
            new Role { Name = "VisitLaboratories", DisplayName = "آزمایش" },
            new Role { Name = "VisitAllerigies", DisplayName = "آلرژی " },
            new Role { Name = "VisitSpecialDiseases", DisplayName = "بیماری های خاص" },
            new Role { Name = "VisitPatientInterest", DisplayName = "علایق خاص" },
            new Role { Name = "VisitElectronicPrescribe", DisplayName = "نسخه الکترونیک" },
            new Role { Name = "VisitTreatment", DisplayName = "طرح درمان" },
            new Role { Name = "VisitDeliveredServices", DisplayName = "خدمات ارائه شده" },
            new Role { Name = "VisitReferrlaInformation", DisplayName = "اطلاعات ارجاع" },
            new Role { Name = "VisitSummary", DisplayName = "خلاصه وضعیت" },
            new Role { Name = "VisitLatestPictures", DisplayName = "آخرین تصاویر" },
            new Role { Name = "VisitReminder", DisplayName = "یادآوری " },
        ],
    };

    /// <summary>
    /// Sixth root, Id 99. Nested report groups are numbered where they stand among the leaves.
    /// InsuranceReport is 100 and the date-range leaves follow up to 107. ReceptionReport gets 108
    /// and its seven children 109 through 115, and only then does ReportCachReportMenu get 116. The
    /// final child, AllReport, ends the subtree at 128.
    /// </summary>
    private static readonly Role _ReportsNode = new()
    {
        Name = "Reports",
        DisplayName = "گزارشات",
        Children =
        [
            new Role { Name = "InsuranceReport", DisplayName = "گزارش بر اساس بیمه" },
            new Role { Name = "ReportToday", DisplayName = "گزارش روز جاری " },
            new Role { Name = "ReportOneDayAgo", DisplayName = "گزارش  یک روز گذشته " },
            new Role { Name = "ReportSevenDaysAgo", DisplayName = "گزارش 7 روز گذشته " },
            new Role { Name = "ReportThirtyDaysAgo", DisplayName = "گزارش 30 روز گذشته" },
            new Role { Name = "ReportOneYearAgo", DisplayName = "گزارش یک سال گذشته " },
            new Role { Name = "ReportAllDates", DisplayName = "گزارش بین دو تاریخ " },
            new Role { Name = "ReportAccessOtherUserData", DisplayName = "مشاهده گزارش  کاربران دیگر " },
            new Role
            {
                Name = "ReceptionReport", DisplayName = "گزارش پذیرش",
                Children =
                [
                    new Role { Name = "ReportReceptionReceipt", DisplayName = "رسید" },
                    new Role { Name = "ReportReceptionShow", DisplayName = "نمایش" },
                    new Role { Name = "ReportReceptionEdit", DisplayName = "ویرایش" },
                    new Role { Name = "ReportReceptionRevoke", DisplayName = "ابطال" },
                    new Role { Name = "ReportReceptionReport", DisplayName = "گزارش" },
                    new Role { Name = "ReportReceptionPrintPrescribe", DisplayName = "چاپ نسخه" },
                    new Role { Name = "ReportReceptionExport", DisplayName = "خروجی" },
                ],
            },
            new Role
            {
                Name = "ReportCachReportMenu", DisplayName = "گزارش صندوق",
                Children =
                    [
                        new Role { Name = "ReportCachReport", DisplayName = "گزارش" },
                        new Role { Name = "ReportCachExport", DisplayName = "خروجی" },
                    ],
            },
            new Role
            {
                Name = "ReportUsedMaterial", DisplayName = "گزارش مواد مصرفی",
                Children =
                [
                    new Role { Name = "ReportUsedMaterialReport", DisplayName = "گزارش" },
                    new Role { Name = "ReportUsedMaterialExport", DisplayName = "خروجی" },
                ],
            },
            new Role
            {
                Name = "DoctorPercentageReport", DisplayName = "گزارش سهم پزشک",
                Children =
                [
                    new Role { Name = "DoctorPercentageReportReport", DisplayName = "گزارش" },
                    new Role { Name = "DoctorPercentageReportExport", DisplayName = "خروجی" },
                ],
            },
            new Role
            {
                Name = "SupplementaryInsuranceReport", DisplayName = "گزارش بیمه تکمیلی",
                Children =
                [
                    new Role { Name = "SupplementaryInsuranceReportReport", DisplayName = "گزارش" },
                    new Role { Name = "SupplementaryInsuranceReportExport", DisplayName = "خروجی" },
                ],
            },
            new Role { Name = "AllReport", DisplayName = "گزارش کلی" },
        ],
    };

    /// <summary>
    /// Root with no Children. ConsumeIds gives it one Id (129 in the current order), and the Any()
    /// check skips recursion.
    /// </summary>
    private static readonly Role _ChatNode = new()
    {
        Name = "Chat",
        DisplayName = "گفتگو"
    };

    /// <summary>
    /// Root with two leaf children. In the current order it takes 130 and its children take 131 and
    /// 132.
    /// </summary>
    private static readonly Role _CorrespondenceNode = new()
    {
        Name = "Correspondence",
        DisplayName = "مکاتبات",
        Children =
        [
            new Role { Name = "CorrespondenceIncomingLetters", DisplayName = "نامه های دریافتی" },
            new Role { Name = "CorrespondenceSendLetters", DisplayName = "نامه های ارسالی" },
        ],
    };

    /// <summary>
    /// Largest section, with the deepest nesting. Under Doctors, groups such as DoctorShift and
    /// DoctorService have their own children, which gives four levels: BasicMenu, Doctors,
    /// DoctorShift, AddDooctorShift. ConsumeIds has no depth limit, so every level is numbered by
    /// the same parent-then-children rule. The root is 133 in the current order.
    /// </summary>
    private static readonly Role _BasicMenuNode = new()
    {
        DisplayName = "اطلاعات پایه",
        Name = "BasicMenu",
        Children =
        [
            new Role
            {
                // Each group here has the same shape: a parent role followed by leaf roles for
                // single actions. Contact is the first child, so it gets the BasicMenu Id plus one
                // (134), and its four actions get 135 through 138 before ContactGroup continues.
                Name = "Contact",
                DisplayName = "مخاطبین",
                Children =
                [
                    new Role { Name = "AddContact", DisplayName = "افزودن" },
                    new Role { Name = "EditContact", DisplayName = "ویرایش" },
                    new Role { Name = "DeleteContact", DisplayName = "حذف" },
                    new Role { Name = "ReportContact", DisplayName = "گزارش" },
                ],
            },
            new Role
            {
                Name = "ContactGroup",
                DisplayName = " گروه مخاطبین",
                Children =
                [
                    new Role { Name = "AddContactGroup", DisplayName = "افزودن" },
                    new Role { Name = "EditContactGroup", DisplayName = "ویرایش" },
                    new Role { Name = "ReportContactGroup", DisplayName = "گزارش" },
                ],
            },
            new Role
            {
                DisplayName = "پزشکان",
                Name = "Doctors",
                Children =
                [
                    new Role { Name = "AddDoctor", DisplayName = "افزودن" },
                    new Role { Name = "EditDoctor", DisplayName = "ویرایش" },
                    new Role { Name = "DeleteDoctor", DisplayName = "حذف" },
                    new Role { Name = "DoctorDetail", DisplayName = "جزئیات" },
                    new Role { Name = "DoctorReport", DisplayName = "گزارش" },
                    new Role { Name = "DoctorVitalSign", DisplayName = "پارامتر های علائم حیاتی" },
                    new Role
                    {
                        Name = "DoctorShift", DisplayName = "شیفت",
                        Children =
                            [
                                new Role { Name = "AddDooctorShift", DisplayName = "افزودن" },
                                new Role { Name = "EditDoctorShift", DisplayName = "ویرایش" },
                                new Role { Name = "RemoveDoctorShift", DisplayName = "حذف" },
                            ],
                    },
                    new Role
                    {
                        Name = "DoctorService", DisplayName = "خدمات",
                        Children =
                            [
                                new Role { Name = "AddDoctorService", DisplayName = "افزودن " },
                                new Role { Name = "EditDoctorService", DisplayName = "ویرایش " },
                                new Role { Name = "RemoveDoctorService", DisplayName = "حذف " },
                                new Role { Name = "CopyDoctorService", DisplayName = "کپی " },
                                new Role { Name = "ReportDoctorService", DisplayName = "گزارش " },
                            ],
                    },
                    new Role
                    {
                        Name = "DoctorSecretary", DisplayName = "منشی ها",
                        Children =
                        [
                            new Role { Name = "AddDoctorSecretary", DisplayName = "ثبت منشی " },
                            new Role { Name = "RemoveSecretaryFromDoctor", DisplayName = "حذف منشی " },
                        ],
                    },
                    new Role
                    {
                        Name = "DoctorReasonForReference", DisplayName = "نسخه های پرکاربرد",
                        Children =
                            [
                                new Role { Name = "AddDoctorReasonForReference", DisplayName = "افزودن " },
                                new Role { Name = "EditDoctorReasonForReference", DisplayName = "ویرایش " },
                                new Role { Name = "DeleteDoctorReasonForReference", DisplayName = "حذف " },
                            ],
                    },
                    new Role
                    {
                        Name = "DoctorDrugInterference", DisplayName = "تداخل دارویی",
                        Children =
                        [
                            new Role { Name = "DoctorDrugInterferenceAdd", DisplayName = "افزودن" },
                            new Role { Name = "DoctorDrugInterferenceEdit", DisplayName = "ویرایش" },
                            new Role { Name = "DoctorDrugInterferenceDelete", DisplayName = "حذف" },
                        ],
                    },
                    new Role
                    {
                        Name = "DoctorTextLaboratory", DisplayName = "آزمایش ها",
                        Children =
                        [
                            new Role { Name = "DoctorTextLaboratoryAdd", DisplayName = "افزودن" },
                            new Role { Name = "DoctorTextLaboratoryEdit", DisplayName = "ویرایش" },
                            new Role { Name = "DoctorTextLaboratoryDelete", DisplayName = "حذف" },
                        ],
                    },

                    new Role
                    {
                        Name = "DoctorSetting", DisplayName = "تنظیمات",
                    },
                    new Role { Name = "Notes", DisplayName = "یادداشت" },
                    new Role { Name = "Setting", DisplayName = "تنظیمات" },
                    new Role { Name = "VisitDrug", DisplayName = "تجویز دارو" },
                    new Role { Name = "VisitParaClinic", DisplayName = "تجویز خدمات" },
                    new Role { Name = "PrescribeDrug", DisplayName = "دارو های تجویز شده" },
                    new Role { Name = "PrescribeLaboratory", DisplayName = "پاراکلینیک های تجویز شده" },

                ],
            },

            new Role
            {
                Name = "Secretaries",
                DisplayName = "منشی ها",
                Children =
                [
                    new Role { Name = "AddSecretary", DisplayName = "افزودن" },
                    new Role { Name = "EditSecretary", DisplayName = "ویرایش" },
                    new Role { Name = "DeleteSecretary", DisplayName = "حذف" },
                    new Role { Name = "SecretaryReport", DisplayName = "گزارش" },
                ],
            },
            new Role
            {
                Name = "Assistants",
                DisplayName = "دستیاران",
                Children =
                [
                    new Role { Name = "AddAssistant", DisplayName = "ایجاد" },
                    new Role { Name = "EditAssistant", DisplayName = "ویرایش" },
                    new Role { Name = "DeleteAssistant", DisplayName = "حذف" },
                    new Role { Name = "ReportAssistant", DisplayName = "گزارش" },
                    new Role
                    {
                        Name = "AssistantServices", DisplayName = "خدمات",
                        Children =
                        [
                            new Role { Name = "AddAssistantServices", DisplayName = "افزودن " },
                            new Role { Name = "EditAssistantServices", DisplayName = "ویرایش " },
                            new Role { Name = "DeleteAssistantServices", DisplayName = "حذف " },
                            new Role { Name = "AssistantServiceMaterial", DisplayName = " اقلام مصرفی" },
                        ]
                    },
                ],
            },

            new Role
            {
                Name = "Services",
                DisplayName = "کدینگ خدمات",
                Children =
                [
                    new Role { Name = "AddServices", DisplayName = "ایجاد" },
                    new Role { Name = "EditServices", DisplayName = "ویرایش" },
                    new Role { Name = "DeleteServices", DisplayName = "حذف" },
                ],
            },

            new Role
            {
                Name = "CenterService", DisplayName = "خدمات مرکز",
                Children =
                [
                    new Role { Name = "AddCenterService", DisplayName = "افزودن" },
                    new Role { Name = "EditCenterService", DisplayName = "ویرایش" },
                    new Role { Name = "DeleteCenterService", DisplayName = "حذف" },
                    new Role { Name = "CenterServiceCopy", DisplayName = "کپی خدمات" },
                    new Role { Name = "CenterServiceMaterial", DisplayName = "مواد مصرفی" },
                ],
            },

            new Role
            {
                Name = "Insurances",
                DisplayName = "بیمه ها",
                Children =
                [
                    new Role { Name = "InsurancesFunds", DisplayName = "صندوق های بیمه" },
                ],
            },

            new Role
            {
                Name = "AllInsurancesReport",
                DisplayName = "گزارش بیمه"
            },

            new Role
            {
                Name = "BookLetInsuranceType",
                DisplayName = "نوع دفترچه",
                Children =
                    [
                        new Role { Name = "AddBookLetInsuranceType", DisplayName = "ایجاد" },
                        new Role { Name = "EditBookLetInsuranceType", DisplayName = "ویرایش" },
                        new Role { Name = "DeleteBookLetInsuranceType", DisplayName = "حذف" },
                    ]
            },

            new Role
            {
                Name = "DeliverSalamatService",
                DisplayName = "ارائه خدمات بیمه سلامت"
            },

            new Role
            {
                Name = "Department",
                DisplayName = "بخش ها",
                Children =
                [
                    new Role { Name = "AddDepartment", DisplayName = "افزودن" },
                    new Role { Name = "EditDepartment", DisplayName = "ویرایش" },
                    new Role { Name = "DeleteDepartment", DisplayName = "حذف" },
                ],
            },

            new Role
            {
                Name = "Jobs",
                DisplayName = "مشاغل",
            },

            new Role
            {
                Name = "Disease",
                DisplayName = "بیماری های خاص",
                Children =
                [
                    new Role { Name = "AddDisease", DisplayName = "ایجاد" },
                    new Role { Name = "EditDisease", DisplayName = "ویرایش" },
                    new Role { Name = "DeleteDisease", DisplayName = "حذف" },
                ],
            },

            new Role
            {
                Name = "CenterDevices",
                DisplayName = "دستگاه های مرکز",
                Children =
                [
                    new Role { Name = "AddCenterDevices", DisplayName = "افزودن" },
                    new Role { Name = "EditCenterDevices", DisplayName = "ویرایش" },
                    new Role { Name = "DeleteCenterDevices", DisplayName = "حذف" },
                ],
            },

            new Role
            {
                Name = "BodyOrgan",
                DisplayName = "اعضای بدن",
                Children =
                [
                    new Role { Name = "AddBodyOrgan", DisplayName = "ایجاد" },
                    new Role { Name = "EditBodyOrgan", DisplayName = "ویرایش" },
                    new Role { Name = "DeleteBodyOrgan", DisplayName = "حذف" },
                    new Role { Name = "ReportBodyOrgan", DisplayName = "گزارش" },
                ],
            },

            new Role
            {
                Name = "Bank",
                DisplayName = "بانک ها",
                Children =
                [
                    new Role { Name = "AddBank", DisplayName = "ایجاد" },
                    new Role { Name = "EditBank", DisplayName = "ویرایش" },
                    new Role { Name = "DeleteBank", DisplayName = "حذف" },
                ],
            },

            new Role { Name = "ChargeSmsPanel", DisplayName = "شارژ پنل پیامک" },

            new Role
            {
                Name = "Employee",
                DisplayName = "کاربران",
                Children =
                [
                    new Role { Name = "AddEmployee", DisplayName = "ایجاد" },
                    new Role { Name = "UpdateEmployee", DisplayName = "ویرایش" },
                    new Role { Name = "DeleteEmployee", DisplayName = "حذف" },
                ],
            },

        ],
    };

    /// <summary>
    /// Tenth root. Like every root, its Id is one more than the size of all earlier sections
    /// combined. It changes whenever any of the nine sections listed before it in GetNodes gains or
    /// loses a role, even if this subtree is untouched.
    /// </summary>
    private static readonly Role _AccountingNode = new()
    {
        Name = "Accounting",
        DisplayName = "مالی",
        Children =
        [
            new Role
            {
                // First child group, so its Id is the accounting root's Id plus one. Its three
                // actions take the next three Ids, and AccountingPerson follows directly after
                // them.
                Name = "FinancialYear",
                DisplayName = "سال مالی",
                Children =
                [
                    new Role { Name = "AddFinancialYear", DisplayName = "افزودن" },
                    new Role { Name = "UpdateFinancialYear", DisplayName = "ویرایش" },
                    new Role { Name = "DeleteFinancialYear", DisplayName = "حذف" },
                ],
            },
            new Role
            {
                Name = "AccountingPerson",
                DisplayName = "طرف حساب",
                Children =
                [
                    new Role { Name = "AddAccountingPerson", DisplayName = "افزودن" },
                    new Role { Name = "EditAccountingPerson", DisplayName = "ویرایش" },
                    new Role { Name = "DeleteAccountingPerson", DisplayName = "حذف" },
                ],
            },
            new Role { Name = "AccountDocumentBrowse", DisplayName = "مرور حساب" },
            new Role { Name = "AddAccounDocument", DisplayName = "ثبت سند حسابداری" },
            new Role { Name = "AccountDocumentList", DisplayName = "لیست اسناد" },
            new Role
            {
                Name = "AdministrativeCost",
                DisplayName = "هزینه ها",
                Children =
                [
                    new Role { Name = "AddAdministrativeCost", DisplayName = "افزودن" },
                    new Role { Name = "EditAdministrativeCost", DisplayName = "ویرایش" },
                    new Role { Name = "DeleteAdministrativeCost", DisplayName = "حذف" },
                ],
            },
            new Role { Name = "UpdateCenterAccountingCodes", DisplayName = "بروز رسانی کد های حسابداری" },
            new Role { Name = "AccountDocumentCost", DisplayName = "سند هزینه" },
            new Role { Name = "AccountDocumentIncome", DisplayName = "سند درآمد" },
            new Role { Name = "AccountDocumentCashWithdrawal", DisplayName = "برداشت" },
            new Role { Name = "AccountDocumentCashDeposit", DisplayName = "واریز" },
            new Role { Name = "AccountDocumentReceipt", DisplayName = "رسید دریافت" },
            new Role { Name = "AccountDocumentPaymentNotice", DisplayName = "اعلامیه پرداخت" },
            new Role { Name = "AccountDocumentMoneyTransfer", DisplayName = "انتقال وجه" },
        ],
    };

    /// <summary>
    /// Eleventh root. Several children declare Children inline after DisplayName. That is the same
    /// object initializer form used elsewhere, so the brace layout has no effect on the numbering.
    /// Only the order of roles in each list counts.
    /// </summary>
    private static readonly Role _WarehouseNode = new()
    {
        Name = "WareHouse",
        DisplayName = "انبار",
        Children =
        [
            new Role { Name = "AddWareHouse", DisplayName = "افزودن" },
            new Role { Name = "EditWareHouse", DisplayName = "ویرایش" },
            new Role { Name = "DeleteWareHouse", DisplayName = "حذف" },
            new Role { Name = "MaterialUnit", DisplayName = "واحد کالا"},
            new Role { Name = "WareHouseMaterialGroup", DisplayName = "گروه مواد مصرفی"},
            new Role { Name = "WareHouseList", DisplayName = "لیست انبار ها"},
            new Role { Name = "WareHouseMaterialCoding", DisplayName = "کدینگ مواد مصرفی"
           ,Children =[
               new Role { Name ="AddMaterials",DisplayName = "افزودن"},
               new Role { Name ="EditMaterials",DisplayName = "ویرایش"},
               new Role { Name ="DeleteMaterials",DisplayName = "حذف"},
                ]},
                new Role { Name = "WareHouseCenterMaterial", DisplayName = "اقلام مصرفی مرکز"
           ,Children =[
               new Role { Name ="AddCenterMaterial",DisplayName = "افزودن"},
               new Role { Name ="EditCenterMaterial",DisplayName = "ویرایش"},
               new Role { Name ="DeleteCenterMaterial",DisplayName = "حذف"},
               new Role { Name ="UpdateCenterMaterialPrice",DisplayName = "تعیین قیمت اقلام مصرفی مرکز"},
               new Role { Name ="UpdateCenterMaterialOrderLimit",DisplayName = "تعیین حد سفارش اقلام مصرفی مرکز"},
               new Role { Name ="DoctorServiceMaterial",DisplayName = "مدیریت اقلام مصرفی خدمات پزشک"},
                ]},
                new Role { Name = "ReceptionMaterials", DisplayName = "اقلام مصرفی پذیرش " },
                new Role { Name = "WarehouseReceipt", DisplayName = "رسید انبار "
                ,Children =[
                    new Role { Name ="AddPurchaseFactor",DisplayName = "افزودن"},
                    new Role { Name ="EditPurchaseFactor",DisplayName = "ویرایش"},
                    new Role { Name ="DeletePurchaseFactor",DisplayName = "حذف"},
                    ]
                },
                new Role { Name = "WareHouseSaleFactor", DisplayName = "فاکتور فروش "
                ,Children =[
                    new Role { Name ="AddSaleFactor",DisplayName = "افزودن"},
                    new Role { Name ="EditSaleFactor",DisplayName = "ویرایش"},
                    new Role { Name ="DeleteSaleFactor",DisplayName = "حذف"},
                    ]
                },
                new Role { Name = "WareHouseTransfer", DisplayName = "حواله بین انبار"
                ,Children =[
                    new Role { Name ="AddWareHouseTransfer",DisplayName = "افزودن"},
                    new Role { Name ="UpdateWareHouseTransfer",DisplayName = "ویرایش"},
                    ]
                },
                new Role { Name = "WareHouseKardex", DisplayName = "کاردکس "},
                new Role { Name = "WareHouseRelease", DisplayName = "خروج از انبار "
                ,Children =[
                    new Role { Name ="AddWareHouseRelease",DisplayName = "افزودن"},
                    new Role { Name ="UpdateWareHouseRelease",DisplayName = "ویرایش"},
                    new Role { Name ="DeleteWareHouseRelease",DisplayName = "حذف"},
                    ]
                },
           ],
    };

    /// <summary>
    /// Twelfth root. Children are numbered in the order listed. So the nested
    /// CenterParaClinicReportSetting group and its four actions are numbered after CenterSetting
    /// and before UserRoles, which pushes UserRoles five Ids past CenterSetting.
    /// </summary>
    private static readonly Role _CenterSettingNode = new()
    {
        Name = "CenterSettingMenu",
        DisplayName = "تنظیمات مرکز",
        Children =
        [
            new Role { Name = "CenterInfo", DisplayName = "مشخصات مرکز" },
            new Role { Name = "CenterSetting", DisplayName = "تنظیمات مرکز" },
            new Role
                {
                    Name = "CenterParaClinicReportSetting",
                    DisplayName = "تنظیمات جواب دهی",
                    Children =
                    [
                        new Role
                        {
                            // Deepest level of this section (root, group, action). These four leaf
                            // roles get consecutive Ids straight after their parent group.
                            Name = "CenterParaClinicReportSettingAdd",
                            DisplayName = "افزودن"
                        },
                        new Role
                        {
                            Name = "CenterParaClinicReportSettingEdit",
                            DisplayName = "ویرایش"
                        },
                        new Role
                        {
                            Name = "CenterParaClinicReportSettingDelete",
                            DisplayName = "حذف"
                        },
                        new Role
                        {
                            Name = "CenterParaClinicReportSettingReport",
                            DisplayName = "گزارش"
                        },
                    ]
                },
            new Role { Name = "UserRoles", DisplayName = "مدیریت سطوح دسترسی" },

            new Role
            {
                Name = "Notification",
                DisplayName = "اطلاعیه مرکز",
                Children =
                [
                    new Role { Name = "AddNotification", DisplayName = "افزودن" },
                    new Role { Name = "EditNotification", DisplayName = "ویرایش" },
                    new Role { Name = "DeleteNotification", DisplayName = "حذف" },
                    new Role { Name = "NotificationReport", DisplayName = "گزراش" },
                ],
            },

            new Role { Name = "ManageCenterUsers", DisplayName = "مدیریت کاربران" },

            new Role
            {
                Name = "PresenceAndAbsence",
                DisplayName = "حضور و غیاب",
                Children =
                [
                    new Role { Name = "PresenceAndAbsenceWorkTime", DisplayName = "لیست کارکرد" },
                    new Role { Name = "PresenceAndAbsenceShift", DisplayName = "شیفت کاری" },
                ],
            },
        ],

    };
    /// <summary>
    /// Thirteenth root, with a single child group. One child is enough to trigger recursion,
    /// because Any() is true for a one-element list.
    /// </summary>
    private static readonly Role _CenterMenuNode = new()
    {
        Name = "CenterMenu",
        DisplayName = "مراکز",
        Children =
        [
            new Role
            {
                // Group with three leaf actions. The group gets CenterMenu's Id plus one and its
                // actions the next three, so this subtree uses five Ids in total.
                Name = "WiseText",
                DisplayName = "سخن حکیمانه",
                Children =
                [
                    new Role { Name = "WiseTextAdd", DisplayName = "افزودن" },
                    new Role { Name = "WiseTextEdit", DisplayName = "ویرایش" },
                    new Role { Name = "WiseTextDelete", DisplayName = "حذف" },
                ],
            },
        ],
    };
    /// <summary>
    /// Fourteenth root. Each of its four groups holds three leaf actions, so the whole subtree uses
    /// 1 + 4 × (1 + 3) = 17 consecutive Ids.
    /// </summary>
    private static readonly Role _OrganizationsNode = new()
    {
        Name = "Organizations",
        DisplayName = "مدیریت ارگان ها",
        Children =
        [
            new Role
            {
                // First group: State gets the root's Id plus one and its three actions the next
                // three Ids. City then continues the sequence at the root's Id plus five.
                Name = "State",
                DisplayName = "استان ها",
                Children =
                [
                    new Role { Name = "AddState", DisplayName = "ایجاد" },
                    new Role { Name = "EditState", DisplayName = "ویرایش" },
                    new Role { Name = "DeleteState", DisplayName = "حذف" },
                ],
            },
            new Role
            {
                Name = "City",
                DisplayName = "شهر ها",
                Children =
                [
                    new Role { Name = "AddCity", DisplayName = "ایجاد" },
                    new Role { Name = "EditCity", DisplayName = "ویرایش" },
                    new Role { Name = "DeleteCity", DisplayName = "حذف" },
                ],
            },
            new Role
            {
                Name = "Offices",
                DisplayName = "مطب ها",
                Children =
                [
                    new Role { Name = "AddOffices", DisplayName = "ایجاد" },
                    new Role { Name = "EditOffices", DisplayName = "ویرایش" },
                    new Role { Name = "DeleteOffices", DisplayName = "حذف" },
                ],
            },
            new Role
            {
                Name = "Clinic",
                DisplayName = "کلینیک ها",
                Children =
                [
                    new Role { Name = "AddClinic", DisplayName = "ایجاد" },
                    new Role { Name = "EditClinic", DisplayName = "ویرایش" },
                    new Role { Name = "DeleteClinic", DisplayName = "حذف" },
                ],
            },

        ],
    };

    /// <summary>
    /// Fifteenth root with three leaf children, so this subtree uses four consecutive Ids.
    /// </summary>
    private static readonly Role _TariffContractNode = new()
    {
        Name = "TariffAndInsuranceContractMenu",
        DisplayName = "تعرفه و قرارداد",
        Children =
        [
            new Role { Name = "Tariff", DisplayName = "تعرفه ها" },
            new Role { Name = "InsuranceContract", DisplayName = "قرارداد ها" },
            new Role { Name = "SupplementInsuranceContract", DisplayName = "قرارداد بیمه تکمیلی" },


        ],
    };

    /// <summary>
    /// Last entry in GetNodes, and a leaf. Its Id is the final counter value of a pass, which
    /// equals the total number of roles in the tree.
    /// </summary>
    private static readonly Role _HelpNode = new()
    {
        Name = "Guide",
        DisplayName = "راهنما",
    };

    /// <summary>
    /// Public entry point that returns the full tree with freshly assigned Ids. The outer list is
    /// new on each call, but the Role objects inside are the static instances above. Lists returned
    /// to two callers therefore share the same nodes, and a later call renumbers those shared nodes
    /// in place. Any change a caller makes to a node or its Children carries over to later calls.
    /// </summary>
    public static List<Role> GetRolesTree()
    {
        // Builds a new top-level list holding the sixteen static roots in menu order. The nested
        // Children lists are the ones held by the static roots; they are not copied.
        var nodes = GetNodes();
        // reset is true only here, so the counter goes back to zero once per tree. The recursive
        // calls inside ConsumeIds leave it running, so numbering continues across all levels
        // without restarting.
        return ConsumeIds(nodes, true);
    }

    /// <summary>
    /// Depth-first numbering. Each role in the list takes the next counter value, then its whole
    /// subtree is numbered before the next sibling. Ids are written onto the given objects, and the
    /// same list reference is returned. A null list is walked as empty. The result depends on the
    /// counter's value on entry, which is why the outermost call resets it.
    /// </summary>
    private static List<Role> ConsumeIds(List<Role>? roles, bool reset = false)
    {
        // Only the outer call asks for a reset. Nested calls use the default false, so they carry
        // on from the parent's Id.
        if (reset)
        {
            // After this, the next ++_counter gives 1, so the first root listed in GetNodes gets
            // Id 1.
            _counter = 0;
        }

        // roles ?? [] lets a null list be looped over as an empty one. Nothing is numbered and the
        // counter does not move.
        foreach (var role in roles ?? [])
        {
            // Pre-increment assigns the Id before recursing. So a parent's Id is always lower than
            // its descendants' Ids, and each later sibling gets a higher Id than the earlier one
            // and all its descendants. Example: Reception gets 20 here, then the recursive call
            // gives its children 21 through 34.
            role.Id = ++_counter;

            // Recurses only when Children is non-null and has at least one role. ?.Any() gives
            // null for a null list, and null == true is false, so leaves skip the call.
            if (role.Children?.Any() == true)
            {
                // No reset is passed, so the shared counter continues from the parent's Id. When
                // the call returns, the counter holds the last Id in the subtree, and the next
                // sibling continues from there. Example: after Patients' subtree the counter is
                // 82, so Visit gets 83.
                ConsumeIds(role.Children);
            }
        }

        // Returns the input reference. For the outer call, that is the list from GetNodes, with
        // every Id at every level filled in.
        return roles;
    }


    /// <summary>
    /// Collects the static root nodes in a fixed order. That order sets both the order of the
    /// returned list and the Id range each section gets.
    /// </summary>
    private static List<Role> GetNodes()
    {
        // Reordering these entries moves whole sections in the numbering. Swapping two roots swaps
        // which Id ranges their subtrees get and can shift the Ids of every section between them.
        // For example, putting _HelpNode first would give it Id 1 and move every other Id up by
        // one.
        Span<Role> menus =
        [
            _DashboardNode,
            _ReceptionAndCacheNode,
            _ReserveTimeNode,
            _PatientsNode,
            _VisitNode,
            _ReportsNode,
            _ChatNode,
            _CorrespondenceNode,
            _BasicMenuNode,
            _AccountingNode,
            _WarehouseNode,
            _CenterSettingNode,
            _CenterMenuNode,
            _OrganizationsNode,
            _TariffContractNode,
            _HelpNode
        ];

        // Spreads the span into a new List<Role>. The caller gets its own top-level list, while
        // the Role objects inside are still the shared static instances.
        return [.. menus];
    }




}
