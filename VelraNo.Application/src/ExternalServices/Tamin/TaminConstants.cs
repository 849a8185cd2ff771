/*
 * Fixed lookup data for the Tamin insurance integration: two string constants, two enums with
 * explicit numeric values, and four static dictionaries that turn a code into a Persian display
 * label. None of it runs logic. Callers index a dictionary with a code and get the label back, so
 * the code must be present or the indexer throws KeyNotFoundException, while TryGetValue returns
 * false instead. Within each dosing table the keys run without gaps, which allows range checks and
 * the offset arithmetic noted on each table. The dictionaries are static fields, built before the
 * class's statics are first used and shared by every caller in the process.
 */
using DNTPersianUtils.Core;
using static System.Linq.Enumerable;

namespace VelraNo.Application.ExternalServices.Tamin
{
    /// <summary>
    /// Holds only constants, enums and static members, yet it is an ordinary class, so it can still
    /// be instantiated, although an instance exposes nothing of its own.
    /// </summary>
    public class TaminConstants
    {
        /// <summary>
        /// Because this is a const, its Persian text is copied into every assembly that reads it at
        /// compile time, so changing it means rebuilding those callers and not only this project.
        /// </summary>
        public const string InsuranceTitle = "تامین اجتماعی";
        /// <summary>
        /// "01" is not a key of ParaClinicTypes, so ParaClinicTypes.ContainsKey(DrugSrvType) is
        /// false and a drug type never resolves to a para-clinic label. Being a string, it matches
        /// only the exact text "01"; the string "1" does not.
        /// </summary>
        public const string DrugSrvType = "01";

        /// <summary>
        /// Maps two-digit, zero-padded para-clinic type codes to Persian labels. The default
        /// comparer is ordinal, so looking up "2" misses while "02" hits. The first entry is keyed
        /// by string.Empty instead of a code and carries the label meaning all types. The codes are
        /// not contiguous (02 to 07, then 11, 13, 14, 17), so iterate the keys rather than counting
        /// up, and use TryGetValue before indexing an unlisted code such as "08".
        /// </summary>
        public static Dictionary<string, string> ParaClinicTypes = new Dictionary<string, string>
        {
          {string.Empty , "همه"},
          {"02" , "آزمايشگاه"},
          {"03" , "راديولوژي"},
          {"04" , "سونوگرافي"},
          {"05" , "سي تي اسکن"},
          {"06" , "ام آر آي"},
          {"07" , "پزشكي هسته اي"},
          {"11" , "آنژيوگرافي"},
          {"13" , "فيزيوتراپي"},
          {"14" , "سنجش تراکم استخوان"},
          {"17" , "خدمات ارجاعی"},
        };

        /// <summary>
        /// Values are set explicitly and skip 4, so (PrecType)4 compiles and casts without error
        /// but matches no member, and Enum.IsDefined returns false for it. default(PrecType) is 0,
        /// which is also no member, so an unset field of this type does not mean Drug.
        /// </summary>
        public enum PrecType
        {
            Drug = 1,
            ParaClinic = 2,
            Visit = 3,
            Service = 5
        }

        /// <summary>
        /// Values are explicit and not in declaration order: Clinic is 7 and Matab is 4, so sorting
        /// by value puts Matab first. An unset CreatorType is 0 and matches neither member, and
        /// casting any other int succeeds without a check.
        /// </summary>
        public enum CreatorType
        {
            Clinic = 7,
            Matab = 4
        }

