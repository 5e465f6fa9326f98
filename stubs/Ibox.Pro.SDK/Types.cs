// Stand-in for the vendor's Ibox.Pro.SDK (not served by any registry): only the types that
// 002's IIboxLogicWithEventsMy names, with no behaviour.
namespace Ibox.Pro.SDK.External
{
    public enum ReaderType { }

    public enum ReaderEvent { }

    public enum PaymentError { }

    public enum ReverseEvent { }

    public enum ReverseMode { Cancel, Return }
}

namespace Ibox.Pro.SDK.External.Context
{
    public class PaymentResultContext { }
}

namespace Ibox.Pro.SDK.External.Entry
{
    public class Transaction { }
}
