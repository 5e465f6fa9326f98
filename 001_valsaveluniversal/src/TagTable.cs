internal partial class TagTable
{
    /// <summary>
    /// Each Key field holds the string StringTable3.Get returns for the number in its name. It is
    /// fetched once when TagTable's static fields are initialized and is not reassigned. Within
    /// this declaration the initializers run top to bottom, so the Get calls happen in field order.
    /// C# leaves the order relative to static fields in other partial declarations of TagTable
    /// unspecified, so no initializer here should read a field declared in another part.
    /// </summary>
    internal static readonly string Key461795406 = StringTable3.Get(461795406);

    /// <summary>
    /// Each Tag array gives a tag's bytes in decimal, and the field name gives the same bytes in
    /// hex: 90 is 0x5A. Read as a BER-TLV tag, 0x5A is 01011010. The top bits 01 mark the
    /// application class and bit 6 clear marks a primitive value. The low five bits 11010 are not
    /// all ones, so the tag is this single byte, with tag number 26.
    /// </summary>
    internal static readonly byte[] Tag5A = { 90 };

    /// <summary>
    /// Key fields and Tag arrays alternate in places, but nothing in this class ties a key string
    /// to the array declared beside it; each field is reached on its own by name.
    /// </summary>
    internal static readonly string Key461784015 = StringTable3.Get(461784015);

    /// <summary>
    /// 95 is 0x5F, whose low five bits are all ones, so under BER-TLV a second byte follows. 32
    /// (0x20) has its top bit clear, so it is the last byte and gives tag number 32. The other 5F
    /// arrays below follow the same two-byte pattern, with final bytes 36, 42, 48 and 54.
    /// </summary>
    internal static readonly byte[] Tag5F20 = { 95, 32 };

    internal static readonly string Key461783970 = StringTable3.Get(461783970);

    /// <summary>
    /// readonly fixes only the array reference. Every user of the field shares the same array
    /// object, so a write into one of its elements would change the tag seen everywhere.
    /// </summary>
    internal static readonly byte[] Tag5F24 = { 95, 36 };

    internal static readonly string Key461789745 = StringTable3.Get(461789745);

    /// <summary>
    /// A tag read from a message is a separate array, so == or Equals against this field compares
    /// references and fails even when the bytes match. Matching needs an element-wise comparison
    /// such as SequenceEqual.
    /// </summary>
    internal static readonly byte[] Tag5F2A = { 95, 42 };

    internal static readonly string Key461783957 = StringTable3.Get(461783957);

    internal static readonly byte[] Tag5F30 = { 95, 48 };

    internal static readonly string Key461789758 = StringTable3.Get(461789758);

    internal static readonly byte[] Tag5F36 = { 95, 54 };

    internal static readonly string Key461783586 = StringTable3.Get(461783586);

    /// <summary>
    /// 156 is 0x9C, binary 10011100. Class bits 10 mark the context-specific class, bit 6 is clear,
    /// and the low five bits give tag number 28, so this tag is a single byte.
    /// </summary>
    internal static readonly byte[] Tag9C = { 156 };

    internal static readonly string Key461789727 = StringTable3.Get(461789727);

    /// <summary>
    /// 159 is 0x9F, binary 10011111: context-specific class with all five low bits set, so the tag
    /// needs a following byte. Here that byte is 1, which has its top bit clear and ends the tag.
    /// Tag9F02 and Tag9F03 differ only in that final byte.
    /// </summary>
    internal static readonly byte[] Tag9F01 = { 159, 1 };

    internal static readonly string Key461783593 = StringTable3.Get(461783593);

    internal static readonly byte[] Tag9F02 = { 159, 2 };

    internal static readonly string Key461783606 = StringTable3.Get(461783606);

    internal static readonly byte[] Tag9F03 = { 159, 3 };

    internal static readonly string Key461783619 = StringTable3.Get(461783619);

    /// <summary>
    /// Tag9F34 sits between Tag9F03 and Tag9F06, so nothing should assume these fields are listed
    /// in tag order. Its final byte 52 is 0x34, which ends the tag at two bytes.
    /// </summary>
    internal static readonly byte[] Tag9F34 = { 159, 52 };

    internal static readonly string Key461783624 = StringTable3.Get(461783624);

    internal static readonly byte[] Tag9F06 = { 159, 6 };

    internal static readonly string Key461783637 = StringTable3.Get(461783637);

    /// <summary>
    /// 34 is 0x22, and the 97 and 98 of the next two arrays are 0x61 and 0x62. Each has bit 8
    /// clear, so all three of these 9F tags end after two bytes.
    /// </summary>
    internal static readonly byte[] Tag9F22 = { 159, 34 };

    internal static readonly string Key461783650 = StringTable3.Get(461783650);

    internal static readonly byte[] Tag9F61 = { 159, 97 };

    internal static readonly string Key461783663 = StringTable3.Get(461783663);

    internal static readonly byte[] Tag9F62 = { 159, 98 };

    internal static readonly string Key461795413 = StringTable3.Get(461795413);

    /// <summary>
    /// 196 is 0xC4, binary 11000100. Class bits 11 mark the private class, bit 6 clear marks a
    /// primitive, and the low bits give tag number 4 in one byte. TagC7 through TagCE, and TagC9
    /// further down, are one-byte private tags of the same form.
    /// </summary>
    internal static readonly byte[] TagC4 = { 196 };

    internal static readonly string Key461783338 = StringTable3.Get(461783338);

    internal static readonly byte[] TagC7 = { 199 };

    internal static readonly string Key461783367 = StringTable3.Get(461783367);

    internal static readonly byte[] TagC8 = { 200 };

    internal static readonly string Key461783403 = StringTable3.Get(461783403);

    internal static readonly byte[] TagCA = { 202 };

    internal static readonly string Key461783180 = StringTable3.Get(461783180);

    internal static readonly byte[] TagCB = { 203 };

    internal static readonly string Key461783215 = StringTable3.Get(461783215);

    internal static readonly byte[] TagCD = { 205 };

    internal static readonly string Key461783235 = StringTable3.Get(461783235);

    internal static readonly byte[] TagCE = { 206 };

    internal static readonly string Key461783668 = StringTable3.Get(461783668);

    /// <summary>
    /// TagD0 through TagDB use the consecutive bytes 208 to 219, and TagDE is 222. Each is a
    /// single-byte private primitive tag whose number is the byte minus 192, so 0xD0 gives 16 and
    /// 0xDE gives 30.
    /// </summary>
    internal static readonly byte[] TagD0 = { 208 };

    internal static readonly string Key461782403 = StringTable3.Get(461782403);

    internal static readonly byte[] TagD1 = { 209 };

    internal static readonly string Key461782410 = StringTable3.Get(461782410);

    internal static readonly byte[] TagD2 = { 210 };

    internal static readonly string Key461782417 = StringTable3.Get(461782417);

    internal static readonly byte[] TagD3 = { 211 };

    internal static readonly string Key461782424 = StringTable3.Get(461782424);

    internal static readonly byte[] TagD4 = { 212 };

    internal static readonly string Key461782439 = StringTable3.Get(461782439);

    internal static readonly byte[] TagD5 = { 213 };

    internal static readonly string Key461782446 = StringTable3.Get(461782446);

    internal static readonly byte[] TagD6 = { 214 };

    internal static readonly string Key461782453 = StringTable3.Get(461782453);

    internal static readonly byte[] TagD7 = { 215 };

    internal static readonly string Key461782460 = StringTable3.Get(461782460);

    internal static readonly byte[] TagD8 = { 216 };

    internal static readonly string Key461782475 = StringTable3.Get(461782475);

    internal static readonly byte[] TagD9 = { 217 };

    internal static readonly string Key461782482 = StringTable3.Get(461782482);

    internal static readonly byte[] TagDA = { 218 };

    internal static readonly string Key461782489 = StringTable3.Get(461782489);

    internal static readonly byte[] TagDB = { 219 };

    internal static readonly string Key461782496 = StringTable3.Get(461782496);

    internal static readonly byte[] TagDE = { 222 };

    internal static readonly string Key461782511 = StringTable3.Get(461782511);

    /// <summary>
    /// 223 is 0xDF, binary 11011111: private class, primitive, with the low five bits all ones, so
    /// the tag continues. The next byte, 0, has bit 8 clear and ends it. TagDF01 and the other
    /// two-byte DF arrays differ only in this final byte.
    /// </summary>
    internal static readonly byte[] TagDF00 = { 223, 0 };

    internal static readonly string Key461782516 = StringTable3.Get(461782516);

    internal static readonly byte[] TagDF01 = { 223, 1 };

    /// <summary>
    /// Several Key fields follow one another with no Tag array between them, as here. There are far
    /// more key strings than byte tags, and the class pairs none of them.
    /// </summary>
    internal static readonly string Key461782273 = StringTable3.Get(461782273);

    internal static readonly string Key461783524 = StringTable3.Get(461783524);

    internal static readonly byte[] TagDF03 = { 223, 3 };

    internal static readonly string Key461782286 = StringTable3.Get(461782286);

    internal static readonly string Key461782299 = StringTable3.Get(461782299);

    internal static readonly string Key461782304 = StringTable3.Get(461782304);

    internal static readonly string Key461782317 = StringTable3.Get(461782317);

    /// <summary>
    /// 7 (0x07) has bit 8 clear, so TagDF07 ends after two bytes, as TagDF0B does with 11 (0x0B).
    /// </summary>
    internal static readonly byte[] TagDF07 = { 223, 7 };

    internal static readonly string Key461782330 = StringTable3.Get(461782330);

    internal static readonly string Key461782343 = StringTable3.Get(461782343);

    internal static readonly string Key461783222 = StringTable3.Get(461783222);

    internal static readonly byte[] TagDF0B = { 223, 11 };

    internal static readonly string Key461782348 = StringTable3.Get(461782348);

    internal static readonly string Key461782361 = StringTable3.Get(461782361);

    internal static readonly string Key461782374 = StringTable3.Get(461782374);

    internal static readonly string Key461782387 = StringTable3.Get(461782387);

    internal static readonly string Key461782392 = StringTable3.Get(461782392);

    /// <summary>
    /// Names use hex and initializers use decimal, so TagDF11 holds 17 and TagDF12 holds 18, not 11
    /// and 12. The name and the bytes have to be kept in step when a tag is added or changed.
    /// </summary>
    internal static readonly byte[] TagDF11 = { 223, 17 };

    internal static readonly string Key461782149 = StringTable3.Get(461782149);

    internal static readonly byte[] TagDF12 = { 223, 18 };

    internal static readonly string Key461782162 = StringTable3.Get(461782162);

    internal static readonly string Key461782175 = StringTable3.Get(461782175);

    internal static readonly string Key461782180 = StringTable3.Get(461782180);

    internal static readonly string Key461782193 = StringTable3.Get(461782193);

    internal static readonly string Key461782206 = StringTable3.Get(461782206);

    internal static readonly string Key461782219 = StringTable3.Get(461782219);

    internal static readonly string Key461782224 = StringTable3.Get(461782224);

    internal static readonly string Key461782237 = StringTable3.Get(461782237);

    internal static readonly string Key461782250 = StringTable3.Get(461782250);

    internal static readonly string Key461782263 = StringTable3.Get(461782263);

    internal static readonly string Key461782268 = StringTable3.Get(461782268);

    internal static readonly string Key461782025 = StringTable3.Get(461782025);

    internal static readonly string Key461782038 = StringTable3.Get(461782038);

    internal static readonly string Key461782051 = StringTable3.Get(461782051);

    internal static readonly string Key461782056 = StringTable3.Get(461782056);

    internal static readonly string Key461782069 = StringTable3.Get(461782069);

    internal static readonly string Key461782082 = StringTable3.Get(461782082);

    internal static readonly string Key461782095 = StringTable3.Get(461782095);

    internal static readonly string Key461782100 = StringTable3.Get(461782100);

    internal static readonly string Key461782113 = StringTable3.Get(461782113);

    internal static readonly string Key461782126 = StringTable3.Get(461782126);

    internal static readonly string Key461782139 = StringTable3.Get(461782139);

    internal static readonly string Key461782912 = StringTable3.Get(461782912);

    /// <summary>
    /// Key461793277Alt further down calls Get with this same number, so both fields hold whatever
    /// Get returns for it. Changing the number of one field does not change the other.
    /// </summary>
    internal static readonly string Key461793277 = StringTable3.Get(461793277);

    internal static readonly string Key461782925 = StringTable3.Get(461782925);

    internal static readonly string Key461782938 = StringTable3.Get(461782938);

    internal static readonly string Key461782951 = StringTable3.Get(461782951);

    internal static readonly string Key461782956 = StringTable3.Get(461782956);

    internal static readonly string Key461782969 = StringTable3.Get(461782969);

    /// <summary>
    /// 53 is 0x35. Like every two-byte DF array here, its second byte is below 128, so a TLV reader
    /// ends the tag after it.
    /// </summary>
    internal static readonly byte[] TagDF35 = { 223, 53 };

    internal static readonly string Key461782982 = StringTable3.Get(461782982);

    internal static readonly string Key461782995 = StringTable3.Get(461782995);

    internal static readonly string Key461783000 = StringTable3.Get(461783000);

    internal static readonly string Key461783013 = StringTable3.Get(461783013);

    internal static readonly string Key461783026 = StringTable3.Get(461783026);

    internal static readonly string Key461783039 = StringTable3.Get(461783039);

    internal static readonly string Key461782788 = StringTable3.Get(461782788);

    internal static readonly string Key461782801 = StringTable3.Get(461782801);

    internal static readonly string Key461783195 = StringTable3.Get(461783195);

    /// <summary>
    /// 65 is 0x41, which gives private primitive tag number 65.
    /// </summary>
    internal static readonly byte[] TagDF41 = { 223, 65 };

    internal static readonly string Key461782814 = StringTable3.Get(461782814);

    internal static readonly string Key461782827 = StringTable3.Get(461782827);

    internal static readonly string Key461782832 = StringTable3.Get(461782832);

    internal static readonly string Key461782845 = StringTable3.Get(461782845);

    internal static readonly string Key461782858 = StringTable3.Get(461782858);

    internal static readonly string Key461782871 = StringTable3.Get(461782871);

    internal static readonly string Key461782876 = StringTable3.Get(461782876);

    /// <summary>
    /// 80 and 81 are 0x50 and 0x51, the final bytes of TagDF50 and TagDF51.
    /// </summary>
    internal static readonly byte[] TagDF50 = { 223, 80 };

    internal static readonly string Key461782889 = StringTable3.Get(461782889);

    internal static readonly byte[] TagDF51 = { 223, 81 };

    internal static readonly string Key461782902 = StringTable3.Get(461782902);

    internal static readonly string Key461782659 = StringTable3.Get(461782659);

    internal static readonly string Key461782664 = StringTable3.Get(461782664);

    internal static readonly string Key461782677 = StringTable3.Get(461782677);

    internal static readonly string Key461782690 = StringTable3.Get(461782690);

    internal static readonly string Key461782703 = StringTable3.Get(461782703);

    internal static readonly string Key461782708 = StringTable3.Get(461782708);

    internal static readonly string Key461782721 = StringTable3.Get(461782721);

    internal static readonly string Key461782734 = StringTable3.Get(461782734);

    internal static readonly string Key461782747 = StringTable3.Get(461782747);

    internal static readonly string Key461782752 = StringTable3.Get(461782752);

    internal static readonly string Key461782765 = StringTable3.Get(461782765);

    internal static readonly string Key461782778 = StringTable3.Get(461782778);

    internal static readonly string Key461782535 = StringTable3.Get(461782535);

    internal static readonly string Key461782540 = StringTable3.Get(461782540);

    internal static readonly string Key461782553 = StringTable3.Get(461782553);

    internal static readonly string Key461782566 = StringTable3.Get(461782566);

    internal static readonly string Key461782579 = StringTable3.Get(461782579);

    internal static readonly string Key461782584 = StringTable3.Get(461782584);

    internal static readonly string Key461782597 = StringTable3.Get(461782597);

    internal static readonly string Key461782610 = StringTable3.Get(461782610);

    internal static readonly string Key461782623 = StringTable3.Get(461782623);

    internal static readonly string Key461782634 = StringTable3.Get(461782634);

    internal static readonly string Key461782645 = StringTable3.Get(461782645);

    internal static readonly string Key461781376 = StringTable3.Get(461781376);

    internal static readonly string Key461781395 = StringTable3.Get(461781395);

    internal static readonly string Key461781406 = StringTable3.Get(461781406);

    internal static readonly string Key461781417 = StringTable3.Get(461781417);

    /// <summary>
    /// This is a three-byte tag. After 0xDF signals continuation, 130 (0x82) has bit 8 set, so yet
    /// another byte follows, and 45 (0x2D) has bit 8 clear and ends the tag. The tag number joins
    /// the low seven bits of each continuation byte: 2 × 128 + 45 = 301.
    /// </summary>
    internal static readonly byte[] TagDF822D = { 223, 130, 45 };

    internal static readonly string Key461781428 = StringTable3.Get(461781428);

    internal static readonly string Key461781447 = StringTable3.Get(461781447);

    internal static readonly string Key461781458 = StringTable3.Get(461781458);

    internal static readonly string Key461781469 = StringTable3.Get(461781469);

    internal static readonly string Key461781480 = StringTable3.Get(461781480);

    internal static readonly string Key461781499 = StringTable3.Get(461781499);

    internal static readonly string Key461781254 = StringTable3.Get(461781254);

    internal static readonly string Key461781265 = StringTable3.Get(461781265);

    internal static readonly string Key461781276 = StringTable3.Get(461781276);

    internal static readonly string Key461781295 = StringTable3.Get(461781295);

    internal static readonly string Key461781306 = StringTable3.Get(461781306);

    internal static readonly string Key461781317 = StringTable3.Get(461781317);

    internal static readonly string Key461781328 = StringTable3.Get(461781328);

    internal static readonly string Key461781347 = StringTable3.Get(461781347);

    internal static readonly string Key461781358 = StringTable3.Get(461781358);

    internal static readonly string Key461781369 = StringTable3.Get(461781369);

    internal static readonly string Key461781124 = StringTable3.Get(461781124);

    internal static readonly string Key461781143 = StringTable3.Get(461781143);

    internal static readonly string Key461788622 = StringTable3.Get(461788622);

    internal static readonly string Key461788644 = StringTable3.Get(461788644);

    internal static readonly string Key461788663 = StringTable3.Get(461788663);

    internal static readonly string Key461781154 = StringTable3.Get(461781154);

    internal static readonly string Key461781165 = StringTable3.Get(461781165);

    internal static readonly string Key461781176 = StringTable3.Get(461781176);

    internal static readonly string Key461781195 = StringTable3.Get(461781195);

    /// <summary>
    /// This has the same three-byte form. 87 is 0x57, so the number is 2 × 128 + 87 = 343.
    /// </summary>
    internal static readonly byte[] TagDF8257 = { 223, 130, 87 };

    internal static readonly string Key461781206 = StringTable3.Get(461781206);

    internal static readonly string Key461781217 = StringTable3.Get(461781217);

    internal static readonly string Key461781228 = StringTable3.Get(461781228);

    internal static readonly string Key461781247 = StringTable3.Get(461781247);

    internal static readonly string Key461781002 = StringTable3.Get(461781002);

    /// <summary>
    /// TagDF8279, TagDF827A and TagDF827B end in 121, 122 and 123. By the same 2 × 128 + last byte
    /// rule they give tag numbers 377, 378 and 379.
    /// </summary>
    internal static readonly byte[] TagDF8279 = { 223, 130, 121 };

    internal static readonly string Key461781013 = StringTable3.Get(461781013);

    internal static readonly byte[] TagDF827A = { 223, 130, 122 };

    internal static readonly string Key461781024 = StringTable3.Get(461781024);

    internal static readonly byte[] TagDF827B = { 223, 130, 123 };

    internal static readonly string Key461781043 = StringTable3.Get(461781043);

    internal static readonly string Key461781054 = StringTable3.Get(461781054);

    internal static readonly string Key461781065 = StringTable3.Get(461781065);

    internal static readonly string Key461781076 = StringTable3.Get(461781076);

    /// <summary>
    /// Key461781247Alt calls Get with the number already used for Key461781247 above, so the two
    /// fields hold strings for the same number under different field names.
    /// </summary>
    internal static readonly string Key461781247Alt = StringTable3.Get(461781247);

    internal static readonly string Key461781095 = StringTable3.Get(461781095);

    internal static readonly string Key461781106 = StringTable3.Get(461781106);

    internal static readonly string Key461781117 = StringTable3.Get(461781117);

    internal static readonly string Key461781896 = StringTable3.Get(461781896);

    internal static readonly string Key461781915 = StringTable3.Get(461781915);

    internal static readonly string Key461781926 = StringTable3.Get(461781926);

    /// <summary>
    /// TagDF821D, tag number 2 × 128 + 29 = 285, comes after TagDF827B, which again shows that the
    /// fields are not ordered by tag.
    /// </summary>
    internal static readonly byte[] TagDF821D = { 223, 130, 29 };

    internal static readonly string Key461781937 = StringTable3.Get(461781937);

    internal static readonly string Key461781948 = StringTable3.Get(461781948);

    internal static readonly string Key461783045 = StringTable3.Get(461783045);

    /// <summary>
    /// 131 is 0x83, whose low seven bits give 3, so the tag number is 3 × 128 + 21 = 405.
    /// </summary>
    internal static readonly byte[] TagDF8315 = { 223, 131, 21 };

    internal static readonly string Key461781967 = StringTable3.Get(461781967);

    internal static readonly string Key461783290 = StringTable3.Get(461783290);

    internal static readonly string Key461781978 = StringTable3.Get(461781978);

    internal static readonly string Key461781985 = StringTable3.Get(461781985);

    /// <summary>
    /// 225 is 0xE1, binary 11100001: private class with bit 6 set. Under BER-TLV that marks a
    /// constructed value, whose contents are themselves TLV nodes rather than plain data. The low
    /// bits give tag number 1.
    /// </summary>
    internal static readonly byte[] TagE1 = { 225 };

    internal static readonly string Key461783056 = StringTable3.Get(461783056);

    /// <summary>
    /// 110 is 0x6E, so the tag number is 2 × 128 + 110 = 366.
    /// </summary>
    internal static readonly byte[] TagDF826E = { 223, 130, 110 };

    internal static readonly string Key461781992 = StringTable3.Get(461781992);

    internal static readonly string Key461782011 = StringTable3.Get(461782011);

    internal static readonly string Key461781760 = StringTable3.Get(461781760);

    internal static readonly string Key461781779 = StringTable3.Get(461781779);

    internal static readonly string Key461781790 = StringTable3.Get(461781790);

    internal static readonly string Key461781801 = StringTable3.Get(461781801);

    internal static readonly string Key461781812 = StringTable3.Get(461781812);

    internal static readonly string Key461781831 = StringTable3.Get(461781831);

    internal static readonly string Key461781842 = StringTable3.Get(461781842);

    internal static readonly string Key461781853 = StringTable3.Get(461781853);

    internal static readonly string Key461781864 = StringTable3.Get(461781864);

    internal static readonly string Key461781883 = StringTable3.Get(461781883);

    internal static readonly string Key461781638 = StringTable3.Get(461781638);

    internal static readonly string Key461781649 = StringTable3.Get(461781649);

    internal static readonly string Key461781660 = StringTable3.Get(461781660);

    internal static readonly string Key461781679 = StringTable3.Get(461781679);

    internal static readonly string Key461781690 = StringTable3.Get(461781690);

    internal static readonly string Key461781701 = StringTable3.Get(461781701);

    internal static readonly string Key461781712 = StringTable3.Get(461781712);

    internal static readonly string Key461781731 = StringTable3.Get(461781731);

    internal static readonly string Key461781742 = StringTable3.Get(461781742);

    internal static readonly string Key461781753 = StringTable3.Get(461781753);

    internal static readonly string Key461781508 = StringTable3.Get(461781508);

    internal static readonly string Key461781527 = StringTable3.Get(461781527);

    internal static readonly string Key461781538 = StringTable3.Get(461781538);

    internal static readonly string Key461781549 = StringTable3.Get(461781549);

    internal static readonly string Key461783075 = StringTable3.Get(461783075);

    /// <summary>
    /// 79 is 0x4F after the 0x83 byte, so the tag number is 3 × 128 + 79 = 463.
    /// </summary>
    internal static readonly byte[] TagDF834F = { 223, 131, 79 };

    internal static readonly string Key461781560 = StringTable3.Get(461781560);

    internal static readonly string Key461781579 = StringTable3.Get(461781579);

    internal static readonly string Key461781590 = StringTable3.Get(461781590);

    internal static readonly string Key461781603 = StringTable3.Get(461781603);

    internal static readonly string Key461781608 = StringTable3.Get(461781608);

    internal static readonly string Key461781627 = StringTable3.Get(461781627);

    internal static readonly string Key461780358 = StringTable3.Get(461780358);

    internal static readonly string Key461780369 = StringTable3.Get(461780369);

    internal static readonly string Key461780380 = StringTable3.Get(461780380);

    internal static readonly string Key461780399 = StringTable3.Get(461780399);

    internal static readonly string Key461780404 = StringTable3.Get(461780404);

    internal static readonly string Key461780417 = StringTable3.Get(461780417);

    internal static readonly string Key461780430 = StringTable3.Get(461780430);

    /// <summary>
    /// 57 is 0x39, a two-byte context-specific tag like Tag9F01 near the top.
    /// </summary>
    internal static readonly byte[] Tag9F39 = { 159, 57 };

    internal static readonly string Key461780443 = StringTable3.Get(461780443);

    internal static readonly string Key461780454 = StringTable3.Get(461780454);

    internal static readonly string Key461780467 = StringTable3.Get(461780467);

    internal static readonly string Key461780472 = StringTable3.Get(461780472);

    internal static readonly string Key461780235 = StringTable3.Get(461780235);

    internal static readonly string Key461780246 = StringTable3.Get(461780246);

    internal static readonly string Key461780257 = StringTable3.Get(461780257);

    internal static readonly string Key461780264 = StringTable3.Get(461780264);

    /// <summary>
    /// This field and the Alt fields just after it reuse the numbers of Key fields declared
    /// earlier: 461782056, 461782051, 461782268, 461782025, 461782038 and 461782069. Each one calls
    /// Get a second time for the same number.
    /// </summary>
    internal static readonly string Key461782056Alt = StringTable3.Get(461782056);

    internal static readonly string Key461780277 = StringTable3.Get(461780277);

    internal static readonly string Key461782051Alt = StringTable3.Get(461782051);

    internal static readonly string Key461782268Alt = StringTable3.Get(461782268);

    internal static readonly string Key461782025Alt = StringTable3.Get(461782025);

    internal static readonly string Key461782038Alt = StringTable3.Get(461782038);

    internal static readonly string Key461782069Alt = StringTable3.Get(461782069);

    internal static readonly string Key461780290 = StringTable3.Get(461780290);

    internal static readonly string Key461780301 = StringTable3.Get(461780301);

    internal static readonly string Key461780308 = StringTable3.Get(461780308);

    internal static readonly string Key461783388 = StringTable3.Get(461783388);

    /// <summary>
    /// 201 is 0xC9, a one-byte private primitive with tag number 9, declared apart from TagC7 and
    /// TagC8.
    /// </summary>
    internal static readonly byte[] TagC9 = { 201 };

    internal static readonly string Key461780323 = StringTable3.Get(461780323);

    /// <summary>
    /// 33 is 0x21, so the tag number is 2 × 128 + 33 = 289.
    /// </summary>
    internal static readonly byte[] TagDF8221 = { 223, 130, 33 };

    internal static readonly string Key461780334 = StringTable3.Get(461780334);

    internal static readonly string Key461780345 = StringTable3.Get(461780345);

    internal static readonly string Key461780100 = StringTable3.Get(461780100);

    internal static readonly string Key461780119 = StringTable3.Get(461780119);

    internal static readonly string Key461780130 = StringTable3.Get(461780130);

    internal static readonly string Key461780141 = StringTable3.Get(461780141);

    internal static readonly string Key461780152 = StringTable3.Get(461780152);

    internal static readonly string Key461780171 = StringTable3.Get(461780171);

    internal static readonly string Key461780182 = StringTable3.Get(461780182);

    internal static readonly string Key461780193 = StringTable3.Get(461780193);

    internal static readonly string Key461780204 = StringTable3.Get(461780204);

    internal static readonly string Key461780223 = StringTable3.Get(461780223);

    internal static readonly string Key461779978 = StringTable3.Get(461779978);

    internal static readonly string Key461779989 = StringTable3.Get(461779989);

    internal static readonly string Key461780000 = StringTable3.Get(461780000);

    internal static readonly string Key461780019 = StringTable3.Get(461780019);

    internal static readonly string Key461780030 = StringTable3.Get(461780030);

    internal static readonly string Key461780041 = StringTable3.Get(461780041);

    internal static readonly string Key461780054 = StringTable3.Get(461780054);

    internal static readonly string Key461780067 = StringTable3.Get(461780067);

    internal static readonly string Key461780078 = StringTable3.Get(461780078);

    internal static readonly string Key461780085 = StringTable3.Get(461780085);

    internal static readonly string Key461780092 = StringTable3.Get(461780092);

    internal static readonly string Key461780879 = StringTable3.Get(461780879);

    internal static readonly string Key461789802 = StringTable3.Get(461789802);

    internal static readonly string Key461780890 = StringTable3.Get(461780890);

    internal static readonly string Key461780901 = StringTable3.Get(461780901);

    internal static readonly string Key461780912 = StringTable3.Get(461780912);

    internal static readonly string Key461780931 = StringTable3.Get(461780931);

    internal static readonly string Key461780942 = StringTable3.Get(461780942);

    internal static readonly string Key461780953 = StringTable3.Get(461780953);

    internal static readonly string Key461780964 = StringTable3.Get(461780964);

    internal static readonly string Key461780983 = StringTable3.Get(461780983);

    internal static readonly string Key461780738 = StringTable3.Get(461780738);

    internal static readonly string Key461780749 = StringTable3.Get(461780749);

    internal static readonly string Key461780760 = StringTable3.Get(461780760);

    internal static readonly string Key461780779 = StringTable3.Get(461780779);

    internal static readonly string Key461780790 = StringTable3.Get(461780790);

    internal static readonly string Key461795584 = StringTable3.Get(461795584);

    internal static readonly string Key461780803 = StringTable3.Get(461780803);

    internal static readonly string Key461780814 = StringTable3.Get(461780814);

    internal static readonly string Key461780825 = StringTable3.Get(461780825);

    internal static readonly string Key461780836 = StringTable3.Get(461780836);

    internal static readonly string Key461780855 = StringTable3.Get(461780855);

    internal static readonly string Key461780610 = StringTable3.Get(461780610);

    internal static readonly string Key461780621 = StringTable3.Get(461780621);

    internal static readonly string Key461780632 = StringTable3.Get(461780632);

    internal static readonly string Key461780651 = StringTable3.Get(461780651);

    internal static readonly string Key461780662 = StringTable3.Get(461780662);

    internal static readonly string Key461780673 = StringTable3.Get(461780673);

    internal static readonly string Key461780684 = StringTable3.Get(461780684);

    internal static readonly string Key461780703 = StringTable3.Get(461780703);

    internal static readonly string Key461780714 = StringTable3.Get(461780714);

    internal static readonly string Key461780725 = StringTable3.Get(461780725);

    internal static readonly string Key461780480 = StringTable3.Get(461780480);

    internal static readonly string Key461780499 = StringTable3.Get(461780499);

    internal static readonly string Key461780510 = StringTable3.Get(461780510);

    internal static readonly string Key461780521 = StringTable3.Get(461780521);

    internal static readonly string Key461780532 = StringTable3.Get(461780532);

    internal static readonly string Key461780551 = StringTable3.Get(461780551);

    internal static readonly string Key461780562 = StringTable3.Get(461780562);

    internal static readonly string Key461780573 = StringTable3.Get(461780573);

    internal static readonly string Key461780584 = StringTable3.Get(461780584);

    internal static readonly string Key461780603 = StringTable3.Get(461780603);

    internal static readonly string Key461779334 = StringTable3.Get(461779334);

    internal static readonly string Key461779345 = StringTable3.Get(461779345);

    internal static readonly string Key461779356 = StringTable3.Get(461779356);

    internal static readonly string Key461779375 = StringTable3.Get(461779375);

    internal static readonly string Key461779386 = StringTable3.Get(461779386);

    internal static readonly string Key461779397 = StringTable3.Get(461779397);

    internal static readonly string Key461779408 = StringTable3.Get(461779408);

    internal static readonly string Key461779427 = StringTable3.Get(461779427);

    /// <summary>
    /// TagDF8718 through TagDF871D share the prefix 223, 135. 135 is 0x87, whose low seven bits
    /// give 7, so the final bytes 24 to 29 give tag numbers 7 × 128 + 24 = 920 up to 925.
    /// </summary>
    internal static readonly byte[] TagDF8718 = { 223, 135, 24 };

    internal static readonly string Key461779438 = StringTable3.Get(461779438);

    internal static readonly byte[] TagDF8719 = { 223, 135, 25 };

    internal static readonly string Key461779449 = StringTable3.Get(461779449);

    internal static readonly byte[] TagDF871A = { 223, 135, 26 };

    internal static readonly string Key461779204 = StringTable3.Get(461779204);

    internal static readonly byte[] TagDF871B = { 223, 135, 27 };

    internal static readonly string Key461779223 = StringTable3.Get(461779223);

    internal static readonly byte[] TagDF871C = { 223, 135, 28 };

    internal static readonly string Key461779234 = StringTable3.Get(461779234);

    internal static readonly byte[] TagDF871D = { 223, 135, 29 };

    internal static readonly string Key461779245 = StringTable3.Get(461779245);

    internal static readonly string Key461779256 = StringTable3.Get(461779256);

    /// <summary>
    /// Key461793277Alt repeats the Get call of Key461793277 declared earlier, and Key461779275Alt
    /// two lines down repeats the call of the field just above it.
    /// </summary>
    internal static readonly string Key461793277Alt = StringTable3.Get(461793277);

    internal static readonly string Key461779275 = StringTable3.Get(461779275);

    internal static readonly string Key461779275Alt = StringTable3.Get(461779275);

    internal static readonly string Key461779280 = StringTable3.Get(461779280);

    internal static readonly string Key461779299 = StringTable3.Get(461779299);

    internal static readonly string Key461779310 = StringTable3.Get(461779310);

    internal static readonly string Key461779321 = StringTable3.Get(461779321);

    internal static readonly string Key461779076 = StringTable3.Get(461779076);

    internal static readonly string Key461779089 = StringTable3.Get(461779089);

    internal static readonly string Key461779102 = StringTable3.Get(461779102);

    internal static readonly string Key461779113 = StringTable3.Get(461779113);

    internal static readonly string Key461779124 = StringTable3.Get(461779124);

    internal static readonly string Key461779137 = StringTable3.Get(461779137);

    internal static readonly string Key461779148 = StringTable3.Get(461779148);

    internal static readonly string Key461799834 = StringTable3.Get(461799834);

    internal static readonly string Key461779167 = StringTable3.Get(461779167);

    internal static readonly string Key461779178 = StringTable3.Get(461779178);

    internal static readonly string Key461779189 = StringTable3.Get(461779189);

    internal static readonly string Key461778944 = StringTable3.Get(461778944);

    internal static readonly string Key461778963 = StringTable3.Get(461778963);

    internal static readonly string Key461778974 = StringTable3.Get(461778974);

    internal static readonly string Key461778985 = StringTable3.Get(461778985);

    internal static readonly string Key461778996 = StringTable3.Get(461778996);

    internal static readonly string Key461779015 = StringTable3.Get(461779015);

    internal static readonly string Key461779026 = StringTable3.Get(461779026);

    internal static readonly string Key461779037 = StringTable3.Get(461779037);

    internal static readonly string Key461779048 = StringTable3.Get(461779048);

    internal static readonly string Key461779067 = StringTable3.Get(461779067);

    internal static readonly string Key461779846 = StringTable3.Get(461779846);

    internal static readonly string Key461779857 = StringTable3.Get(461779857);

    internal static readonly string Key461779868 = StringTable3.Get(461779868);

    internal static readonly string Key461779887 = StringTable3.Get(461779887);

    internal static readonly string Key461779898 = StringTable3.Get(461779898);

    internal static readonly string Key461779909 = StringTable3.Get(461779909);

    internal static readonly string Key461779920 = StringTable3.Get(461779920);

    internal static readonly string Key461779939 = StringTable3.Get(461779939);

    internal static readonly string Key461779950 = StringTable3.Get(461779950);

    internal static readonly string Key461779961 = StringTable3.Get(461779961);

    internal static readonly string Key461779716 = StringTable3.Get(461779716);

    internal static readonly string Key461779735 = StringTable3.Get(461779735);

    internal static readonly string Key461779746 = StringTable3.Get(461779746);

    internal static readonly string Key461779757 = StringTable3.Get(461779757);

    internal static readonly string Key461779768 = StringTable3.Get(461779768);

    internal static readonly string Key461779787 = StringTable3.Get(461779787);

    internal static readonly string Key461779798 = StringTable3.Get(461779798);

    internal static readonly string Key461779809 = StringTable3.Get(461779809);

    internal static readonly string Key461779822 = StringTable3.Get(461779822);

    internal static readonly string Key461779833 = StringTable3.Get(461779833);

    internal static readonly string Key461779588 = StringTable3.Get(461779588);

    internal static readonly string Key461779607 = StringTable3.Get(461779607);

    internal static readonly string Key461779618 = StringTable3.Get(461779618);

    internal static readonly string Key461779629 = StringTable3.Get(461779629);

    internal static readonly string Key461779640 = StringTable3.Get(461779640);

    /// <summary>
    /// Key461780673Alt repeats the number of Key461780673 from earlier in the class.
    /// </summary>
    internal static readonly string Key461780673Alt = StringTable3.Get(461780673);

    internal static readonly string Key461779659 = StringTable3.Get(461779659);

    internal static readonly string Key461779670 = StringTable3.Get(461779670);

    internal static readonly string Key461779681 = StringTable3.Get(461779681);

    internal static readonly string Key461779692 = StringTable3.Get(461779692);

    internal static readonly string Key461779711 = StringTable3.Get(461779711);

    internal static readonly string Key461779466 = StringTable3.Get(461779466);

    internal static readonly string Key461779477 = StringTable3.Get(461779477);

    internal static readonly string Key461779488 = StringTable3.Get(461779488);

    internal static readonly string Key461779507 = StringTable3.Get(461779507);

    internal static readonly string Key461779518 = StringTable3.Get(461779518);

    internal static readonly string Key461779529 = StringTable3.Get(461779529);

    internal static readonly string Key461779540 = StringTable3.Get(461779540);

    internal static readonly string Key461779559 = StringTable3.Get(461779559);

    internal static readonly string Key461779570 = StringTable3.Get(461779570);

    /// <summary>
    /// Key461780041Alt repeats the number of Key461780041 from earlier in the class.
    /// </summary>
    internal static readonly string Key461780041Alt = StringTable3.Get(461780041);

    /// <summary>
    /// StatusTagHandler.Dispatch passes this key to TlvReader.FindNodeSorted and builds its result
    /// from the found node's value. Changing the number here changes which node that handler reads.
    /// </summary>
    internal static readonly string Key461779581 = StringTable3.Get(461779581);

    internal static readonly string Key461778312 = StringTable3.Get(461778312);

    internal static readonly string Key461778331 = StringTable3.Get(461778331);

    internal static readonly string Key461778342 = StringTable3.Get(461778342);

    internal static readonly string Key461778353 = StringTable3.Get(461778353);

    internal static readonly string Key461778364 = StringTable3.Get(461778364);

    internal static readonly string Key461778383 = StringTable3.Get(461778383);

    internal static readonly string Key461778394 = StringTable3.Get(461778394);

    internal static readonly string Key461778405 = StringTable3.Get(461778405);

    internal static readonly string Key461778416 = StringTable3.Get(461778416);

    internal static readonly string Key461778179 = StringTable3.Get(461778179);

    internal static readonly string Key461778190 = StringTable3.Get(461778190);

    internal static readonly string Key461778201 = StringTable3.Get(461778201);

    internal static readonly string Key461778208 = StringTable3.Get(461778208);

    internal static readonly string Key461778227 = StringTable3.Get(461778227);

    internal static readonly string Key461778238 = StringTable3.Get(461778238);

    internal static readonly string Key461778249 = StringTable3.Get(461778249);

    internal static readonly string Key461778262 = StringTable3.Get(461778262);

    internal static readonly string Key461778273 = StringTable3.Get(461778273);

    internal static readonly string Key461778286 = StringTable3.Get(461778286);

    internal static readonly string Key461778299 = StringTable3.Get(461778299);

    /// <summary>
    /// Key461779089Alt repeats the number of Key461779089 from earlier in the class.
    /// </summary>
    internal static readonly string Key461779089Alt = StringTable3.Get(461779089);

    internal static readonly string Key461778048 = StringTable3.Get(461778048);

    internal static readonly string Key461778067 = StringTable3.Get(461778067);

    internal static readonly string Key461778078 = StringTable3.Get(461778078);

    internal static readonly string Key461778089 = StringTable3.Get(461778089);

    /// <summary>
    /// 233 is 0xE9, binary 11101001: private class, constructed (bit 6 set), tag number 9, a single
    /// byte like TagE1.
    /// </summary>
    internal static readonly byte[] TagE9 = { 233 };

    internal static readonly string Key461778096 = StringTable3.Get(461778096);

    /// <summary>
    /// 133 is 0x85, which contributes 5 × 128. That gives 640 + 75 = 715 here, 716 for TagDF854C,
    /// and 640 + 81 = 721 for TagDF8551.
    /// </summary>
    internal static readonly byte[] TagDF854B = { 223, 133, 75 };

    internal static readonly string Key461778115 = StringTable3.Get(461778115);

    internal static readonly byte[] TagDF854C = { 223, 133, 76 };

    internal static readonly string Key461778126 = StringTable3.Get(461778126);

    internal static readonly byte[] TagDF8551 = { 223, 133, 81 };

    /// <summary>
    /// Unless a static constructor is declared for TagTable, the runtime may run all these
    /// initializers at any point before the first static field is read. If any StringTable3.Get
    /// call throws, the type fails with TypeInitializationException, and every later access to any
    /// of its fields throws as well.
    /// </summary>
    internal static readonly string Key461788596 = StringTable3.Get(461788596);

    internal static readonly string Key461788609 = StringTable3.Get(461788609);
}
