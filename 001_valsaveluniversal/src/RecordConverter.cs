/*
 * Translates values between parallel enum families and record shapes used by different card-reader
 * APIs, so that a value from one API can be handed to another. Every method is static and keeps no
 * state. Each enum method starts from a fallback result, overwrites it when the input matches a
 * listed member, and returns it, so an unlisted input becomes the fallback instead of throwing.
 * Array and record converters return null for null input, and the tag-array converters return null
 * for the whole array when one element has no branch. The two dictionary converters build a fresh
 * dictionary and run ToLoaderResult on each status entry, and two string helpers close the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ItemRecord = TlvStatus;
using LegacyDisplayMessage = DisplayMessage;
using LegacyEmvCheckMode = wisepad_pcwd_ver1.CheckCardMode;
using LegacyEmvOption = StartMode;
using LegacyTransactionType = TransactionType;
using UiMessage = DisplayMessage;

/// <summary>
/// Holds only static conversion helpers and declares no fields, so calls share no state and may be
/// made in any order.
/// </summary>
internal sealed class RecordConverter
{
    #region enum convert

    /// <summary>
    /// Maps a ConnectionKind onto LegacyCardState. SWIPE and INSERT keep their own member, and
    /// every other kind falls to SWIPE_OR_INSERT.
    /// </summary>
    internal static LegacyCardState ConvertLegacyCheckModeToState(ConnectionKind kind)
    {
        LegacyCardState stateValue = LegacyCardState.SWIPE_OR_INSERT;
        // Only the two single modes are tested, so a member later added to ConnectionKind falls to
        // SWIPE_OR_INSERT without any error.
        if (kind == ConnectionKind.SWIPE)
        {
            stateValue = LegacyCardState.SWIPE;
        }
        else if (kind == ConnectionKind.INSERT)
        {
            stateValue = LegacyCardState.INSERT;
        }
        return stateValue;
    }

    /// <summary>
    /// Converts the emvswipeapi_pcwd card-detection mode to the valsavel_universal mode of the same
    /// name across nine branches. Example: TAP gives TAP. A mode with no branch also yields
    /// SWIPE_OR_INSERT, so the result cannot tell it apart from a real SWIPE_OR_INSERT request.
    /// </summary>
    internal static valsavel_universal.CheckCardMode ToEmvCheckCardMode(emvswipeapi_pcwd.CheckCardMode mode)
    {
        // SWIPE_OR_INSERT is the starting value, so the explicit SWIPE_OR_INSERT branch below
        // returns the same result as falling through would.
        valsavel_universal.CheckCardMode modeValue = valsavel_universal.CheckCardMode.SWIPE_OR_INSERT;
        if (mode == emvswipeapi_pcwd.CheckCardMode.INSERT)
        {
            modeValue = valsavel_universal.CheckCardMode.INSERT;
        }
        else if (mode == emvswipeapi_pcwd.CheckCardMode.SWIPE)
        {
            modeValue = valsavel_universal.CheckCardMode.SWIPE;
        }
        else if (mode == emvswipeapi_pcwd.CheckCardMode.SWIPE_OR_INSERT)
        {
            modeValue = valsavel_universal.CheckCardMode.SWIPE_OR_INSERT;
        }
        else if (mode == emvswipeapi_pcwd.CheckCardMode.TAP)
        {
            modeValue = valsavel_universal.CheckCardMode.TAP;
        }
        else if (mode == emvswipeapi_pcwd.CheckCardMode.SWIPE_OR_TAP)
        {
            modeValue = valsavel_universal.CheckCardMode.SWIPE_OR_TAP;
        }
        else if (mode == emvswipeapi_pcwd.CheckCardMode.INSERT_OR_TAP)
        {
            modeValue = valsavel_universal.CheckCardMode.INSERT_OR_TAP;
        }
        else if (mode == emvswipeapi_pcwd.CheckCardMode.SWIPE_OR_INSERT_OR_TAP)
        {
            modeValue = valsavel_universal.CheckCardMode.SWIPE_OR_INSERT_OR_TAP;
        }
        else if (mode == emvswipeapi_pcwd.CheckCardMode.MANUAL_PAN_ENTRY)
        {
            modeValue = valsavel_universal.CheckCardMode.MANUAL_PAN_ENTRY;
        }
        else if (mode == emvswipeapi_pcwd.CheckCardMode.QR_CODE)
        {
            modeValue = valsavel_universal.CheckCardMode.QR_CODE;
        }
        return modeValue;
    }

    /// <summary>
    /// Reverse overload of the method above; the compiler picks it from the argument's namespace.
    /// The nine branches mirror the other overload, so each of the nine modes survives a round trip
    /// through both overloads. Any unlisted universal mode comes back as SWIPE_OR_INSERT, and a
    /// mode given a branch in only one overload does not survive the round trip.
    /// </summary>
    internal static emvswipeapi_pcwd.CheckCardMode ToEmvCheckCardMode(valsavel_universal.CheckCardMode mode)
    {
        // Uses the same SWIPE_OR_INSERT fallback as the other overload, so both directions agree
        // on what an unknown mode becomes.
        emvswipeapi_pcwd.CheckCardMode modeValue = emvswipeapi_pcwd.CheckCardMode.SWIPE_OR_INSERT;
        if (mode == valsavel_universal.CheckCardMode.INSERT)
        {
            modeValue = emvswipeapi_pcwd.CheckCardMode.INSERT;
        }
        else if (mode == valsavel_universal.CheckCardMode.SWIPE)
        {
            modeValue = emvswipeapi_pcwd.CheckCardMode.SWIPE;
        }
        else if (mode == valsavel_universal.CheckCardMode.SWIPE_OR_INSERT)
        {
            modeValue = emvswipeapi_pcwd.CheckCardMode.SWIPE_OR_INSERT;
        }
        else if (mode == valsavel_universal.CheckCardMode.TAP)
        {
            modeValue = emvswipeapi_pcwd.CheckCardMode.TAP;
        }
        else if (mode == valsavel_universal.CheckCardMode.SWIPE_OR_TAP)
        {
            modeValue = emvswipeapi_pcwd.CheckCardMode.SWIPE_OR_TAP;
        }
        else if (mode == valsavel_universal.CheckCardMode.INSERT_OR_TAP)
        {
            modeValue = emvswipeapi_pcwd.CheckCardMode.INSERT_OR_TAP;
        }
        else if (mode == valsavel_universal.CheckCardMode.SWIPE_OR_INSERT_OR_TAP)
        {
            modeValue = emvswipeapi_pcwd.CheckCardMode.SWIPE_OR_INSERT_OR_TAP;
        }
        else if (mode == valsavel_universal.CheckCardMode.MANUAL_PAN_ENTRY)
        {
            modeValue = emvswipeapi_pcwd.CheckCardMode.MANUAL_PAN_ENTRY;
        }
        else if (mode == valsavel_universal.CheckCardMode.QR_CODE)
        {
            modeValue = emvswipeapi_pcwd.CheckCardMode.QR_CODE;
        }
        return modeValue;
    }

    /// <summary>
    /// Narrows the aliased wisepad_pcwd_ver1 mode to emvswipeapi_pcwd. Only INSERT, SWIPE and
    /// SWIPE_OR_INSERT are tested, so any other member of the source enum becomes SWIPE_OR_INSERT.
    /// </summary>
    internal static emvswipeapi_pcwd.CheckCardMode ConvertLegacyEmvModeToCheckCardMode(LegacyEmvCheckMode mode)
    {
        // An unrecognised source mode is widened to SWIPE_OR_INSERT rather than rejected.
        emvswipeapi_pcwd.CheckCardMode modeValue = emvswipeapi_pcwd.CheckCardMode.SWIPE_OR_INSERT;
        if (mode == LegacyEmvCheckMode.INSERT)
        {
            modeValue = emvswipeapi_pcwd.CheckCardMode.INSERT;
        }
        else if (mode == LegacyEmvCheckMode.SWIPE)
        {
            modeValue = emvswipeapi_pcwd.CheckCardMode.SWIPE;
        }
        else if (mode == LegacyEmvCheckMode.SWIPE_OR_INSERT)
        {
            modeValue = emvswipeapi_pcwd.CheckCardMode.SWIPE_OR_INSERT;
        }
        return modeValue;
    }

    /// <summary>
    /// Works like ConvertLegacyCheckModeToState but for LegacySwipeMode: SWIPE and INSERT map to
    /// themselves, and everything else maps to SWIPE_OR_INSERT.
    /// </summary>
    internal static LegacyCardState ConvertSwipeModeToState(LegacySwipeMode mode)
    {
        LegacyCardState stateValue = LegacyCardState.SWIPE_OR_INSERT;
        if (mode == LegacySwipeMode.SWIPE)
        {
            stateValue = LegacyCardState.SWIPE;
        }
        else if (mode == LegacySwipeMode.INSERT)
        {
            stateValue = LegacyCardState.INSERT;
        }
        return stateValue;
    }

    /// <summary>
    /// Translates PurchaseType to the aliased TransactionType over eight members with the same
    /// names. An unlisted input gives GOODS, which is also the result for GOODS itself.
    /// </summary>
    internal static LegacyTransactionType ConvertGwToIq(PurchaseType type)
    {
        // GOODS is the fallback; the explicit GOODS branch below gives the same value.
        LegacyTransactionType typeValue = LegacyTransactionType.GOODS;
        if (type == PurchaseType.CASHBACK)
        {
            typeValue = LegacyTransactionType.CASHBACK;
        }
        else if (type == PurchaseType.GOODS)
        {
            typeValue = LegacyTransactionType.GOODS;
        }
        else if (type == PurchaseType.INQUIRY)
        {
            typeValue = LegacyTransactionType.INQUIRY;
        }
        else if (type == PurchaseType.PAYMENT)
        {
            typeValue = LegacyTransactionType.PAYMENT;
        }
        else if (type == PurchaseType.REFUND)
        {
            typeValue = LegacyTransactionType.REFUND;
        }
        else if (type == PurchaseType.CASH)
        {
            typeValue = LegacyTransactionType.CASH;
        }
        else if (type == PurchaseType.SERVICES)
        {
            typeValue = LegacyTransactionType.SERVICES;
        }
        else if (type == PurchaseType.TRANSFER)
        {
            typeValue = LegacyTransactionType.TRANSFER;
        }
        return typeValue;
    }

    /// <summary>
    /// Performs the same eight-way mapping as ConvertGwToIq but produces ProductType. A
    /// PurchaseType member added to neither chain becomes GOODS in both methods.
    /// </summary>
    internal static ProductType ToTransactionKind(PurchaseType type)
    {
        ProductType typeValue = ProductType.GOODS;
        if (type == PurchaseType.CASHBACK)
        {
            typeValue = ProductType.CASHBACK;
        }
        else if (type == PurchaseType.GOODS)
        {
            typeValue = ProductType.GOODS;
        }
        else if (type == PurchaseType.INQUIRY)
        {
            typeValue = ProductType.INQUIRY;
        }
        else if (type == PurchaseType.PAYMENT)
        {
            typeValue = ProductType.PAYMENT;
        }
        else if (type == PurchaseType.REFUND)
        {
            typeValue = ProductType.REFUND;
        }
        else if (type == PurchaseType.CASH)
        {
            typeValue = ProductType.CASH;
        }
        else if (type == PurchaseType.SERVICES)
        {
            typeValue = ProductType.SERVICES;
        }
        else if (type == PurchaseType.TRANSFER)
        {
            typeValue = ProductType.TRANSFER;
        }

        return typeValue;
    }

    /// <summary>
    /// Maps each EmvTagCode to the UniversalEmvTag of the same name and keeps positions: element i
    /// of the result comes from element i of the input. A null array gives null, and an empty array
    /// gives an empty array. If any element has no branch, the method drops the partly filled array
    /// and returns null, so callers get either a full translation or nothing. Example: {Tag0,
    /// Tag43} gives {Tag0, Tag43}, while an array holding Tag0 and one unlisted value gives null.
    /// </summary>
    internal static UniversalEmvTag[] ConvertEmvTagsToUniversal(EmvTagCode[] tags)
    {
        if (tags == null)
        {
            return null;
        }
        // The output has the input's length so that indices line up one to one; no element is
        // dropped or reordered.
        UniversalEmvTag[] values = new UniversalEmvTag[tags.Length];
        for (int i = 0; i < tags.Length; i++)
        {
            // The branches are not in numeric order of the member names. Their order does not
            // matter, because each test is an exact equality and at most one can match.
            if (tags[i] == EmvTagCode.Tag0)
            {
                values[i] = UniversalEmvTag.Tag0;
            }
            else if (tags[i] == EmvTagCode.Tag1)
            {
                values[i] = UniversalEmvTag.Tag1;
            }
            else if (tags[i] == EmvTagCode.Tag2)
            {
                values[i] = UniversalEmvTag.Tag2;
            }
            else if (tags[i] == EmvTagCode.Tag3)
            {
                values[i] = UniversalEmvTag.Tag3;
            }
            else if (tags[i] == EmvTagCode.Tag31)
            {
                values[i] = UniversalEmvTag.Tag31;
            }
            else if (tags[i] == EmvTagCode.Tag34)
            {
                values[i] = UniversalEmvTag.Tag34;
            }
            else if (tags[i] == EmvTagCode.Tag37)
            {
                values[i] = UniversalEmvTag.Tag37;
            }
            else if (tags[i] == EmvTagCode.Tag4)
            {
                values[i] = UniversalEmvTag.Tag4;
            }
            else if (tags[i] == EmvTagCode.Tag29)
            {
                values[i] = UniversalEmvTag.Tag29;
            }
            else if (tags[i] == EmvTagCode.Tag5)
            {
                values[i] = UniversalEmvTag.Tag5;
            }
            else if (tags[i] == EmvTagCode.Tag6)
            {
                values[i] = UniversalEmvTag.Tag6;
            }
            else if (tags[i] == EmvTagCode.Tag7)
            {
                values[i] = UniversalEmvTag.Tag7;
            }
            else if (tags[i] == EmvTagCode.Tag8)
            {
                values[i] = UniversalEmvTag.Tag8;
            }
            else if (tags[i] == EmvTagCode.Tag9)
            {
                values[i] = UniversalEmvTag.Tag9;
            }
            else if (tags[i] == EmvTagCode.Tag10)
            {
                values[i] = UniversalEmvTag.Tag10;
            }
            else if (tags[i] == EmvTagCode.Tag11)
            {
                values[i] = UniversalEmvTag.Tag11;
            }
            else if (tags[i] == EmvTagCode.Tag12)
            {
                values[i] = UniversalEmvTag.Tag12;
            }
            else if (tags[i] == EmvTagCode.Tag13)
            {
                values[i] = UniversalEmvTag.Tag13;
            }
            else if (tags[i] == EmvTagCode.Tag14)
            {
                values[i] = UniversalEmvTag.Tag14;
            }
            else if (tags[i] == EmvTagCode.Tag15)
            {
                values[i] = UniversalEmvTag.Tag15;
            }
            else if (tags[i] == EmvTagCode.Tag28)
            {
                values[i] = UniversalEmvTag.Tag28;
            }
            else if (tags[i] == EmvTagCode.Tag16)
            {
                values[i] = UniversalEmvTag.Tag16;
            }
            else if (tags[i] == EmvTagCode.Tag17)
            {
                values[i] = UniversalEmvTag.Tag17;
            }
            else if (tags[i] == EmvTagCode.Tag32)
            {
                values[i] = UniversalEmvTag.Tag32;
            }
            else if (tags[i] == EmvTagCode.Tag33)
            {
                values[i] = UniversalEmvTag.Tag33;
            }
            else if (tags[i] == EmvTagCode.Tag26)
            {
                values[i] = UniversalEmvTag.Tag26;
            }
            else if (tags[i] == EmvTagCode.Tag18)
            {
                values[i] = UniversalEmvTag.Tag18;
            }
            else if (tags[i] == EmvTagCode.Tag36)
            {
                values[i] = UniversalEmvTag.Tag36;
            }
            else if (tags[i] == EmvTagCode.Tag35)
            {
                values[i] = UniversalEmvTag.Tag35;
            }
            else if (tags[i] == EmvTagCode.Tag19)
            {
                values[i] = UniversalEmvTag.Tag19;
            }
            else if (tags[i] == EmvTagCode.Tag20)
            {
                values[i] = UniversalEmvTag.Tag20;
            }
            else if (tags[i] == EmvTagCode.Tag21)
            {
                values[i] = UniversalEmvTag.Tag21;
            }
            else if (tags[i] == EmvTagCode.Tag22)
            {
                values[i] = UniversalEmvTag.Tag22;
            }
            else if (tags[i] == EmvTagCode.Tag30)
            {
                values[i] = UniversalEmvTag.Tag30;
            }
            else if (tags[i] == EmvTagCode.Tag23)
            {
                values[i] = UniversalEmvTag.Tag23;
            }
            else if (tags[i] == EmvTagCode.Tag24)
            {
                values[i] = UniversalEmvTag.Tag24;
            }
            else if (tags[i] == EmvTagCode.Tag27)
            {
                values[i] = UniversalEmvTag.Tag27;
            }
            else if (tags[i] == EmvTagCode.Tag38)
            {
                values[i] = UniversalEmvTag.Tag38;
            }
            else if (tags[i] == EmvTagCode.Tag25)
            {
                values[i] = UniversalEmvTag.Tag25;
            }
            else if (tags[i] == EmvTagCode.Tag39)
            {
                values[i] = UniversalEmvTag.Tag39;
            }
            else if (tags[i] == EmvTagCode.Tag40)
            {
                values[i] = UniversalEmvTag.Tag40;
            }
            else if (tags[i] == EmvTagCode.Tag41)
            {
                values[i] = UniversalEmvTag.Tag41;
            }
            else if (tags[i] == EmvTagCode.Tag42)
            {
                values[i] = UniversalEmvTag.Tag42;
            }
            else if (tags[i] == EmvTagCode.Tag43)
            {
                values[i] = UniversalEmvTag.Tag43;
            }

            else
            {
                // An unmatched tag ends the whole conversion at once and discards the elements
                // already filled. A new EmvTagCode member therefore needs a branch here and in
                // ConvertEmvTagsToLegacy.
                return null;
            }
        }

        // Reached only when every element matched a branch.
        return values;
    }

    /// <summary>
    /// Twin of ConvertEmvTagsToUniversal that produces LegacyEmvTag. It has the same 44 branches,
    /// returns null for null input, and returns null for the whole array when any element has no
    /// branch.
    /// </summary>
    internal static LegacyEmvTag[] ConvertEmvTagsToLegacy(EmvTagCode[] tags)
    {
        if (tags == null)
        {
            return null;
        }
        // The output has the input's length, so the result keeps the input's order and length.
        LegacyEmvTag[] values = new LegacyEmvTag[tags.Length];
        for (int i = 0; i < tags.Length; i++)
        {
            if (tags[i] == EmvTagCode.Tag0)
            {
                values[i] = LegacyEmvTag.Tag0;
            }
            else if (tags[i] == EmvTagCode.Tag1)
            {
                values[i] = LegacyEmvTag.Tag1;
            }
            else if (tags[i] == EmvTagCode.Tag2)
            {
                values[i] = LegacyEmvTag.Tag2;
            }
            else if (tags[i] == EmvTagCode.Tag3)
            {
                values[i] = LegacyEmvTag.Tag3;
            }
            else if (tags[i] == EmvTagCode.Tag31)
            {
                values[i] = LegacyEmvTag.Tag31;
            }
            else if (tags[i] == EmvTagCode.Tag34)
            {
                values[i] = LegacyEmvTag.Tag34;
            }
            else if (tags[i] == EmvTagCode.Tag37)
            {
                values[i] = LegacyEmvTag.Tag37;
            }
            else if (tags[i] == EmvTagCode.Tag4)
            {
                values[i] = LegacyEmvTag.Tag4;
            }
            else if (tags[i] == EmvTagCode.Tag29)
            {
                values[i] = LegacyEmvTag.Tag29;
            }
            else if (tags[i] == EmvTagCode.Tag5)
            {
                values[i] = LegacyEmvTag.Tag5;
            }
            else if (tags[i] == EmvTagCode.Tag6)
            {
                values[i] = LegacyEmvTag.Tag6;
            }
            else if (tags[i] == EmvTagCode.Tag7)
            {
                values[i] = LegacyEmvTag.Tag7;
            }
            else if (tags[i] == EmvTagCode.Tag8)
            {
                values[i] = LegacyEmvTag.Tag8;
            }
            else if (tags[i] == EmvTagCode.Tag9)
            {
                values[i] = LegacyEmvTag.Tag9;
            }
            else if (tags[i] == EmvTagCode.Tag10)
            {
                values[i] = LegacyEmvTag.Tag10;
            }
            else if (tags[i] == EmvTagCode.Tag11)
            {
                values[i] = LegacyEmvTag.Tag11;
            }
            else if (tags[i] == EmvTagCode.Tag12)
            {
                values[i] = LegacyEmvTag.Tag12;
            }
            else if (tags[i] == EmvTagCode.Tag13)
            {
                values[i] = LegacyEmvTag.Tag13;
            }
            else if (tags[i] == EmvTagCode.Tag14)
            {
                values[i] = LegacyEmvTag.Tag14;
            }
            else if (tags[i] == EmvTagCode.Tag15)
            {
                values[i] = LegacyEmvTag.Tag15;
            }
            else if (tags[i] == EmvTagCode.Tag28)
            {
                values[i] = LegacyEmvTag.Tag28;
            }
            else if (tags[i] == EmvTagCode.Tag16)
            {
                values[i] = LegacyEmvTag.Tag16;
            }
            else if (tags[i] == EmvTagCode.Tag17)
            {
                values[i] = LegacyEmvTag.Tag17;
            }
            else if (tags[i] == EmvTagCode.Tag32)
            {
                values[i] = LegacyEmvTag.Tag32;
            }
            else if (tags[i] == EmvTagCode.Tag33)
            {
                values[i] = LegacyEmvTag.Tag33;
            }
            else if (tags[i] == EmvTagCode.Tag26)
            {
                values[i] = LegacyEmvTag.Tag26;
            }
            else if (tags[i] == EmvTagCode.Tag18)
            {
                values[i] = LegacyEmvTag.Tag18;
            }
            else if (tags[i] == EmvTagCode.Tag36)
            {
                values[i] = LegacyEmvTag.Tag36;
            }
            else if (tags[i] == EmvTagCode.Tag35)
            {
                values[i] = LegacyEmvTag.Tag35;
            }
            else if (tags[i] == EmvTagCode.Tag19)
            {
                values[i] = LegacyEmvTag.Tag19;
            }
            else if (tags[i] == EmvTagCode.Tag20)
            {
                values[i] = LegacyEmvTag.Tag20;
            }
            else if (tags[i] == EmvTagCode.Tag21)
            {
                values[i] = LegacyEmvTag.Tag21;
            }
            else if (tags[i] == EmvTagCode.Tag22)
            {
                values[i] = LegacyEmvTag.Tag22;
            }
            else if (tags[i] == EmvTagCode.Tag30)
            {
                values[i] = LegacyEmvTag.Tag30;
            }
            else if (tags[i] == EmvTagCode.Tag23)
            {
                values[i] = LegacyEmvTag.Tag23;
            }
            else if (tags[i] == EmvTagCode.Tag24)
            {
                values[i] = LegacyEmvTag.Tag24;
            }
            else if (tags[i] == EmvTagCode.Tag27)
            {
                values[i] = LegacyEmvTag.Tag27;
            }
            else if (tags[i] == EmvTagCode.Tag38)
            {
                values[i] = LegacyEmvTag.Tag38;
            }
            else if (tags[i] == EmvTagCode.Tag25)
            {
                values[i] = LegacyEmvTag.Tag25;
            }
            else if (tags[i] == EmvTagCode.Tag39)
            {
                values[i] = LegacyEmvTag.Tag39;
            }
            else if (tags[i] == EmvTagCode.Tag40)
            {
                values[i] = LegacyEmvTag.Tag40;
            }
            else if (tags[i] == EmvTagCode.Tag41)
            {
                values[i] = LegacyEmvTag.Tag41;
            }
            else if (tags[i] == EmvTagCode.Tag42)
            {
                values[i] = LegacyEmvTag.Tag42;
            }
            else if (tags[i] == EmvTagCode.Tag43)
            {
                values[i] = LegacyEmvTag.Tag43;
            }

            else
            {
                // As in the universal twin, one unknown tag makes the whole result null rather
                // than a shorter array.
                return null;
            }
        }

        return values;
    }

    /// <summary>
    /// Converts the emvswipeapi_pcwd EmvOption to the aliased StartMode. START and
    /// START_WITH_FORCE_ONLINE map by name, and any other option falls back to START, which looks
    /// the same as an explicit START.
    /// </summary>
    internal static LegacyEmvOption ConvertEmvOptionToHz(emvswipeapi_pcwd.EmvOption option)
    {
        LegacyEmvOption optionValue = LegacyEmvOption.START;
        if (option == emvswipeapi_pcwd.EmvOption.START)
        {
            optionValue = LegacyEmvOption.START;
        }
        else if (option == emvswipeapi_pcwd.EmvOption.START_WITH_FORCE_ONLINE)
        {
            optionValue = LegacyEmvOption.START_WITH_FORCE_ONLINE;
        }
        return optionValue;
    }

    /// <summary>
    /// Performs the same two-way mapping as ConvertEmvOptionToHz but into
    /// valsavel_universal.EmvOption, again with START as the fallback.
    /// </summary>
    internal static valsavel_universal.EmvOption ToUniversalEmvOption(emvswipeapi_pcwd.EmvOption option)
    {
        valsavel_universal.EmvOption optionValue = valsavel_universal.EmvOption.START;
        if (option == emvswipeapi_pcwd.EmvOption.START)
        {
            optionValue = valsavel_universal.EmvOption.START;
        }
        else if (option == emvswipeapi_pcwd.EmvOption.START_WITH_FORCE_ONLINE)
        {
            optionValue = valsavel_universal.EmvOption.START_WITH_FORCE_ONLINE;
        }
        return optionValue;
    }

    /// <summary>
    /// Builds a ParsedFields from a PromptTextSet by moving each of the seven text properties to a
    /// fixed partner, for example Remark to Url and Caption to Title. Null input gives null.
    /// ConvertRecordAToReading uses the exact reverse pairing, so going from reading to record and
    /// back restores every property.
    /// </summary>
    internal static ParsedFields ConvertReadingToRecordA(PromptTextSet reading)
    {
        if (reading == null)
        {
            return null;
        }
        // The pairs are fixed by this table rather than by matching names: Hint feeds Author and
        // Note feeds Summary. Changing one pair here breaks the round trip unless
        // ConvertRecordAToReading changes the same way.
        return new ParsedFields() { Url = reading.Remark, Genre = reading.Tooltip, Author = reading.Hint, Code = reading.Label, Summary = reading.Note, Title = reading.Caption, Notes = reading.Comment };
    }

    /// <summary>
    /// Moves the same seven properties as ConvertReadingToRecordA but into ReceiptFields: Remark to
    /// AuthCode, Tooltip to ReceiptHeader, Hint to TerminalId, Label to MerchantName, Note to
    /// ReceiptFooter, Caption to MerchantId and Comment to ResponseText. Null gives null.
    /// </summary>
    internal static ReceiptFields ConvertReadingToRecordB(PromptTextSet reading)
    {
        if (reading == null)
        {
            return null;
        }
        // Both record types are filled from the same seven slots. So a ParsedFields passed through
        // ConvertRecordAToReading and then here puts Url in AuthCode and Title in MerchantId.
        return new ReceiptFields() { AuthCode = reading.Remark, ReceiptHeader = reading.Tooltip, TerminalId = reading.Hint, MerchantName = reading.Label, ReceiptFooter = reading.Note, MerchantId = reading.Caption, ResponseText = reading.Comment };
    }

    /// <summary>
    /// Reverses ConvertReadingToRecordA, pairing Url back to Remark, Genre to Tooltip, Author to
    /// Hint, Code to Label, Summary to Note, Title to Caption and Notes to Comment. Null gives
    /// null.
    /// </summary>
    internal static PromptTextSet ConvertRecordAToReading(ParsedFields record)
    {
        if (record == null)
        {
            return null;
        }
        return new PromptTextSet() { Remark = record.Url, Tooltip = record.Genre, Hint = record.Author, Label = record.Code, Note = record.Summary, Caption = record.Title, Comment = record.Notes };
    }

    /// <summary>
    /// Reverses ConvertReadingToRecordB. Together they take a ReceiptFields to a PromptTextSet and
    /// back with all seven properties restored. Null gives null.
    /// </summary>
    internal static PromptTextSet ConvertRecordBToReading(ReceiptFields record)
    {
        if (record == null)
        {
            return null;
        }
        return new PromptTextSet() { Remark = record.AuthCode, Tooltip = record.ReceiptHeader, Hint = record.TerminalId, Label = record.MerchantName, Note = record.ReceiptFooter, Caption = record.MerchantId, Comment = record.ResponseText };
    }

    /// <summary>
    /// Maps KeyExchangeMode to the universal EncryptionKeySource over six cases with the same
    /// names. An unlisted value keeps the initial BY_DEVICE_16_BYTES_RANDOM_NUMBER, the same result
    /// as the explicit case for that member.
    /// </summary>
    internal static valsavel_universal.EncryptionKeySource ToEncryptionKeySource(KeyExchangeMode source)
    {
        // The switch has no default branch, so this initial value is the fallback.
        valsavel_universal.EncryptionKeySource sourceValue = valsavel_universal.EncryptionKeySource.BY_DEVICE_16_BYTES_RANDOM_NUMBER;
        switch (source)
        {
            case KeyExchangeMode.BOTH:
                sourceValue = valsavel_universal.EncryptionKeySource.BOTH;
                break;

            case KeyExchangeMode.BY_DEVICE_16_BYTES_RANDOM_NUMBER:
                sourceValue = valsavel_universal.EncryptionKeySource.BY_DEVICE_16_BYTES_RANDOM_NUMBER;
                break;

            case KeyExchangeMode.BY_DEVICE_8_BYTES_RANDOM_NUMBER:
                sourceValue = valsavel_universal.EncryptionKeySource.BY_DEVICE_8_BYTES_RANDOM_NUMBER;
                break;

            case KeyExchangeMode.BY_SERVER_16_BYTES_WORKING_KEY:
                sourceValue = valsavel_universal.EncryptionKeySource.BY_SERVER_16_BYTES_WORKING_KEY;
                break;

            case KeyExchangeMode.BY_SERVER_8_BYTES_WORKING_KEY:
                sourceValue = valsavel_universal.EncryptionKeySource.BY_SERVER_8_BYTES_WORKING_KEY;
                break;

            case KeyExchangeMode.STORED_IN_DEVICE_16_BYTES_KEY:
                sourceValue = valsavel_universal.EncryptionKeySource.STORED_IN_DEVICE_16_BYTES_KEY;
                break;

        }
        return sourceValue;
    }

    /// <summary>
    /// Maps WorkingKeyType to KeyType for TAK, TEK and TPK; any other value returns TAK.
    /// </summary>
    internal static KeyType ConvertKeyTypeSelector(WorkingKeyType keyType)
    {
        KeyType keyTypeValue = KeyType.TAK;
        switch (keyType)
        {
            case WorkingKeyType.TAK:
                keyTypeValue = KeyType.TAK;
                break;

            case WorkingKeyType.TEK:
                keyTypeValue = KeyType.TEK;
                break;

            case WorkingKeyType.TPK:
                keyTypeValue = KeyType.TPK;
                break;
        }
        return keyTypeValue;
    }

    /// <summary>
    /// Maps CryptoMode to the universal EncryptionMethod across nine cases with the same names. A
    /// value with no case returns TDES_ECB, so in the result an unknown mode looks the same as a
    /// real TDES_ECB request.
    /// </summary>
    internal static valsavel_universal.EncryptionMethod ToEncryptionMethod(CryptoMode method)
    {
        valsavel_universal.EncryptionMethod methodValue = valsavel_universal.EncryptionMethod.TDES_ECB;
        switch (method)
        {
            case CryptoMode.AES_CBC:
                methodValue = valsavel_universal.EncryptionMethod.AES_CBC;
                break;

            case CryptoMode.AES_ECB:
                methodValue = valsavel_universal.EncryptionMethod.AES_ECB;
                break;

            case CryptoMode.AES_CMAC:
                methodValue = valsavel_universal.EncryptionMethod.AES_CMAC;
                break;

            case CryptoMode.MAC_ANSI_X9_19:
                methodValue = valsavel_universal.EncryptionMethod.MAC_ANSI_X9_19;
                break;

            case CryptoMode.MAC_ANSI_X9_9:
                methodValue = valsavel_universal.EncryptionMethod.MAC_ANSI_X9_9;
                break;

            case CryptoMode.MAC_METHOD_1:
                methodValue = valsavel_universal.EncryptionMethod.MAC_METHOD_1;
                break;

            case CryptoMode.MAC_METHOD_2:
                methodValue = valsavel_universal.EncryptionMethod.MAC_METHOD_2;
                break;

            case CryptoMode.TDES_CBC:
                methodValue = valsavel_universal.EncryptionMethod.TDES_CBC;
                break;

            case CryptoMode.TDES_ECB:
                methodValue = valsavel_universal.EncryptionMethod.TDES_ECB;
                break;
        }
        return methodValue;
    }

    /// <summary>
    /// Maps the padding scheme: PKCS7 gives PKCS7, and ZERO_PADDING or any unlisted scheme gives
    /// ZERO_PADDING.
    /// </summary>
    internal static valsavel_universal.EncryptionPaddingMethod ToEncryptionPaddingMethod(PaddingScheme paddingMethod)
    {
        valsavel_universal.EncryptionPaddingMethod methodValue = valsavel_universal.EncryptionPaddingMethod.ZERO_PADDING;
        if (paddingMethod == PaddingScheme.ZERO_PADDING)
        {
            methodValue = valsavel_universal.EncryptionPaddingMethod.ZERO_PADDING;
        }
        else if (paddingMethod == PaddingScheme.PKCS7)
        {
            methodValue = valsavel_universal.EncryptionPaddingMethod.PKCS7;
        }

        return methodValue;
    }

    /// <summary>
    /// Maps FlagState to FlagStatus. DISABLED gives DISABLED, and ENABLED or any other value gives
    /// ENABLED.
    /// </summary>
    internal static FlagStatus ConvertFlagState(FlagState state)
    {
        FlagStatus stateValue = FlagStatus.ENABLED;
        if (state == FlagState.DISABLED)
        {
            stateValue = FlagStatus.DISABLED;
        }
        else if (state == FlagState.ENABLED)
        {
            stateValue = FlagStatus.ENABLED;
        }
        return stateValue;
    }

    /// <summary>
    /// Renumbers ErrorCode3 into ResponseSet. The member numbers do not line up, so each pair is
    /// set by hand. Example: ErrorCode3.Code9 gives ResponseSet.Code11, and Code3 gives Code4. An
    /// input with no branch returns Code0, the same result as ErrorCode3.Code0.
    /// </summary>
    internal static ResponseSet ConvertResponseCodeA(ErrorCode3 code)
    {
        ResponseSet codeValue = ResponseSet.Code0;
        if (code == ErrorCode3.Code1)
        {
            codeValue = ResponseSet.Code1;
        }
        else if (code == ErrorCode3.Code9)
        {
            // The mapped numbers are not a fixed offset from one another (9 to 11, 10 to 21, 11 to
            // 15), so arithmetic on member values cannot replace this chain.
            codeValue = ResponseSet.Code11;
        }
        else if (code == ErrorCode3.Code10)
        {
            codeValue = ResponseSet.Code21;
        }
        else if (code == ErrorCode3.Code3)
        {
            codeValue = ResponseSet.Code4;
        }
        else if (code == ErrorCode3.Code11)
        {
            codeValue = ResponseSet.Code15;
        }
        else if (code == ErrorCode3.Code12)
        {
            codeValue = ResponseSet.Code16;
        }
        else if (code == ErrorCode3.Code7)
        {
            codeValue = ResponseSet.Code9;
        }
        else if (code == ErrorCode3.Code13)
        {
            codeValue = ResponseSet.Code22;
        }
        else if (code == ErrorCode3.Code0)
        {
            codeValue = ResponseSet.Code0;
        }
        return codeValue;
    }

    /// <summary>
    /// Renumbers ErrorCode4 into ResponseSet with 29 hand-set pairs. Example: ErrorCode4.Code0
    /// gives Code1, while ErrorCode4.Code8 gives Code0. The fallback is also Code0, so an input
    /// with no branch looks the same as ErrorCode4.Code8.
    /// </summary>
    internal static ResponseSet ConvertResponseCodeB(ErrorCode4 code)
    {
        ResponseSet codeValue = ResponseSet.Code0;
        if (code == ErrorCode4.Code21)
        {
            codeValue = ResponseSet.Code18;
        }
        else if (code == ErrorCode4.Code22)
        {
            codeValue = ResponseSet.Code19;
        }
        else if (code == ErrorCode4.Code23)
        {
            codeValue = ResponseSet.Code20;
        }
        else if (code == ErrorCode4.Code30)
        {
            codeValue = ResponseSet.Code28;
        }
        else if (code == ErrorCode4.Code0)
        {
            // In this part of the chain the numbers shift by one: Code0 goes to Code1 and Code1 to
            // Code2, and then Code2 jumps to Code11.
            codeValue = ResponseSet.Code1;
        }
        else if (code == ErrorCode4.Code1)
        {
            codeValue = ResponseSet.Code2;
        }
        else if (code == ErrorCode4.Code2)
        {
            codeValue = ResponseSet.Code11;
        }
        else if (code == ErrorCode4.Code3)
        {
            codeValue = ResponseSet.Code21;
        }
        else if (code == ErrorCode4.Code4)
        {
            codeValue = ResponseSet.Code4;
        }
        else if (code == ErrorCode4.Code15)
        {
            codeValue = ResponseSet.Code14;
        }
        else if (code == ErrorCode4.Code16)
        {
            codeValue = ResponseSet.Code15;
        }
        else if (code == ErrorCode4.Code5)
        {
            codeValue = ResponseSet.Code5;
        }
        else if (code == ErrorCode4.Code12)
        {
            codeValue = ResponseSet.Code23;
        }
        else if (code == ErrorCode4.Code19)
        {
            codeValue = ResponseSet.Code16;
        }
        else if (code == ErrorCode4.Code6)
        {
            codeValue = ResponseSet.Code9;
        }
        else if (code == ErrorCode4.Code11)
        {
            codeValue = ResponseSet.Code22;
        }
        else if (code == ErrorCode4.Code20)
        {
            codeValue = ResponseSet.Code17;
        }
        else if (code == ErrorCode4.Code8)
        {
            // This explicit pair matches the fallback, so it changes no result; it only records
            // that Code8 lands on Code0.
            codeValue = ResponseSet.Code0;
        }
        else if (code == ErrorCode4.Code26)
        {
            codeValue = ResponseSet.Code24;
        }
        else if (code == ErrorCode4.Code27)
        {
            codeValue = ResponseSet.Code25;
        }
        else if (code == ErrorCode4.Code28)
        {
            codeValue = ResponseSet.Code26;
        }
        else if (code == ErrorCode4.Code29)
        {
            codeValue = ResponseSet.Code27;
        }
        else if (code == ErrorCode4.Code9)
        {
            codeValue = ResponseSet.Code12;
        }
        else if (code == ErrorCode4.Code10)
        {
            codeValue = ResponseSet.Code13;
        }
        else if (code == ErrorCode4.Code32)
        {
            codeValue = ResponseSet.Code29;
        }
        else if (code == ErrorCode4.Code33)
        {
            codeValue = ResponseSet.Code30;
        }
        else if (code == ErrorCode4.Code34)
        {
            codeValue = ResponseSet.Code31;
        }
        else if (code == ErrorCode4.Code39)
        {
            codeValue = ResponseSet.Code32;
        }
        else if (code == ErrorCode4.Code40)
        {
            codeValue = ResponseSet.Code33;
        }
        return codeValue;
    }

    /// <summary>
    /// Maps RecordE to StatusValue: Value0 gives Value0, and Value1 or anything else gives Value1.
    /// </summary>
    internal static StatusValue ConvertStatusFlagA(RecordE record)
    {
        StatusValue statusValue = StatusValue.Value1;
        if (record == RecordE.Value1)
        {
            statusValue = StatusValue.Value1;
        }
        else if (record == RecordE.Value0)
        {
            statusValue = StatusValue.Value0;
        }
        return statusValue;
    }

    /// <summary>
    /// Performs the same two-value mapping as ConvertStatusFlagA but from PromptKind.
    /// </summary>
    internal static StatusValue ConvertStatusFlagB(PromptKind kind)
    {
        StatusValue statusValue = StatusValue.Value1;
        if (kind == PromptKind.Value1)
        {
            statusValue = StatusValue.Value1;
        }
        else if (kind == PromptKind.Value0)
        {
            statusValue = StatusValue.Value0;
        }
        return statusValue;
    }

    /// <summary>
    /// Because of the aliases, input and output are both DisplayMessage, so each listed member
    /// returns itself. A member not named in the chain comes back as WELCOME instead.
    /// </summary>
    internal static UiMessage ToUiMessage(DisplayMessage message)
    {
        // WELCOME is both the fallback and the result for an explicit WELCOME.
        UiMessage messageValue = UiMessage.WELCOME;
        if (message == DisplayMessage.AMOUNT)
        {
            messageValue = UiMessage.AMOUNT;
        }
        else if (message == DisplayMessage.AMOUNT_OK_OR_NOT)
        {
            messageValue = UiMessage.AMOUNT_OK_OR_NOT;
        }
        else if (message == DisplayMessage.APPROVED)
        {
            messageValue = UiMessage.APPROVED;
        }
        else if (message == DisplayMessage.APPROVED_PLEASE_SIGN)
        {
            messageValue = UiMessage.APPROVED_PLEASE_SIGN;
        }
        else if (message == DisplayMessage.AUTHORISING)
        {
            messageValue = UiMessage.AUTHORISING;
        }
        else if (message == DisplayMessage.CALL_YOUR_BANK)
        {
            messageValue = UiMessage.CALL_YOUR_BANK;
        }
        else if (message == DisplayMessage.CANCEL_OR_ENTER)
        {
            messageValue = UiMessage.CANCEL_OR_ENTER;
        }
        else if (message == DisplayMessage.CAPK_LOADING_FAILED)
        {
            messageValue = UiMessage.CAPK_LOADING_FAILED;
        }
        else if (message == DisplayMessage.CARD_ERROR)
        {
            messageValue = UiMessage.CARD_ERROR;
        }
        else if (message == DisplayMessage.DECLINED)
        {
            messageValue = UiMessage.DECLINED;
        }
        else if (message == DisplayMessage.ENTER_AMOUNT)
        {
            messageValue = UiMessage.ENTER_AMOUNT;
        }
        else if (message == DisplayMessage.ENTER_PIN)
        {
            messageValue = UiMessage.ENTER_PIN;
        }
        else if (message == DisplayMessage.INCORRECT_PIN)
        {
            messageValue = UiMessage.INCORRECT_PIN;
        }
        else if (message == DisplayMessage.INSERT_CARD)
        {
            messageValue = UiMessage.INSERT_CARD;
        }
        else if (message == DisplayMessage.INSERT_OR_SWIPE_CARD)
        {
            messageValue = UiMessage.INSERT_OR_SWIPE_CARD;
        }
        else if (message == DisplayMessage.INSERT_SWIPE_OR_TRY_ANOTHER_CARD)
        {
            messageValue = UiMessage.INSERT_SWIPE_OR_TRY_ANOTHER_CARD;
        }
        else if (message == DisplayMessage.INSERT_OR_TAP_CARD)
        {
            messageValue = UiMessage.INSERT_OR_TAP_CARD;
        }
        else if (message == DisplayMessage.LAST_PIN_TRY)
        {
            messageValue = UiMessage.LAST_PIN_TRY;
        }
        else if (message == DisplayMessage.MULTIPLE_CARDS_DETECTED)
        {
            messageValue = UiMessage.MULTIPLE_CARDS_DETECTED;
        }
        else if (message == DisplayMessage.NOT_ACCEPTED)
        {
            messageValue = UiMessage.NOT_ACCEPTED;
        }
        else if (message == DisplayMessage.ONLINE_REQUIRED)
        {
            messageValue = UiMessage.ONLINE_REQUIRED;
        }
        else if (message == DisplayMessage.PIN_OK)
        {
            messageValue = UiMessage.PIN_OK;
        }
        else if (message == DisplayMessage.PLEASE_WAIT)
        {
            messageValue = UiMessage.PLEASE_WAIT;
        }
        else if (message == DisplayMessage.PRESENT_ONLY_ONE_CARD)
        {
            messageValue = UiMessage.PRESENT_ONLY_ONE_CARD;
        }
        else if (message == DisplayMessage.PROCESSING)
        {
            messageValue = UiMessage.PROCESSING;
        }
        else if (message == DisplayMessage.PROCESSING_ERROR)
        {
            messageValue = UiMessage.PROCESSING_ERROR;
        }
        else if (message == DisplayMessage.REFER_TO_YOUR_PAYMENT_DEVICE)
        {
            messageValue = UiMessage.REFER_TO_YOUR_PAYMENT_DEVICE;
        }
        else if (message == DisplayMessage.REMOVE_CARD)
        {
            messageValue = UiMessage.REMOVE_CARD;
        }
        else if (message == DisplayMessage.SELECT_ACCOUNT)
        {
            messageValue = UiMessage.SELECT_ACCOUNT;
        }
        else if (message == DisplayMessage.TAP_CARD_AGAIN)
        {
            messageValue = UiMessage.TAP_CARD_AGAIN;
        }
        else if (message == DisplayMessage.TRANSACTION_TERMINATED)
        {
            messageValue = UiMessage.TRANSACTION_TERMINATED;
        }
        else if (message == DisplayMessage.TRY_AGAIN)
        {
            messageValue = UiMessage.TRY_AGAIN;
        }
        else if (message == DisplayMessage.TRY_ANOTHER_INTERFACE)
        {
            messageValue = UiMessage.TRY_ANOTHER_INTERFACE;
        }
        else if (message == DisplayMessage.USE_CHIP_READER)
        {
            messageValue = UiMessage.USE_CHIP_READER;
        }
        else if (message == DisplayMessage.USE_MAG_STRIPE)
        {
            messageValue = UiMessage.USE_MAG_STRIPE;
        }
        else if (message == DisplayMessage.WELCOME)
        {
            messageValue = UiMessage.WELCOME;
        }
        else if (message == DisplayMessage.TIMEOUT)
        {
            messageValue = UiMessage.TIMEOUT;
        }
        else if (message == DisplayMessage.APPLICATION_EXPIRED)
        {
            messageValue = UiMessage.APPLICATION_EXPIRED;
        }
        else if (message == DisplayMessage.FINAL_CONFIRM)
        {
            messageValue = UiMessage.FINAL_CONFIRM;
        }
        else if (message == DisplayMessage.SHOW_THANK_YOU)
        {
            messageValue = UiMessage.SHOW_THANK_YOU;
        }
        else if (message == DisplayMessage.PIN_TRY_LIMIT_EXCEEDED)
        {
            messageValue = UiMessage.PIN_TRY_LIMIT_EXCEEDED;
        }
        else if (message == DisplayMessage.NOT_ICC_CARD)
        {
            messageValue = UiMessage.NOT_ICC_CARD;
        }
        else if (message == DisplayMessage.CARD_INSERTED)
        {
            messageValue = UiMessage.CARD_INSERTED;
        }
        else if (message == DisplayMessage.CARD_REMOVED)
        {
            messageValue = UiMessage.CARD_REMOVED;
        }
        else if (message == DisplayMessage.NO_EMV_APPS)
        {
            messageValue = UiMessage.NO_EMV_APPS;
        }
        else if (message == DisplayMessage.CTL_NO_EMV_APPS)
        {
            messageValue = UiMessage.CTL_NO_EMV_APPS;
        }
        else if (message == DisplayMessage.CTL_APP_NOT_SUPPORTED)
        {
            messageValue = UiMessage.CTL_APP_NOT_SUPPORTED;
        }
        else if (message == DisplayMessage.CTL_TRANSACTION_LIMIT_EXCEEDED)
        {
            messageValue = UiMessage.CTL_TRANSACTION_LIMIT_EXCEEDED;
        }
        else if (message == DisplayMessage.INVALID_INPUT)
        {
            messageValue = UiMessage.INVALID_INPUT;
        }
        else if (message == DisplayMessage.TOO_MANY_TAPS)
        {
            messageValue = UiMessage.TOO_MANY_TAPS;
        }
        else if (message == DisplayMessage.INCORRECT_CARD_DATA)
        {
            messageValue = UiMessage.INCORRECT_CARD_DATA;
        }
        else if (message == DisplayMessage.ERROR_STATUS_WORD)
        {
            messageValue = UiMessage.ERROR_STATUS_WORD;
        }
        return messageValue;
    }

    /// <summary>
    /// Takes and returns the same type as ToUiMessage, but this chain names fewer members. AMOUNT,
    /// APPROVED_PLEASE_SIGN, AUTHORISING and TIMEOUT, among others, are not tested here and come
    /// back as WELCOME, whereas ToUiMessage returns them unchanged.
    /// </summary>
    internal static UiMessage ConvertLegacyMessageToUi(LegacyDisplayMessage message)
    {
        // WELCOME is the fallback for every member the chain below leaves out.
        UiMessage messageValue = UiMessage.WELCOME;
        if (message == LegacyDisplayMessage.AMOUNT_OK_OR_NOT)
        {
            messageValue = UiMessage.AMOUNT_OK_OR_NOT;
        }
        else if (message == LegacyDisplayMessage.APPROVED)
        {
            messageValue = UiMessage.APPROVED;
        }
        else if (message == LegacyDisplayMessage.CALL_YOUR_BANK)
        {
            messageValue = UiMessage.CALL_YOUR_BANK;
        }
        else if (message == LegacyDisplayMessage.CANCEL_OR_ENTER)
        {
            messageValue = UiMessage.CANCEL_OR_ENTER;
        }
        else if (message == LegacyDisplayMessage.CAPK_LOADING_FAILED)
        {
            messageValue = UiMessage.CAPK_LOADING_FAILED;
        }
        else if (message == LegacyDisplayMessage.CARD_ERROR)
        {
            messageValue = UiMessage.CARD_ERROR;
        }
        else if (message == LegacyDisplayMessage.DECLINED)
        {
            messageValue = UiMessage.DECLINED;
        }
        else if (message == LegacyDisplayMessage.ENTER_AMOUNT)
        {
            messageValue = UiMessage.ENTER_AMOUNT;
        }
        else if (message == LegacyDisplayMessage.ENTER_PIN)
        {
            messageValue = UiMessage.ENTER_PIN;
        }
        else if (message == LegacyDisplayMessage.INCORRECT_PIN)
        {
            messageValue = UiMessage.INCORRECT_PIN;
        }
        else if (message == LegacyDisplayMessage.INSERT_CARD)
        {
            messageValue = UiMessage.INSERT_CARD;
        }
        else if (message == LegacyDisplayMessage.LAST_PIN_TRY)
        {
            messageValue = UiMessage.LAST_PIN_TRY;
        }
        else if (message == LegacyDisplayMessage.NOT_ACCEPTED)
        {
            messageValue = UiMessage.NOT_ACCEPTED;
        }
        else if (message == LegacyDisplayMessage.ONLINE_REQUIRED)
        {
            messageValue = UiMessage.ONLINE_REQUIRED;
        }
        else if (message == LegacyDisplayMessage.PIN_OK)
        {
            messageValue = UiMessage.PIN_OK;
        }
        else if (message == LegacyDisplayMessage.PLEASE_WAIT)
        {
            messageValue = UiMessage.PLEASE_WAIT;
        }
        else if (message == LegacyDisplayMessage.PRESENT_ONLY_ONE_CARD)
        {
            messageValue = UiMessage.PRESENT_ONLY_ONE_CARD;
        }
        else if (message == LegacyDisplayMessage.PROCESSING)
        {
            messageValue = UiMessage.PROCESSING;
        }
        else if (message == LegacyDisplayMessage.PROCESSING_ERROR)
        {
            messageValue = UiMessage.PROCESSING_ERROR;
        }
        else if (message == LegacyDisplayMessage.REFER_TO_YOUR_PAYMENT_DEVICE)
        {
            messageValue = UiMessage.REFER_TO_YOUR_PAYMENT_DEVICE;
        }
        else if (message == LegacyDisplayMessage.REMOVE_CARD)
        {
            messageValue = UiMessage.REMOVE_CARD;
        }
        else if (message == LegacyDisplayMessage.TRANSACTION_TERMINATED)
        {
            messageValue = UiMessage.TRANSACTION_TERMINATED;
        }
        else if (message == LegacyDisplayMessage.TRY_AGAIN)
        {
            messageValue = UiMessage.TRY_AGAIN;
        }
        else if (message == LegacyDisplayMessage.TRY_ANOTHER_INTERFACE)
        {
            messageValue = UiMessage.TRY_ANOTHER_INTERFACE;
        }
        else if (message == LegacyDisplayMessage.USE_CHIP_READER)
        {
            messageValue = UiMessage.USE_CHIP_READER;
        }
        else if (message == LegacyDisplayMessage.USE_MAG_STRIPE)
        {
            messageValue = UiMessage.USE_MAG_STRIPE;
        }
        else if (message == LegacyDisplayMessage.WELCOME)
        {
            messageValue = UiMessage.WELCOME;
        }
        else if (message == LegacyDisplayMessage.CTL_NO_EMV_APPS)
        {
            messageValue = UiMessage.CTL_NO_EMV_APPS;
        }
        else if (message == LegacyDisplayMessage.CTL_APP_NOT_SUPPORTED)
        {
            messageValue = UiMessage.CTL_APP_NOT_SUPPORTED;
        }
        else if (message == LegacyDisplayMessage.CTL_TRANSACTION_LIMIT_EXCEEDED)
        {
            messageValue = UiMessage.CTL_TRANSACTION_LIMIT_EXCEEDED;
        }
        return messageValue;
    }

    /// <summary>
    /// Maps ReaderStatusA to ReaderState. Some members keep their number (State3 to State3) and
    /// others shift (State8 to State11, State6 to State9, State9 to State12, State10 to State13).
    /// Any status with no branch returns State0, the same result as State0 itself.
    /// </summary>
    internal static ReaderState ConvertReaderStatusA(ReaderStatusA status)
    {
        // State0 is the fallback and also the explicit result for State0.
        ReaderState stateValue = ReaderState.State0;
        if (status == ReaderStatusA.State3)
        {
            stateValue = ReaderState.State3;
        }
        else if (status == ReaderStatusA.State1)
        {
            stateValue = ReaderState.State1;
        }
        else if (status == ReaderStatusA.State8)
        {
            // Here the chain stops matching numbers: State8 becomes State11 and, further down,
            // State6 becomes State9. Code that compares output numbers with input numbers must
            // allow for this shift.
            stateValue = ReaderState.State11;
        }
        else if (status == ReaderStatusA.State5)
        {
            stateValue = ReaderState.State5;
        }
        else if (status == ReaderStatusA.State4)
        {
            stateValue = ReaderState.State4;
        }
        else if (status == ReaderStatusA.State0)
        {
            stateValue = ReaderState.State0;
        }
        else if (status == ReaderStatusA.State2)
        {
            stateValue = ReaderState.State2;
        }
        else if (status == ReaderStatusA.State6)
        {
            stateValue = ReaderState.State9;
        }
        else if (status == ReaderStatusA.State9)
        {
            stateValue = ReaderState.State12;
        }
        else if (status == ReaderStatusA.State10)
        {
            stateValue = ReaderState.State13;
        }
        return stateValue;
    }

    /// <summary>
    /// Maps ErrorCodeA to ErrorCode2 by matching member names for nineteen codes. An unlisted code
    /// returns Code7, as does ErrorCodeA.Code7.
    /// </summary>
    internal static ErrorCode2 ConvertErrorCodeA(ErrorCodeA code)
    {
        // Code7 is the fallback, so an unknown code and an actual Code7 look the same to the
        // caller.
        ErrorCode2 codeValue = ErrorCode2.Code7;
        if (code == ErrorCodeA.Code13)
        {
            codeValue = ErrorCode2.Code13;
        }
        else if (code == ErrorCodeA.Code0)
        {
            codeValue = ErrorCode2.Code0;
        }
        else if (code == ErrorCodeA.Code3)
        {
            codeValue = ErrorCode2.Code3;
        }
        else if (code == ErrorCodeA.Code4)
        {
            codeValue = ErrorCode2.Code4;
        }
        else if (code == ErrorCodeA.Code6)
        {
            codeValue = ErrorCode2.Code6;
        }
        else if (code == ErrorCodeA.Code8)
        {
            codeValue = ErrorCode2.Code8;
        }
        else if (code == ErrorCodeA.Code12)
        {
            codeValue = ErrorCode2.Code12;
        }
        else if (code == ErrorCodeA.Code2)
        {
            codeValue = ErrorCode2.Code2;
        }
        else if (code == ErrorCodeA.Code7)
        {
            codeValue = ErrorCode2.Code7;
        }
        else if (code == ErrorCodeA.Code14)
        {
            codeValue = ErrorCode2.Code14;
        }
        else if (code == ErrorCodeA.Code11)
        {
            codeValue = ErrorCode2.Code11;
        }
        else if (code == ErrorCodeA.Code9)
        {
            codeValue = ErrorCode2.Code9;
        }
        else if (code == ErrorCodeA.Code10)
        {
            codeValue = ErrorCode2.Code10;
        }
        else if (code == ErrorCodeA.Code15)
        {
            codeValue = ErrorCode2.Code15;
        }
        else if (code == ErrorCodeA.Code5)
        {
            codeValue = ErrorCode2.Code5;
        }
        else if (code == ErrorCodeA.Code16)
        {
            codeValue = ErrorCode2.Code16;
        }
        else if (code == ErrorCodeA.Code1)
        {
            codeValue = ErrorCode2.Code1;
        }
        else if (code == ErrorCodeA.Code17)
        {
            codeValue = ErrorCode2.Code17;
        }
        else if (code == ErrorCodeA.Code18)
        {
            codeValue = ErrorCode2.Code18;
        }
        return codeValue;
    }

    /// <summary>
    /// Maps TlvStatus to TlvParseResult. Most names match, but three differ:
    /// BOOTLOADER_NOT_SUPPORTED becomes BOOTLOADER_NOT_SUPPORT, INVALID_LENGTH becomes
    /// LENGTH_INCORRECT and INVALID_TLV_FORMAT becomes TLV_INCORRECT. Both dictionary converters
    /// call this method for each status entry.
    /// </summary>
    internal static TlvParseResult ToLoaderResult(TlvStatus statusCode)
    {
        // BOOTLOADER_NOT_SUPPORT is also the fallback, so a status with no branch reads as that
        // error.
        TlvParseResult errValue = TlvParseResult.BOOTLOADER_NOT_SUPPORT;
        if (statusCode == TlvStatus.SUCCESS)
        {
            errValue = TlvParseResult.SUCCESS;
        }
        else if (statusCode == TlvStatus.BOOTLOADER_NOT_SUPPORTED)
        {
            errValue = TlvParseResult.BOOTLOADER_NOT_SUPPORT;
        }
        else if (statusCode == TlvStatus.INVALID_LENGTH)
        {
            errValue = TlvParseResult.LENGTH_INCORRECT;
        }
        else if (statusCode == TlvStatus.TAG_NOT_ALLOWED_TO_ACCESS)
        {
            errValue = TlvParseResult.TAG_NOT_ALLOWED_TO_ACCESS;
        }
        else if (statusCode == TlvStatus.TAG_NOT_FOUND)
        {
            errValue = TlvParseResult.TAG_NOT_FOUND;
        }
        else if (statusCode == TlvStatus.TAG_NOT_WRITTEN_CORRECTLY)
        {
            errValue = TlvParseResult.TAG_NOT_WRITTEN_CORRECTLY;
        }
        else if (statusCode == TlvStatus.INVALID_TLV_FORMAT)
        {
            errValue = TlvParseResult.TLV_INCORRECT;
        }
        else if (statusCode == TlvStatus.USER_DEFINED_DATA_NOT_ENALBLED)
        {
            errValue = TlvParseResult.USER_DEFINED_DATA_NOT_ENALBLED;
        }
        else if (statusCode == TlvStatus.INVALID_VALUE)
        {
            errValue = TlvParseResult.INVALID_VALUE;
        }

        return errValue;
    }

    /// <summary>
    /// Builds a new dictionary with the same keys as err and each TlvStatus value translated by
    /// ToLoaderResult; err itself is not modified. A null err throws when its Keys are read, and an
    /// empty err gives an empty result.
    /// </summary>
    internal static Dictionary<string, TlvParseResult> ConvertLoaderResultDictionary(Dictionary<string, TlvStatus> err)
    {

        Dictionary<string, TlvParseResult> result = new Dictionary<string, TlvParseResult>();
        // The keys are copied into a list so they can be sorted. Dictionary promises no
        // enumeration order, so the sort fixes only the order of insertion, not the order callers
        // later see.
        List<string> keys = err.Keys.ToList();
        // List.Sort on strings uses the default comparer, which is culture-aware. The result holds
        // the same entries whatever order the sort produces.
        keys.Sort();

        foreach (string key in keys)
        {
            // Each key occurs once in err, so this assignment never overwrites a value already
            // written in this loop.
            result[key] = ToLoaderResult(err[key]);
        }
        return result;
    }

    /// <summary>
    /// Overload for dictionaries with mixed value types. String values are carried over as they
    /// are, TlvStatus values are translated through ToLoaderResult, and entries of any other type,
    /// including null values, are left out. Example: {"a": "x", "b": TlvStatus.SUCCESS, "c": 5}
    /// gives {"a": "x", "b": TlvParseResult.SUCCESS}. Dictionary types are not covariant, so the
    /// compiler picks this overload only for a Dictionary&lt;string, object&gt; argument.
    /// </summary>
    internal static Dictionary<string, object> ConvertLoaderResultDictionary(Dictionary<string, object> err)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        List<string> keys = err.Keys.ToList();
        keys.Sort();

        foreach (string key in keys)
        {
            // The is test is false for a null value, so a key whose value is null is dropped
            // rather than copied as null.
            if (err[key] is string)
            {
                result[key] = (string)err[key];
            }
            else if (err[key] is TlvStatus)
            {
                // The cast unboxes the stored status, and the converted TlvParseResult is boxed
                // again into the object dictionary.
                result[key] = ToLoaderResult((TlvStatus)err[key]);
            }
        }
        return result;
    }

    /// <summary>
    /// Applies the same nine mappings as ToLoaderResult, tested in a different order. Because
    /// ItemRecord is TlvStatus, the two methods return equal results for every input, including
    /// BOOTLOADER_NOT_SUPPORT for values neither method names.
    /// </summary>
    internal static TlvParseResult ConvertLegacyLoaderResult(ItemRecord statusCode)
    {
        TlvParseResult errValue = TlvParseResult.BOOTLOADER_NOT_SUPPORT;
        if (statusCode == ItemRecord.INVALID_LENGTH)
        {
            errValue = TlvParseResult.LENGTH_INCORRECT;
        }
        else if (statusCode == ItemRecord.SUCCESS)
        {
            errValue = TlvParseResult.SUCCESS;
        }
        else if (statusCode == ItemRecord.BOOTLOADER_NOT_SUPPORTED)
        {
            errValue = TlvParseResult.BOOTLOADER_NOT_SUPPORT;
        }
        else if (statusCode == ItemRecord.TAG_NOT_FOUND)
        {
            errValue = TlvParseResult.TAG_NOT_FOUND;
        }
        else if (statusCode == ItemRecord.INVALID_TLV_FORMAT)
        {
            errValue = TlvParseResult.TLV_INCORRECT;
        }
        else if (statusCode == ItemRecord.USER_DEFINED_DATA_NOT_ENALBLED)
        {
            errValue = TlvParseResult.USER_DEFINED_DATA_NOT_ENALBLED;
        }
        else if (statusCode == ItemRecord.TAG_NOT_ALLOWED_TO_ACCESS)
        {
            errValue = TlvParseResult.TAG_NOT_ALLOWED_TO_ACCESS;
        }
        else if (statusCode == ItemRecord.TAG_NOT_WRITTEN_CORRECTLY)
        {
            errValue = TlvParseResult.TAG_NOT_WRITTEN_CORRECTLY;
        }
        else if (statusCode == ItemRecord.INVALID_VALUE)
        {
            errValue = TlvParseResult.INVALID_VALUE;
        }
        return errValue;
    }

    /// <summary>
    /// Maps RecordWithCount to StatusValueB. Only Value2 and Value0 are tested, so Value1 and any
    /// unlisted value reach Value1 through the fallback.
    /// </summary>
    internal static StatusValueB ConvertStatusFlagC(RecordWithCount record)
    {
        StatusValueB statusValue = StatusValueB.Value1;
        if (record == RecordWithCount.Value2)
        {
            statusValue = StatusValueB.Value2;
        }
        else if (record == RecordWithCount.Value0)
        {
            statusValue = StatusValueB.Value0;
        }
        return statusValue;
    }

    /// <summary>
    /// Maps ErrorCodeB to ErrorCode2 with Code7 as the fallback. The listed codes up to Code14 keep
    /// their number, while Code15, Code16 and Code17 each move up one, to Code16, Code17 and
    /// Code18.
    /// </summary>
    internal static ErrorCode2 ConvertErrorCodeB(ErrorCodeB code)
    {
        ErrorCode2 codeValue = ErrorCode2.Code7;
        if (code == ErrorCodeB.Code13)
        {
            codeValue = ErrorCode2.Code13;
        }
        else if (code == ErrorCodeB.Code0)
        {
            codeValue = ErrorCode2.Code0;
        }
        else if (code == ErrorCodeB.Code3)
        {
            codeValue = ErrorCode2.Code3;
        }
        else if (code == ErrorCodeB.Code4)
        {
            codeValue = ErrorCode2.Code4;
        }
        else if (code == ErrorCodeB.Code2)
        {
            codeValue = ErrorCode2.Code2;
        }
        else if (code == ErrorCodeB.Code7)
        {
            codeValue = ErrorCode2.Code7;
        }
        else if (code == ErrorCodeB.Code14)
        {
            codeValue = ErrorCode2.Code14;
        }
        else if (code == ErrorCodeB.Code5)
        {
            codeValue = ErrorCode2.Code5;
        }
        else if (code == ErrorCodeB.Code15)
        {
            // Because of this shift, this method never returns ErrorCode2.Code15, unlike
            // ConvertErrorCodeA, where ErrorCodeA.Code15 maps to it.
            codeValue = ErrorCode2.Code16;
        }
        else if (code == ErrorCodeB.Code1)
        {
            codeValue = ErrorCode2.Code1;
        }
        else if (code == ErrorCodeB.Code16)
        {
            codeValue = ErrorCode2.Code17;
        }
        else if (code == ErrorCodeB.Code17)
        {
            codeValue = ErrorCode2.Code18;
        }
        return codeValue;
    }

    /// <summary>
    /// Maps RecordC to StatusKindB: Value0 gives Value0, and Value1 or anything else gives Value1.
    /// </summary>
    internal static StatusKindB ConvertIkToWq(RecordC record)
    {
        StatusKindB kindValue = StatusKindB.Value1;
        if (record == RecordC.Value1)
        {
            kindValue = StatusKindB.Value1;
        }
        else if (record == RecordC.Value0)
        {
            kindValue = StatusKindB.Value0;
        }
        return kindValue;
    }

    /// <summary>
    /// Counterpart of ConvertReaderStatusA for ReaderStatusB, with its own shifts: State9 goes to
    /// State10, State10 to State12 and State11 to State13. The listed members up to State7 keep
    /// their number, and unlisted statuses give State0. This method can return State6, State7 and
    /// State10, which ConvertReaderStatusA never returns, and never returns State9 or State11.
    /// </summary>
    internal static ReaderState ConvertReaderStatusB(ReaderStatusB status)
    {
        ReaderState stateValue = ReaderState.State0;
        if (status == ReaderStatusB.State3)
        {
            stateValue = ReaderState.State3;
        }
        else if (status == ReaderStatusB.State1)
        {
            stateValue = ReaderState.State1;
        }
        else if (status == ReaderStatusB.State5)
        {
            stateValue = ReaderState.State5;
        }
        else if (status == ReaderStatusB.State4)
        {
            stateValue = ReaderState.State4;
        }
        else if (status == ReaderStatusB.State6)
        {
            stateValue = ReaderState.State6;
        }
        else if (status == ReaderStatusB.State0)
        {
            stateValue = ReaderState.State0;
        }
        else if (status == ReaderStatusB.State2)
        {
            stateValue = ReaderState.State2;
        }
        else if (status == ReaderStatusB.State7)
        {
            stateValue = ReaderState.State7;
        }
        else if (status == ReaderStatusB.State9)
        {
            // Inputs with different numbers from the two reader enums can meet on one output:
            // ReaderStatusA.State10 and ReaderStatusB.State11 both give State13.
            stateValue = ReaderState.State10;
        }
        else if (status == ReaderStatusB.State10)
        {
            stateValue = ReaderState.State12;
        }
        else if (status == ReaderStatusB.State11)
        {
            stateValue = ReaderState.State13;
        }

        return stateValue;
    }

    /// <summary>
    /// Maps LegacyEnvelopeState to EnvelopeState by matching number for State0 through State3.
    /// </summary>
    internal static EnvelopeState ConvertQiToSq(LegacyEnvelopeState state)
    {
        // The switch has no default, so this initial State3 is the answer for unlisted values.
        EnvelopeState stateValue = EnvelopeState.State3;
        switch (state)
        {
            case LegacyEnvelopeState.State0:
                stateValue = EnvelopeState.State0;
                break;

            case LegacyEnvelopeState.State1:
                stateValue = EnvelopeState.State1;
                break;

            case LegacyEnvelopeState.State2:
                stateValue = EnvelopeState.State2;
                break;

            case LegacyEnvelopeState.State3:
                stateValue = EnvelopeState.State3;
                break;
        }
        return stateValue;
    }

    /// <summary>
    /// Maps ReadMode to the universal ReadNdefRecord. READ_NEXT gives READ_NEXT, and READ_1ST or
    /// any other value gives READ_1ST.
    /// </summary>
    internal static valsavel_universal.ReadNdefRecord ToReadNdefRecord(ReadMode mode)
    {
        valsavel_universal.ReadNdefRecord modeValue = valsavel_universal.ReadNdefRecord.READ_1ST;
        switch (mode)
        {
            case ReadMode.READ_1ST:
                modeValue = valsavel_universal.ReadNdefRecord.READ_1ST;
                break;

            case ReadMode.READ_NEXT:
                modeValue = valsavel_universal.ReadNdefRecord.READ_NEXT;
                break;
        }
        return modeValue;
    }

    /// <summary>
    /// Maps LegacyMode to LegacyModeValue by number for Mode0 through Mode6; any other value
    /// returns Mode1.
    /// </summary>
    internal static LegacyModeValue ConvertGnToGs(LegacyMode mode)
    {
        LegacyModeValue modeValue = LegacyModeValue.Mode1;
        switch (mode)
        {
            case LegacyMode.Mode0:
                modeValue = LegacyModeValue.Mode0;
                break;

            case LegacyMode.Mode1:
                modeValue = LegacyModeValue.Mode1;
                break;

            case LegacyMode.Mode2:
                modeValue = LegacyModeValue.Mode2;
                break;

            case LegacyMode.Mode3:
                modeValue = LegacyModeValue.Mode3;
                break;

            case LegacyMode.Mode4:
                modeValue = LegacyModeValue.Mode4;
                break;

            case LegacyMode.Mode5:
                modeValue = LegacyModeValue.Mode5;
                break;

            case LegacyMode.Mode6:
                modeValue = LegacyModeValue.Mode6;
                break;
        }
        return modeValue;
    }

    /// <summary>
    /// Maps AuthorizationMode to the universal VASTerminalMode across VAS, DUAL, SINGLE and
    /// PAYMENT; an unlisted value returns DUAL.
    /// </summary>
    internal static valsavel_universal.VASTerminalMode ToVasTerminalMode(AuthorizationMode mode)
    {
        valsavel_universal.VASTerminalMode modeValue = valsavel_universal.VASTerminalMode.DUAL;
        switch (mode)
        {
            case AuthorizationMode.VAS:
                modeValue = valsavel_universal.VASTerminalMode.VAS;
                break;

            case AuthorizationMode.DUAL:
                modeValue = valsavel_universal.VASTerminalMode.DUAL;
                break;

            case AuthorizationMode.SINGLE:
                modeValue = valsavel_universal.VASTerminalMode.SINGLE;
                break;

            case AuthorizationMode.PAYMENT:
                modeValue = valsavel_universal.VASTerminalMode.PAYMENT;
                break;
        }
        return modeValue;
    }

    /// <summary>
    /// Maps LevelSource to LegacyLevel by number for Level0 through Level6; unlisted values return
    /// Level4.
    /// </summary>
    internal static LegacyLevel ConvertQqToOd(LevelSource source)
    {
        LegacyLevel levelValue = LegacyLevel.Level4;
        switch (source)
        {
            case LevelSource.Level0:
                levelValue = LegacyLevel.Level0;
                break;

            case LevelSource.Level1:
                levelValue = LegacyLevel.Level1;
                break;

            case LevelSource.Level2:
                levelValue = LegacyLevel.Level2;
                break;

            case LevelSource.Level3:
                levelValue = LegacyLevel.Level3;
                break;

            case LevelSource.Level4:
                levelValue = LegacyLevel.Level4;
                break;

            case LevelSource.Level5:
                levelValue = LegacyLevel.Level5;
                break;

            case LevelSource.Level6:
                levelValue = LegacyLevel.Level6;
                break;
        }
        return levelValue;
    }

    /// <summary>
    /// Maps LedMode to the universal LEDMode for DEFAULT, ON, OFF and FLASH; unlisted values return
    /// DEFAULT.
    /// </summary>
    internal static valsavel_universal.LEDMode ToLedMode(LedMode mode)
    {
        valsavel_universal.LEDMode modeValue = valsavel_universal.LEDMode.DEFAULT;
        switch (mode)
        {
            case LedMode.DEFAULT:
                modeValue = valsavel_universal.LEDMode.DEFAULT;
                break;

            case LedMode.ON:
                modeValue = valsavel_universal.LEDMode.ON;
                break;

            case LedMode.OFF:
                modeValue = valsavel_universal.LEDMode.OFF;
                break;

            case LedMode.FLASH:
                modeValue = valsavel_universal.LEDMode.FLASH;
                break;
        }
        return modeValue;
    }

    /// <summary>
    /// Maps PrioritySource to LegacyPriority by number for Priority0 through Priority3; unlisted
    /// values return Priority3.
    /// </summary>
    internal static LegacyPriority ConvertGdToAl(PrioritySource source)
    {
        LegacyPriority priorityValue = LegacyPriority.Priority3;
        switch (source)
        {
            case PrioritySource.Priority0:
                priorityValue = LegacyPriority.Priority0;
                break;

            case PrioritySource.Priority1:
                priorityValue = LegacyPriority.Priority1;
                break;

            case PrioritySource.Priority2:
                priorityValue = LegacyPriority.Priority2;
                break;

            case PrioritySource.Priority3:
                priorityValue = LegacyPriority.Priority3;
                break;
        }
        return priorityValue;
    }

    /// <summary>
    /// Unlike the mappings around it, this one reorders: Order4 gives Order3, Order0 gives Order2,
    /// Order3 gives Order1, Order2 gives Order0 and Order1 gives Order4. Each output is used
    /// exactly once, so changing one case without the others produces a duplicate.
    /// </summary>
    internal static OrderValue ConvertRyToGk(OrderSource status)
    {
        // The fallback equals the result for OrderSource.Order1, so an unlisted input looks the
        // same as Order1.
        OrderValue statusValue = OrderValue.Order4;
        switch (status)
        {
            case OrderSource.Order4:
                statusValue = OrderValue.Order3;
                break;

            case OrderSource.Order0:
                statusValue = OrderValue.Order2;
                break;

            case OrderSource.Order3:
                statusValue = OrderValue.Order1;
                break;

            case OrderSource.Order2:
                statusValue = OrderValue.Order0;
                break;

            case OrderSource.Order1:
                statusValue = OrderValue.Order4;
                break;
        }
        return statusValue;
    }

    /// <summary>
    /// Maps LevelSource2 to LevelValue by number for Level0 through Level5; unlisted values return
    /// Level0.
    /// </summary>
    internal static LevelValue ConvertFnToWd(LevelSource2 source)
    {
        LevelValue levelValue = LevelValue.Level0;
        switch (source)
        {
            case LevelSource2.Level0:
                levelValue = LevelValue.Level0;
                break;

            case LevelSource2.Level1:
                levelValue = LevelValue.Level1;
                break;

            case LevelSource2.Level2:
                levelValue = LevelValue.Level2;
                break;

            case LevelSource2.Level3:
                levelValue = LevelValue.Level3;
                break;

            case LevelSource2.Level4:
                levelValue = LevelValue.Level4;
                break;

            case LevelSource2.Level5:
                levelValue = LevelValue.Level5;
                break;
        }
        return levelValue;
    }

    /// <summary>
    /// Maps FlagSource to FlagValue: OFF gives OFF, and ON or any other value gives ON.
    /// </summary>
    internal static FlagValue ConvertPgToAr(FlagSource source)
    {
        FlagValue flagValue = FlagValue.ON;
        if (source == FlagSource.OFF)
        {
            flagValue = FlagValue.OFF;
        }
        else if (source == FlagSource.ON)
        {
            flagValue = FlagValue.ON;
        }
        return flagValue;
    }
    #endregion

    #region other convert

    /// <summary>
    /// Returns true only for a non-null string with at least one character; text made only of
    /// whitespace, such as " ", counts as text.
    /// </summary>
    internal static bool HasText(string input)
    {
        // String.Equals with two string arguments compares ordinally, so only a zero-length string
        // counts as empty.
        if (input != null && !String.Equals(input, ""))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Turns null into an empty string and returns any other input unchanged, including whitespace.
    /// After this call, HasText is false only when the input was null or already empty.
    /// </summary>
    internal static string NullToEmpty(string input)
    {
        if (input == null)
        {
            return "";
        }
        return input;
    }
    #endregion
}
