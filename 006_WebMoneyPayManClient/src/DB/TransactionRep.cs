/*
 * Static data-access helpers that each open a new TransactionsCtx, run one operation and dispose
 * it. Entities passed in or returned are never tracked between calls, which is why Update looks
 * the row up again before changing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WebMoneyPayManClient.DB {
    public class TransactionRep {

        public static int AddNew(Transaction tr) {
            using (var ctx = new TransactionsCtx()) {

                // A caller that leaves Id unset gets a fresh Guid, written back onto the passed
                // object.
                if (tr.Id == Guid.Empty) {
                    tr.Id = Guid.NewGuid();
                }

                ctx.Transactions.Add(tr);

                var dbcont = ctx.SaveChanges();

                return dbcont;
            }
        }


        public static List<Transaction> GetByStatus(TransactionStatusEnum status) {
            using (var ctx = new TransactionsCtx()) {
                // ToList runs the query before the context is disposed; a deferred query would
                // fail after disposal.
                var q = ctx.Transactions.Where(m => m.Status == status).ToList();
                return q;
            }
        }


        public static int Update(Transaction tr) {
            using (var ctx = new TransactionsCtx()) {
                // The row is found by RRN and DateAdded together, so DateAdded must equal the
                // stored value exactly.
                var r = ctx.Transactions.FirstOrDefault(m => m.RRN == tr.RRN && m.DateAdded == tr.DateAdded);

                if(r == null) {
                    throw new InvalidOperationException("Не найдена транзакция с RRN " + tr.RRN);
                }

                // Given the lookup, DateAdded keeps its value, so in effect only Status and
                // LastStatusChangedDateTime change.
                r.DateAdded = tr.DateAdded;
                r.Status = tr.Status;
                r.LastStatusChangedDateTime = tr.LastStatusChangedDateTime;

                return ctx.SaveChanges();
            }
        }

    }
}
