/*
 * One payment recorded against a reception, with amount, date, optional bank, creator, tracking
 * code and card number. A reception holds several through ReceptionPayments.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
    public class ReceptionPayment : BaseEntity
    {
        public int? BankId { get; set; }
        public Bank Bank { get; set; }
        public long Amount { get; set; }
        /// <summary>
        /// Defaults to local clock time at construction unless it is assigned later.
        /// </summary>
        public DateTime PayDate { get; set; } = DateTime.Now;
        public bool PaidFromPatientAccount { get; set; }
        public int ReceptionId { get; set; }
        public Reception Reception { get; set; }
        public bool DebtSettlement { get; set; } = false;
        [ForeignKey(nameof(Creator))]
        public int? CreatorId { get; set; }
        public User Creator { get; set; }
        public string TrackingCode { get; set; }
        public string CardNumber { get; set; }
    }
}
