/*
 * Declares the contract for a card-reader payment client: connecting, setting credentials and
 * reader type, starting and reversing payments, and reading transactions and slip text. Results of
 * payments and reversals come back through the events rather than as return values.
 */
using Ibox.Pro.SDK.External;
using Ibox.Pro.SDK.External.Context;
using Ibox.Pro.SDK.External.Entry;
using System;

namespace IboxBriririxPayManClient
{
    public interface IIboxLogicWithEventsMy
    {
        void Connect();

        void Disconnect();

        void setCredentials(string eMail, string password);

        void setTypeReader(ReaderType rt);

        /// <summary>
        /// Returns nothing, so callers follow the payment through the events declared below.
        /// </summary>
        void startPayment(decimal summ);

        void reversePayment(string transactionID, decimal summ, ReverseMode mode);

        Transaction getTransaction(string transactionID);

        string[] GetReaderTypes();

        string GetSlipCheque(PaymentResultContext result);

        event Action<ReaderEvent> onReaderEvent;

        event Action<PaymentError, string> onPaymentError;

        event Action<string> onTransactionStarted;

        event Action<PaymentResultContext> onPaymentFinished;

        event Action<ReverseEvent, string> onReverseEvent;
    }
}
