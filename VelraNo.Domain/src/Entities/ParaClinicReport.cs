/*
 * Holds the text report written for a done service, typed by ParaClinicReportType and optionally
 * based on a ParaClinicReportTemplate, plus SMS send counters and the creating user. Help files
 * hold optional text and voice bytes per reception, and templates carry their own type, text and
 * custom code.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class ParaClinicReport : BaseCenterEntity
    {
        public DoneService DoneService { get; set; }
        public int DoneServiceId { get; set; }

        [MaxLength(5000), Required]
        public string Text { get; set; }

        public ParaClinicReportType ParaClinicReportType { get; set; }

        /// <summary>
        /// The int is named ReportType rather than ParaClinicReportTypeId, so this attribute pairs
        /// it with the navigation.
        /// </summary>
        [ForeignKey(nameof(ParaClinicReportType))]
        public int ReportType { get; set; }

        public int NumberOfSendSms { get; set; }
        public int NumberOfSendSmsToExternalDoctor { get; set; }
        /// <summary>
        /// Getter-only, so by Entity Framework convention it is computed on read and not stored. A
        /// count of 0 gives false and 1 gives true; the external-doctor counter has no effect.
        /// </summary>
        public bool IsSmsSend => NumberOfSendSms > 0;
        /// <summary>
        /// True only when Text has a non-whitespace character and DoNotShowInWaitingVisit is false.
        /// Text of only spaces gives false either way.
        /// </summary>
        public bool SavedAsDraft => !string.IsNullOrWhiteSpace(Text) && !DoNotShowInWaitingVisit;
        public bool DoNotShowInWaitingVisit { get; set; }

        public ParaClinicReportTemplate Template { get; set; }
        /// <summary>
        /// TemplateId is nullable, so a report can exist without a template, while CreatorId is
        /// required.
        /// </summary>
        [ForeignKey(nameof(Template))]
        public int? TemplateId { get; set; }

        public User Creator { get; set; }
        [ForeignKey(nameof(Creator))]
        public int CreatorId { get; set; }

    }

    public class ParaClinicReportHelpFile : BaseEntity
    {
        public int ReceptionId { get; set; }

        [MaxLength(5000)]
        public string? Text { get; set; }

        /// <summary>
        /// Voice holds raw bytes and, like Text, may be null.
        /// </summary>
        public byte[]? Voice { get; set; }

        public Reception Reception { get; set; }
    }

    public class ParaClinicReportTemplate : BaseCenterEntity
    {
        [MaxLength(200), Required]
        public string Title { get; set; }

        [ForeignKey(nameof(ParaClinicReportType))]
        public int ReportType { get; set; }

        [MaxLength(10000), Required]
        public string Text { get; set; }

        [MaxLength(50)]
        public string CustomCode { get; set; }

        public ParaClinicReportType ParaClinicReportType { get; set; }
        public ICollection<ParaClinicReport> ParaClinicReports { get; set; }
    }

    public class ParaClinicReportType : BaseCenterEntity
    {
        [Required, MaxLength(100)]
        public string Name { get; set; }
    }
}
