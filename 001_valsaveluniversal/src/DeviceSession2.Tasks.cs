using System.Collections.Generic;

/// <summary>
/// The thread bodies of the background tasks whose Run was missing. Like their peers, each passes
/// its captured arguments to the host callback of the same argument types, the one no other task
/// raises; the Start methods that create them follow the order of those callbacks.
/// </summary>
internal sealed partial class DeviceSession2
{
    private sealed partial class AmountTask
    {
        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Flag, Text, Amount, Length);
        }
    }

    private sealed partial class ToggleFlagTask
    {
        internal void Run()
        {
            Owner.GetCallbacks().OnDisplay(Flag);
        }
    }

    private sealed partial class ObjectTask
    {
        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Flag, Values);
        }
    }

    private sealed partial class ListTask
    {
        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Items);
        }
    }

    private sealed partial class TaskDataHolder
    {
        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Data);
        }
    }

    private sealed partial class KeyTask
    {
        internal void Run()
        {
            Owner.GetCallbacks().OnDisplay(Key);
        }
    }

    private sealed partial class TaskDataWorkTask
    {
        internal void Run()
        {
            Owner.GetCallbacks().OnEvent(Data);
        }
    }
}