        /// <summary>
        /// Maps dosing-frequency codes to Persian labels. Keys run without gaps from 60 to 80, 21
        /// entries, so a valid code satisfies 60 &lt;= code &lt;= 80, and anything outside that
        /// range throws on the indexer. The entries cover fixed counts per day, fixed hour
        /// intervals, weekly, monthly and yearly schedules, plus as-needed, as-directed and other.
        /// </summary>
        public static Dictionary<int, string> Instructions = new Dictionary<int, string>
        {
           { 60 ,"يک بار در روز"},
           { 61 ,"دو بار در روز"},
           {62 , "سه بار در روز"},
           {63 , "چهار بار در روز"},
           {64 , "هر 4 ساعت"},
           {65 , "هر 6 ساعت"},
           {66 , "هر 8 ساعت"},
           {67 , "هر 12 ساعت"},
           {68 , "هر 24 ساعت"},
           {69 , "يک روز در ميان"},
           {70 , "قبل از خواب"},
           {71 , "هر روز صبح"},
           {72 , "هفته اي يک بار"},
           {73 , "هر دو هفته يک بار"},
           {74 , "هر سه هفته يک بار"},
           {75 , "هر چهار هفته يک بار"},
           {76 , "در صورت نياز"},
           {77 , "طبق دستور"},
           {78 , "ماهي يک بار"},
           {79 , "سالي يک بار"},
           {80 , " سایر"},
        };

        /// <summary>
        /// Maps usage codes to Persian directions, such as timing relative to meals, topical or
        /// washing use, and injection routes. Keys run from 0 to 30 with no gaps, 31 entries. Key 0
        /// is a real entry meaning other, so 0 cannot serve as "not set" for this table.
        /// </summary>
        public static Dictionary<int, string> Usages = new Dictionary<int, string>
        {
            { 0 , "ساير"},
            { 1 , "با معده پر (بعد از غذا)"},
            { 2 , "با معده خالي (قبل از غذا)"},
            { 3 , "همراه با غذا"},
            { 4 , "ناشتا (نيم ساعت قبل صبحانه)"},
            { 5 , "زيرزباني"},
            { 6 , "صبح ها"},
            { 7 , "عصر ها"},
            { 8 , "شب ها"},
            { 9 , "قبل از نهار و شام"},
            { 10 , "بعد از نهار و شام"},
            { 11 , "موضعي بماليد"},
            { 12 , "شستشو دهيد"},
            { 13 , "سر شستشو شود"},
            { 14 , "بدن شستشو شود"},
            { 15 , "سر / بدن شستشو شود"},
            { 16 , "چشم را شستشو دهيد"},
            { 17 , "موضع را شستشو دهيد"},
            { 18 , "شب بماليد صبح بشوييد"},
            { 19 , "از گردن به پايين بماليد"},
            { 20 , "استعمال واژينال"},
            { 21 , "استعمال مقعدي"},
            { 22 , "اسپري شود"},
            { 23 , "در صورت نياز"},
            { 24 , "طبق دستور"},
            { 25 , "عضلاني (im)-تزريق پس از تست"},
            { 26 , "(infu) انفوزيون وريدي"},
            { 27 , "عضلاني (im)"},
            { 28 , "وريدي (iv)"},
            { 29 , "زير پوستي (sc)"},
            { 30 , "داخل سرم"},
        };

