/*
 * Static lookup tables: Persian labels for service kinds, dose-size choices keyed by a one-letter
 * drug form, and dosing-frequency phrases. GetConsumeSizeByFormat answers for one form letter,
 * GetAllConsumeSizes builds the whole set in one dictionary, and GetAllConsumeSizesV2 pairs each
 * Persian display label with the value string to store. The numeric ranges come from the private
 * helpers GetRangeNumbers and CreateRangeDictionary, and in both the second argument is a count,
 * not an end. The nested enums hold fixed integer codes, and SnomedCodes attaches a Persian label
 * to each member through DescriptionAttribute, which is why System.ComponentModel is imported.
 */
using System.ComponentModel;

namespace VelraNo.Application.ExternalServices.Salamat;

public class SalamatConstants
{
    /// <summary>
    /// A fixed ten-digit value held as a string. Because it is const, its value is copied into
    /// every compiled caller, so a change here needs those callers rebuilt as well.
    /// </summary>
    public const string VisitNationalNumber = "9000900003";

    /// <summary>
    /// Maps the int value of a Type member to its Persian label. Only six of the nine members have
    /// entries: drug, bulk and MedicalServices do not, so reading those through the indexer throws
    /// KeyNotFoundException; use TryGetValue where any Type can arrive. The field is a single
    /// shared instance and is not readonly, so a change made by any caller is seen by every other
    /// caller.
    /// </summary>
    public static Dictionary<int, string> TypeNames = new Dictionary<int, string>
    {
        { (int)Type.doctor, "خدمات پزشکان" },
        { (int)Type.imaging, "تصویربرداری" },
        { (int)Type.test, "آزمایش" },
        { (int)Type.physiotherapy, "فیزیوتراپی" },
        { (int)Type.reference, "ارجاع" },
        { (int)Type.dentist, "خدمات دندانپزشکان" },
    };

    /// <summary>
    /// Each read builds a fresh dictionary, so a caller may change the result without affecting
    /// anyone else. Keys equal values: 13 amounts from 0.5 ml to 30 ml. It is the only table in
    /// this class that offers 0.5 ml.
    /// </summary>
    public static Dictionary<string, string> ConsumptionInstruction
    {
        get
        {
            return new Dictionary<string, string>()
            {
                { "0.5 ml", "0.5 ml" },
                { "1 ml", "1 ml" },
                { "1.5 ml", "1.5 ml" },
                { "2 ml", "2 ml" },
                { "2.5 ml", "2.5 ml" },
                { "3 ml", "3 ml" },
                { "3.5 ml", "3.5 ml" },
                { "4 ml", "4 ml" },
                { "5 ml", "5 ml" },
                { "7.5 ml", "7.5 ml" },
                { "10 ml", "10 ml" },
                { "15 ml", "15 ml" },
                { "30 ml", "30 ml" },
            };
        }
    }

