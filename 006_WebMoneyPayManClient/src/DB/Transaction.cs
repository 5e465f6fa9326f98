/*
 * Entity Framework maps this entity's properties to stored columns, keyed by the Guid Id, and
 * tracks each payment's status together with the time that status last changed.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace WebMoneyPayManClient.DB
{
    public class Transaction
    {

        [Key]
        public Guid Id { get; set; }

        public DateTime DateAdded { get; set; }
        public string RRN { get; set; }
        public Int32 Amount { get; set; }
        public string PosCode { get; set; }
        public string AgentId { get; set; }
        public string CrsId { get; set; }
        public TransactionStatusEnum Status { get; set; }
        public DateTime LastStatusChangedDateTime { get; set; }
    }

    /// <summary>
    /// Values start at 1, so the type's default of 0 matches no named status.
    /// </summary>
    public enum TransactionStatusEnum
    {
        New = 1,
        Unknown = 2,
        Confirmed = 3,
        ServerError = 4,
        Refund = 5,
        AutoRefund = 6
    }

}
