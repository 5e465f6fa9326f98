/// <summary>
/// Card read result. The named members are the reader's card types; StateN are the names
/// RecordConverter maps. Nothing ties the two sets together, so they stay distinct.
/// </summary>
internal enum ReaderStatusA
{
    State0 = 0,
    State1 = 1,
    State2 = 2,
    State3 = 3,
    State4 = 4,
    State5 = 5,
    State6 = 6,
    State8 = 8,
    State9 = 9,
    State10 = 10,
    Encrypted,
    Extended,
    Local,
    MagWithNote,
    SmartCardSwipe,
    Tdes,
    Ticket,
    Tlv,
    Uninitialized,
    UploadApplet
}