    /// <summary>
    /// Returns the dose-size choices for one drug-form letter. The letter is trimmed and
    /// lower-cased with the current culture before matching, so " S " matches "s". A null format
    /// throws NullReferenceException at Trim. Each call builds a new list. Any letter without a
    /// case, including "t", which GetAllConsumeSizesV2 knows, falls to the default branch, and that
    /// branch returns the same range as "a".
    /// </summary>
    public static IEnumerable<string> GetConsumeSizeByFormat(string format)
    {
        switch (format.Trim().ToLower())
        {
            case "a":
                // GetRangeNumbers(0, 40) yields "0" through "39", because the second argument is a
                // count. GetAllConsumeSizes uses (1, 40) for the same letter and so yields "1"
                // through "40".
                IEnumerable<string> normalTablets = GetRangeNumbers(0, 40);
                return normalTablets;
            // Twelve amounts from 1 ml to 30 ml. Unlike ConsumptionInstruction, this list has no
            // 0.5 ml.
            case "s":
                IEnumerable<string> drops = new List<string>()
                    {
                        "1 ml",
                        "1.5 ml",
                        "2 ml",
                        "2.5 ml",
                        "3 ml",
                        "3.5 ml",
                        "4 ml",
                        "5 ml",
                        "7.5 ml",
                        "10 ml",
                        "15 ml",
                        "30 ml",
                    };
                return drops;
            // Whole units from 5 to 120 in ascending order, 116 strings in all.
            case "i":
                IEnumerable<string> injections = new List<string>()
                    {
                        "5 units",
                        "6 units",
                        "7 units",
                        "8 units",
                        "9 units",
                        "10 units",
                        "11 units",
                        "12 units",
                        "13 units",
                        "14 units",
                        "15 units",
                        "16 units",
                        "17 units",
                        "18 units",
                        "19 units",
                        "20 units",
                        "21 units",
                        "22 units",
                        "23 units",
                        "24 units",
                        "25 units",
                        "26 units",
                        "27 units",
                        "28 units",
                        "29 units",
                        "30 units",
                        "31 units",
                        "32 units",
                        "33 units",
                        "34 units",
                        "35 units",
                        "36 units",
                        "37 units",
                        "38 units",
                        "39 units",
                        "40 units",
                        "41 units",
                        "42 units",
                        "43 units",
                        "44 units",
                        "45 units",
                        "46 units",
                        "47 units",
                        "48 units",
                        "49 units",
                        "50 units",
                        "51 units",
                        "52 units",
                        "53 units",
                        "54 units",
                        "55 units",
                        "56 units",
                        "57 units",
                        "58 units",
                        "59 units",
                        "60 units",
                        "61 units",
                        "62 units",
                        "63 units",
                        "64 units",
                        "65 units",
                        "66 units",
                        "67 units",
                        "68 units",
                        "69 units",
                        "70 units",
                        "71 units",
                        "72 units",
                        "73 units",
                        "74 units",
                        "75 units",
                        "76 units",
                        "77 units",
                        "78 units",
                        "79 units",
                        "80 units",
                        "81 units",
                        "82 units",
                        "83 units",
                        "84 units",
                        "85 units",
                        "86 units",
                        "87 units",
                        "88 units",
                        "89 units",
                        "90 units",
                        "91 units",
                        "92 units",
                        "93 units",
                        "94 units",
                        "95 units",
                        "96 units",
                        "97 units",
                        "98 units",
                        "99 units",
                        "100 units",
                        "101 units",
                        "102 units",
                        "103 units",
                        "104 units",
                        "105 units",
                        "106 units",
                        "107 units",
                        "108 units",
                        "109 units",
                        "110 units",
                        "111 units",
                        "112 units",
                        "113 units",
                        "114 units",
                        "115 units",
                        "116 units",
                        "117 units",
                        "118 units",
                        "119 units",
                        "120 units"
                    };
                return injections;
            // Twelve values kept in listed order, which is not numeric order: "1.2" follows "4",
            // and "5" comes after "1.75". GetAllConsumeSizesV2 lists the same twelve values
            // sorted.
            case "c":
                IEnumerable<string> suppository = new List<string>()
                    {
                        "1",
                        "2",
                        "3",
                        "4",
                        "1.2",
                        "1.4",
                        "3.4",
                        "1.25",
                        "1.5",
                        "1.75",
                        "5",
                        "6"
                    };
                return suppository;
            // One to ten puffs. GetAllConsumeSizesV2 offers only one to four for "r".
            case "r":
                IEnumerable<string> inhaler = new List<string>()
                    {
                        "1 puffs",
                        "2 puffs",
                        "3 puffs",
                        "4 puffs",
                        "5 puffs",
                        "6 puffs",
                        "7 puffs",
                        "8 puffs",
                        "9 puffs",
                        "10 puffs",
                    };
                return inhaler;
            // One to ten times, the same range as "z" in GetAllConsumeSizesV2.
            case "z":
                IEnumerable<string> nasalSprays = new List<string>()
                    {
                        "1 times",
                        "2 times",
                        "3 times",
                        "4 times",
                        "5 times",
                        "6 times",
                        "7 times",
                        "8 times",
                        "9 times",
                        "10 times",
                    };
                return nasalSprays;
            // One to thirty drops.
            case "g":
                IEnumerable<string> drops1 = new List<string>()
                    {
                        "1 drops",
                        "2 drops",
                        "3 drops",
                        "4 drops",
                        "5 drops",
                        "6 drops",
                        "7 drops",
                        "8 drops",
                        "9 drops",
                        "10 drops",
                        "11 drops",
                        "12 drops",
                        "13 drops",
                        "14 drops",
                        "15 drops",
                        "16 drops",
                        "17 drops",
                        "18 drops",
                        "19 drops",
                        "20 drops",
                        "21 drops",
                        "22 drops",
                        "23 drops",
                        "24 drops",
                        "25 drops",
                        "26 drops",
                        "27 drops",
                        "28 drops",
                        "29 drops",
                        "30 drops"
                    };
                return drops1;
            // An empty string, once trimmed, also lands here, so any non-null input yields a
            // non-empty list.
            default:
                IEnumerable<string> defaultTablets = GetRangeNumbers(0, 40);
                return defaultTablets;
        }
    }
    /// <summary>
    /// Builds the choices for every form letter into one dictionary keyed "a", "s", "i", "c", "r",
    /// "z" and "g". The lists repeat those in GetConsumeSizeByFormat, except that "a" here runs "1"
    /// to "40" instead of "0" to "39". Editing one method does not change the other. A new
    /// dictionary is made on each call, and Add would throw ArgumentException if a letter were
    /// added twice.
    /// </summary>
    public static Dictionary<string, IEnumerable<string>> GetAllConsumeSizes()
    {
        Dictionary<string, IEnumerable<string>> allConsumeSizes = new Dictionary<string, IEnumerable<string>>();

        // This value is a lazy sequence, unlike the List values beside it, so it is computed again
        // each time a caller enumerates it.
        allConsumeSizes.Add(
           "a",
           GetRangeNumbers(1, 40)
        );


        allConsumeSizes.Add("s", new List<string>()
        {
            "1 ml",
            "1.5 ml",
            "2 ml",
            "2.5 ml",
            "3 ml",
            "3.5 ml",
            "4 ml",
            "5 ml",
            "7.5 ml",
            "10 ml",
            "15 ml",
            "30 ml",
        });
        allConsumeSizes.Add("i", new List<string>()
        {
            "5 units",
            "6 units",
            "7 units",
            "8 units",
            "9 units",
            "10 units",
            "11 units",
            "12 units",
            "13 units",
            "14 units",
            "15 units",
            "16 units",
            "17 units",
            "18 units",
            "19 units",
            "20 units",
            "21 units",
            "22 units",
            "23 units",
            "24 units",
            "25 units",
            "26 units",
            "27 units",
            "28 units",
            "29 units",
            "30 units",
            "31 units",
            "32 units",
            "33 units",
            "34 units",
            "35 units",
            "36 units",
            "37 units",
            "38 units",
            "39 units",
            "40 units",
            "41 units",
            "42 units",
            "43 units",
            "44 units",
            "45 units",
            "46 units",
            "47 units",
            "48 units",
            "49 units",
            "50 units",
            "51 units",
            "52 units",
            "53 units",
            "54 units",
            "55 units",
            "56 units",
            "57 units",
            "58 units",
            "59 units",
            "60 units",
            "61 units",
            "62 units",
            "63 units",
            "64 units",
            "65 units",
            "66 units",
            "67 units",
            "68 units",
            "69 units",
            "70 units",
            "71 units",
            "72 units",
            "73 units",
            "74 units",
            "75 units",
            "76 units",
            "77 units",
            "78 units",
            "79 units",
            "80 units",
            "81 units",
            "82 units",
            "83 units",
            "84 units",
            "85 units",
            "86 units",
            "87 units",
            "88 units",
            "89 units",
            "90 units",
            "91 units",
            "92 units",
            "93 units",
            "94 units",
            "95 units",
            "96 units",
            "97 units",
            "98 units",
            "99 units",
            "100 units",
            "101 units",
            "102 units",
            "103 units",
            "104 units",
            "105 units",
            "106 units",
            "107 units",
            "108 units",
            "109 units",
            "110 units",
            "111 units",
            "112 units",
            "113 units",
            "114 units",
            "115 units",
            "116 units",
            "117 units",
            "118 units",
            "119 units",
            "120 units"
        });
        allConsumeSizes.Add("c", new List<string>()
        {
            "1",
            "2",
            "3",
            "4",
            "1.2",
            "1.4",
            "3.4",
            "1.25",
            "1.5",
            "1.75",
            "5",
            "6"
        });
        allConsumeSizes.Add("r", new List<string>()
        {
            "1 puffs",
            "2 puffs",
            "3 puffs",
            "4 puffs",
            "5 puffs",
            "6 puffs",
            "7 puffs",
            "8 puffs",
            "9 puffs",
            "10 puffs"
        });
        allConsumeSizes.Add("z", new List<string>()
        {
            "1 times",
            "2 times",
            "3 times",
            "4 times",
            "5 times",
            "6 times",
            "7 times",
            "8 times",
            "9 times",
            "10 times"
        });
        allConsumeSizes.Add("g", new List<string>()
        {
            "1 drops",
            "2 drops",
            "3 drops",
            "4 drops",
            "5 drops",
            "6 drops",
            "7 drops",
            "8 drops",
            "9 drops",
            "10 drops",
            "11 drops",
            "12 drops",
            "13 drops",
            "14 drops",
            "15 drops",
            "16 drops",
            "17 drops",
            "18 drops",
            "19 drops",
            "20 drops",
            "21 drops",
            "22 drops",
            "23 drops",
            "24 drops",
            "25 drops",
            "26 drops",
            "27 drops",
            "28 drops",
            "29 drops",
            "30 drops"
        });
        return allConsumeSizes;
    }
    /// <summary>
    /// A second form of the dose tables. For each form letter it holds a dictionary from the
    /// Persian label shown to the user to the value string stored, for example "1.5 میل" to "1.5
    /// ml" under "s". It adds a "t" letter that the other two methods lack. Its "a" entry offers
    /// fractions from 0.25 to 2 rather than a range of whole numbers. The whole structure is
    /// rebuilt on every call.
    /// </summary>
    public static Dictionary<string, Dictionary<string, string>> GetAllConsumeSizesV2()
    {
        // CreateRangeDictionary takes a start and a count. So "i" with (5, 120) gets 120 keys,
        // from 5 to 124 units. "r" with (1, 4) gets 1 to 4, "z" gets 1 to 10 and "g" gets 1 to 30.
        return new Dictionary<string, Dictionary<string, string>>
    {
        { "a", new Dictionary<string, string>
            {
                { "یک چهارم", "0.25" },
                { "یک سوم ", "0.33" },
                { "نصف", "0.5" },
                { "دو سوم", "0.66" },
                { "یک عدد", "1" },
                { "یک و نیم عدد", "1.5" },
                { "دو عدد", "2" },
            }
        },
        {
            "t", new Dictionary<string, string>
            {
                { "یک چهارم", "0.25" },
                { "نصف", "0.5" },
                { "یک عدد", "1" },
                { "یک و نیم", "1.5" },
                { "دو عدد", "2" },
                { "سه عدد", "3" },
                { "چهار عدد", "4" },
            }
        },
        {
            "s", new Dictionary<string, string>
            {
                { "1 میل", "1 ml" },
                { "1.5 میل", "1.5 ml" },
                { "2 میل", "2 ml" },
                { "2.5 میل", "2.5 ml" },
                { "3 میل", "3 ml" },
                { "3.5 میل", "3.5 ml" },
                { "4 میل", "4 ml" },
                { "5 میل", "5 ml" },
                { "7.5 میل", "7.5 ml" },
                { "10 میل", "10 ml" },
                { "15 میل", "15 ml" },
                { "30 میل", "30 ml" },
            }
        },
        {
            "c", new Dictionary<string, string>
            {
                { "1 عدد", "1" },
                { "1.2 عدد", "1.2" },
                { "1.25 عدد", "1.25" },
                { "1.4 عدد", "1.4" },
                { "1.5 عدد", "1.5" },
                { "1.75 عدد", "1.75" },
                { "2 عدد", "2" },
                { "3 عدد", "3" },
                { "3.4 عدد", "3.4" },
                { "4 عدد", "4" },
                { "5 عدد", "5" },
                { "6 عدد", "6" },
            }
        },
        {
            "i", CreateRangeDictionary(5, 120, "واحد")
        },
        {
            "r", CreateRangeDictionary(1, 4, "پاف")
        },
        {
            "z", CreateRangeDictionary(1, 10, "بار")
        },
        {
            "g", CreateRangeDictionary(1, 30, "قطره")
        }
    };
    }
    /// <summary>
    /// Turns Enumerable.Range(start, count) into decimal strings. The result is lazy: nothing is
    /// built until it is enumerated, and each enumeration runs again. Range throws
    /// ArgumentOutOfRangeException when count is negative or when start + count - 1 exceeds
    /// int.MaxValue. A count of 0 gives an empty sequence.
    /// </summary>
    private static IEnumerable<string> GetRangeNumbers(int start, int count)
    {
        return Enumerable.Range(start, count).Select(x => $"{x.ToString()}");
    }
    /// <summary>
    /// Builds a dictionary from "&lt;i&gt; &lt;name&gt;" to the digits of i, for count consecutive
    /// integers starting at start. For (1, 4, n) that is "1 n" → "1" up to "4 n" → "4". The
    /// integers are distinct, so the keys are too and ToDictionary never meets a duplicate. Unlike
    /// GetRangeNumbers, the result is built at once rather than lazily.
    /// </summary>
    private static Dictionary<string, string> CreateRangeDictionary(int start, int count, string name)
    {
        return Enumerable.Range(start, count)
            .Select(i => new { Key = $"{i} {name}", Value = i.ToString() })
            .ToDictionary(x => x.Key, x => x.Value);
    }
    /// <summary>
    /// Maps an English frequency phrase to its Persian label, in a new dictionary on each call.
    /// Lookups are case-sensitive because the default string comparer is ordinal. Most keys are
    /// SnomedCodes member names with spaces in place of underscores, such as "Every two hours" for
    /// Every_two_hours. "Every twenty eight days" has no such member, so parsing that phrase into
    /// the enum finds nothing.
    /// </summary>
    public static Dictionary<string, string> GetConsumeInstruction()
    {
        Dictionary<string, string> supportedInstructions = new Dictionary<string, string>() {
            { "Every two hours", "هر 2 ساعت" },
            { "Every three hours", "هر 3 ساعت" },
            { "Every four hours", "هر 4 ساعت" },
            { "Every six hours", "هر 6 ساعت" },
            { "Every eight hours", "هر 8 ساعت" },
            { "Every twelve hours", "هر 12 ساعت" },
            { "Every thirty six hours", "هر 36 ساعت" },
            { "Once a day", "روزی 1 عدد" },
            { "Every other day", "یک روز درمیان" },
            { "Every other night", "یک شب درمیان" },
            { "Twice a day", "2 بار در روز" },
            { "Three times a day", "3 بار در روز" },
            { "Four times a day", "4 بار در روز" },
            { "Every ten days", "هر 10 روز" },
            { "Every twenty eight days", "هر 28 روز" },
            { "Every hour", "هر ساعت" },
            { "Every week", "هر هفته" },
            { "Every month", "هر ماه" },
            { "Every year", "هر سال" },
            { "Every morning", "هر صبح" },
            { "Every night", "هر شب" },
            { "Every other week", "هر 2 هفته" },
            { "Every three weeks", "هر 3 هفته" },
            { "Twice a week", "2 روز در هفته" },
            { "Every three months", "هر 3 ماه" },
            { "Every six months", "هر 6 ماه" },
            { "Five days a week", "5 روز در هفته" },
            { "As directed", "طبق دستور" },
            { "As needed", "در صورت نیاز" }
        };
        return supportedInstructions;
    }