        /// <summary>
        /// Maps per-dose amount codes to labels made of an amount, a hyphen, then a Latin
        /// dosage-form name. Keys run from 170 to 367 with no gaps, grouped by form, so counts
        /// follow from offsets: oral drops 222..251 give key - 221 drops (231 is 10 drops), ear
        /// drops 207..216 give key - 206, eye drops 217..221 give key - 216, and insulin 252..367
        /// gives key - 247 units (252 is 5 units, 367 is 120). Keys 170 and 171 end at the hyphen
        /// with no form name.
        /// </summary>
        public static Dictionary<int, string> NumberOfPeriods = new Dictionary<int, string>
        {
           {170 , "طبق دستور-"},
           {171 , "در صورت نیاز-"},
           {172 , "یک چهارم عدد-Tab/Cap\n-Tab/Cap"},
           {173 , "نصف عدد-Tab/Cap"},
           {174 , "یک عدد-Tab/Cap"},
           {175 , "یک و نیم عدد-Tab/Cap"},
           {176 , "دو عدد-Tab/Cap"},
           {177 , "سه عدد-Tab/Cap"},
           {178 , "چهار عدد-Tab/Cap"},
           {179 , "یک چهارم -INJ"},
           {180 , "یک سوم-INJ"},
           {181 , "نصف -INJ"},
           {182 , "دو سوم-INJ"},
           {183 , "یک عدد-INJ"},
           {184 , "یک و نیم عدد-INJ"},
           {185 , "دو عدد-INJ"},
           {186 , "نیم سی سی-Syrup/Susp"},
           {187 , "یک سی سی-Syrup/Susp"},
           {188 , "یک و نیم سی سی-Syrup/Susp"},
           {189 , "دو سی سی-Syrup/Susp"},
           {190 , "یک قاشق چای خوری (2.5cc)-Syrup/Susp"},
           {191 , "سه سی سی-Syrup/Susp"},
           {192 , "سه و نیم سی سی-Syrup/Susp"},
           {193 , "چهار سی سی-Syrup/Susp"},
           {194 , "چهار و نیم سی سی-Syrup/Susp"},
           {195 , "یک قاشق مربا خوری (5cc)-Syrup/Susp"},
           {196 , "هفت و نیم سی سی-Syrup/Susp"},
           {197 , "یک قاشق غذا خوری (10cc)-Syrup/Susp"},
           {198 , "یک قاشق سوپ خوری (15cc)-Syrup/Susp"},
           {199 , "1 پاف-Nasal Spray"},
           {200 , "2 پاف-Nasal Spray"},
           {201 , "3 پاف-Nasal Spray"},
           {202 , "4 پاف-Nasal Spray"},
           {203 , "1 پاف-Inhalation"},
           {204 , "2 پاف-Inhalation"},
           {205 , "3 پاف-Inhalation"},
           {206 , "4 پاف-Inhalation"},
           {207 , "1 قطره-Ear Drops"},
           {208 , "2 قطره-Ear Drops"},
           {209 , "3 قطره-Ear Drops"},
           {210 , "4 قطره-Ear Drops"},
           {211 , "5 قطره-Ear Drops"},
           {212 , "6 قطره-Ear Drops"},
           {213 , "7 قطره-Ear Drops"},
           {214 , "8 قطره-Ear Drops"},
           {215 , "9 قطره-Ear Drops"},
           {216 , "10 قطره-Ear Drops"},
           {217 , "1 قطره-Eye Drops"},
           {218 , "2 قطره-Eye Drops"},
           {219 , "3 قطره-Eye Drops"},
           {220 , "4 قطره-Eye Drops"},
           {221 , "5 قطره-Eye Drops"},
           {222 , "1 قطره-Oral Drops"},
           {223 , "2 قطره-Oral Drops"},
           {224 , "3 قطره-Oral Drops"},
           {225 , "4 قطره-Oral Drops"},
           {226 , "5 قطره-Oral Drops"},
           {227 , "6 قطره-Oral Drops"},
           {228 , "7 قطره-Oral Drops"},
           {229 , "8 قطره-Oral Drops"},
           {230 , "9 قطره-Oral Drops"},
           {231 , "10 قطره-Oral Drops"},
           {232 , "11 قطره-Oral Drops"},
           {233 , "12 قطره-Oral Drops"},
           {234 , "13 قطره-Oral Drops"},
           {235 , "14 قطره-Oral Drops"},
           {236 , "15 قطره-Oral Drops"},
           {237 , "16 قطره-Oral Drops"},
           {238 , "17 قطره-Oral Drops"},
           {239 , "18 قطره-Oral Drops"},
           {240 , "19 قطره-Oral Drops"},
           {241 , "20 قطره-Oral Drops"},
           {242 , "21 قطره-Oral Drops"},
           {243 , "22 قطره-Oral Drops"},
           {244 , "23 قطره-Oral Drops"},
           {245 , "24 قطره-Oral Drops"},
           {246 , "25 قطره-Oral Drops"},
           {247 , "26 قطره-Oral Drops"},
           {248 , "27 قطره-Oral Drops"},
           {249 , "28 قطره-Oral Drops"},
           {250 , "29 قطره-Oral Drops"},
           {251 , "30 قطره-Oral Drops"},
           {252 , "5 واحد-Insulin Vial&pen"},
           {253 , "6 واحد-Insulin Vial&pen"},
           {254 , "7 واحد-Insulin Vial&pen"},
           {255 , "8 واحد-Insulin Vial&pen"},
           {256 , "9 واحد-Insulin Vial&pen"},
           {257 , "10 واحد-Insulin Vial&pen"},
           {258 , "11 واحد-Insulin Vial&pen"},
           {259 , "12 واحد-Insulin Vial&pen"},
           {260 , "13 واحد-Insulin Vial&pen"},
           {261 , "14 واحد-Insulin Vial&pen"},
           {262 , "15 واحد-Insulin Vial&pen"},
           {263 , "16 واحد-Insulin Vial&pen"},
           {264 , "17 واحد-Insulin Vial&pen"},
           {265 , "18 واحد-Insulin Vial&pen"},
           {266 , "19 واحد-Insulin Vial&pen"},
           {267 , "20 واحد-Insulin Vial&pen"},
           {268 , "21 واحد-Insulin Vial&pen"},
           {269 , "22 واحد-Insulin Vial&pen"},
           {270 , "23 واحد-Insulin Vial&pen"},
           {271 , "24 واحد-Insulin Vial&pen"},
           {272 , "25 واحد-Insulin Vial&pen"},
           {273 , "26 واحد-Insulin Vial&pen"},
           {274 , "27 واحد-Insulin Vial&pen"},
           {275 , "28 واحد-Insulin Vial&pen"},
           {276 , "29 واحد-Insulin Vial&pen"},
           {277 , "30 واحد-Insulin Vial&pen"},
           {278 , "31 واحد-Insulin Vial&pen"},
           {279 , "32 واحد-Insulin Vial&pen"},
           {280 , "33 واحد-Insulin Vial&pen"},
           {281 , "34 واحد-Insulin Vial&pen"},
           {282 , "35 واحد-Insulin Vial&pen"},
           {283 , "36 واحد-Insulin Vial&pen"},
           {284 , "37 واحد-Insulin Vial&pen"},
           {285 , "38 واحد-Insulin Vial&pen"},
           {286 , "39 واحد-Insulin Vial&pen"},
           {287 , "40 واحد-Insulin Vial&pen"},
           {288 , "41 واحد-Insulin Vial&pen"},
           {289 , "42 واحد-Insulin Vial&pen"},
           {290 , "43 واحد-Insulin Vial&pen"},
           {291 , "44 واحد-Insulin Vial&pen"},
           {292 , "45 واحد-Insulin Vial&pen"},
           {293 , "46 واحد-Insulin Vial&pen"},
           {294 , "47 واحد-Insulin Vial&pen"},
           {295 , "48 واحد-Insulin Vial&pen"},
           {296 , "49 واحد-Insulin Vial&pen"},
           {297 , "50 واحد-Insulin Vial&pen"},
           {298 , "51 واحد-Insulin Vial&pen"},
           {299 , "52 واحد-Insulin Vial&pen"},
           {300 , "53 واحد-Insulin Vial&pen"},
           {301 , "54 واحد-Insulin Vial&pen"},
           {302 , "55 واحد-Insulin Vial&pen"},
           {303 , "56 واحد-Insulin Vial&pen"},
           {304 , "57 واحد-Insulin Vial&pen"},
           {305 , "58 واحد-Insulin Vial&pen"},
           {306 , "59 واحد-Insulin Vial&pen"},
           {307 , "60 واحد-Insulin Vial&pen"},
           {308 , "61 واحد-Insulin Vial&pen"},
           {309 , "62 واحد-Insulin Vial&pen"},
           {310 , "63 واحد-Insulin Vial&pen"},
           {311 , "64 واحد-Insulin Vial&pen"},
           {312 , "65 واحد-Insulin Vial&pen"},
           {313 , "66 واحد-Insulin Vial&pen"},
           {314 , "67 واحد-Insulin Vial&pen"},
           {315 , "68 واحد-Insulin Vial&pen"},
           {316 , "69 واحد-Insulin Vial&pen"},
           {317 , "70 واحد-Insulin Vial&pen"},
           {318 , "71 واحد-Insulin Vial&pen"},
           {319 , "72 واحد-Insulin Vial&pen"},
           {320 , "73 واحد-Insulin Vial&pen"},
           {321 , "74 واحد-Insulin Vial&pen"},
           {322 , "75 واحد-Insulin Vial&pen"},
           {323 , "76 واحد-Insulin Vial&pen"},
           {324 , "77 واحد-Insulin Vial&pen"},
           {325 , "78 واحد-Insulin Vial&pen"},
           {326 , "79 واحد-Insulin Vial&pen"},
           {327 , "80 واحد-Insulin Vial&pen"},
           {328 , "81 واحد-Insulin Vial&pen"},
           {329 , "82 واحد-Insulin Vial&pen"},
           {330 , "83 واحد-Insulin Vial&pen"},
           {331 , "84 واحد-Insulin Vial&pen"},
           {332 , "85 واحد-Insulin Vial&pen"},
           {333 , "86 واحد-Insulin Vial&pen"},
           {334 , "87 واحد-Insulin Vial&pen"},
           {335 , "88 واحد-Insulin Vial&pen"},
           {336 , "89 واحد-Insulin Vial&pen"},
           {337 , "90 واحد-Insulin Vial&pen"},
           {338 , "91 واحد-Insulin Vial&pen"},
           {339 , "92 واحد-Insulin Vial&pen"},
           {340 , "93 واحد-Insulin Vial&pen"},
           {341 , "94 واحد-Insulin Vial&pen"},
           {342 , "95 واحد-Insulin Vial&pen"},
           {343 , "96 واحد-Insulin Vial&pen"},
           {344 , "97 واحد-Insulin Vial&pen"},
           {345 , "98 واحد-Insulin Vial&pen"},
           {346 , "99 واحد-Insulin Vial&pen"},
           {347 , "100 واحد-Insulin Vial&pen"},
           {348 , "101 واحد-Insulin Vial&pen"},
           {349 , "102 واحد-Insulin Vial&pen"},
           {350 , "103 واحد-Insulin Vial&pen"},
           {351 , "104 واحد-Insulin Vial&pen"},
           {352 , "105 واحد-Insulin Vial&pen"},
           {353 , "106 واحد-Insulin Vial&pen"},
           {354 , "107 واحد-Insulin Vial&pen"},
           {355 , "108 واحد-Insulin Vial&pen"},
           {356 , "109 واحد-Insulin Vial&pen"},
           {357 , "110 واحد-Insulin Vial&pen"},
           {358 , "111 واحد-Insulin Vial&pen"},
           {359 , "112 واحد-Insulin Vial&pen"},
           {360 , "113 واحد-Insulin Vial&pen"},
           {361 , "114 واحد-Insulin Vial&pen"},
           {362 , "115 واحد-Insulin Vial&pen"},
           {363 , "116 واحد-Insulin Vial&pen"},
           {364 , "117 واحد-Insulin Vial&pen"},
           {365 , "118 واحد-Insulin Vial&pen"},
           {366 , "119 واحد-Insulin Vial&pen"},
           {367 , "120 واحد-Insulin Vial&pen"},
        };
    }
}