    /// <summary>
    /// Four members numbered 0 to 3. The numbers are explicit, so reordering the members does not
    /// change them.
    /// </summary>
    public enum Mode
    {
        IHIO = 0,
        ERX = 1,
        LOINC = 2,
        GENERIC = 3,
    }

    /// <summary>
    /// Each member's integer is a fixed code, and its DescriptionAttribute holds a Persian label
    /// read by reflection on the member's field. Every_other_day and Every_other_night share the
    /// value 225760004. A number cast back to this enum therefore cannot tell them apart, and
    /// ToString, or a Description lookup that starts from the value, may return either member.
    /// </summary>
    public enum SnomedCodes
    {
        [Description("هر 2 ساعت")]
        Every_two_hours = 225750008,
        [Description("هر 3 ساعت")]
        Every_three_hours = 225753005,
        [Description("هر 4 ساعت")]
        Every_four_hours = 225756002,
        [Description("هر 6 ساعت")]
        Every_six_hours = 307468000,
        [Description("هر 8 ساعت")]
        Every_eight_hours = 307469008,
        [Description("هر 12 ساعت")]
        Every_twelve_hours = 307470009,
        [Description("هر 36 ساعت")]
        Every_thirty_six_hours = 396126004,
        [Description("روزی یک عدد")]
        Once_a_day = 229797004,
        [Description("یک روز در میان")]
        Every_other_day = 225760004,
        [Description(" یک شب در میان")]
        Every_other_night = 225760004,
        [Description("2 بار در روز")]
        Twice_a_day = 229799001,
        [Description("3 بار در روز")]
        Three_times_a_day = 229798009,
        [Description("4 بار در روز")]
        Four_times_a_day = 307439001,
        [Description("هر 10 روز")]
        Every_ten_days = 307452006,
        [Description("هر ساعت")]
        Every_hour = 225768006,
        [Description("هر هفته")]
        Every_week = 14497002,
        [Description("هر ماه")]
        Every_month = 89185003,
        [Description("هر سال")]
        Every_year = 307455008,
        [Description("هر صبح")]
        Every_morning = 307472001,
        [Description("هر شب")]
        Every_night = 307473006,
        [Description("هر دو هفته")]
        Every_other_week = 20050000,
        [Description("هر سه هفته")]
        Every_three_weeks = 51199007,
        [Description("دو روز در هفته")]
        Twice_a_week = 229800002,
        [Description("هر سه ماه")]
        Every_three_months = 3015006,
        [Description("هر شش ماه")]
        Every_six_months = 307456009,
        [Description("پنج روز در هفته")]
        Five_days_a_week = 307446005,
        [Description("طبق دستور")]
        As_directed = 422135004,
        [Description("در مواقع لازم")]
        As_needed = 420449005,
    }

    /// <summary>
    /// Inside SalamatConstants the name Type refers to this enum and hides System.Type. That is why
    /// TypeNames can write Type.doctor, and code here that needs System.Type must qualify it. The
    /// members drug to dentist are numbered 1 to 8 explicitly.
    /// </summary>
    public enum Type
    {
        drug = 1,
        test = 2,
        imaging = 3,
        physiotherapy = 4,
        doctor = 5,
        reference = 6,
        bulk = 7,
        dentist = 8,
        /// <summary>
        /// It has no explicit value, so it takes the previous member's value plus one: 9. Adding an
        /// unnumbered member between dentist and MedicalServices would change that number.
        /// </summary>
        MedicalServices,
    }
}
