/*
 * Turns a parsed TLV node list into a card-data map and answers the device. A hex mode value
 * decides whether four card fields are included, while the API value is added in either mode after
 * conversion to display text. The same status request is sent on every path: at Normal priority on
 * success, and at AboveNormal on an unknown mode or any exception. The result is raised only after
 * that request is sent, and only when not silent.
 */
using System;
using System.Collections.Generic;

internal sealed class ConsentReporter : HandlerBase
    {

        internal ConsentReporter(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session){;}

        internal void ReportConsent(List<TlvNode> nodes, bool silent)
        {
            Dictionary<string, string> hasMap;
            bool isSelect;

            string sTrack2 = TlvReader.FindNodeSorted(nodes, TagTable.ModeTag).Value;
            string sICCData = TlvReader.FindNodeSorted(nodes, TagTable.WriteTag1).Value;
            string sAesPan = TlvReader.FindNodeSorted(nodes, TagTable.Tag139).Value;
            string sTrack3 = TlvReader.FindNodeSorted(nodes, TagTable.WriteTag2).Value;

            string sCardServiceCode = TlvReader.FindNodeSorted(nodes, TagTable.WriteTag3).Value;
            string sAPI = TlvReader.FindNodeSorted(nodes, TagTable.WriteTag4).Value;

            try
            {
                // Convert.ToInt32 with base 16 returns 0 for a null string, so a missing mode tag
                // counts as 0 and selects the card fields. Text that isn't hex throws and lands in
                // the catch.
                switch (Convert.ToInt32(sTrack2, 16))
                {
                    case 0:
                        isSelect = true;
                        break;
                    case 1:
                        isSelect = false;
                        break;

                    default:
                        statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786363, PriorityLevels.AboveNormal);
                        return;
                }


                hasMap = new Dictionary<string, string>();

                if (isSelect)
                {
                    if (sICCData != null)
                    {
                        hasMap.Add(StringTable3.Get(461795420), sICCData);
                    }
                    if (sAesPan != null)
                    {
                        hasMap.Add(StringTable3.Get(461802716), sAesPan);
                    }
                    if (sTrack3 != null)
                    {
                        hasMap.Add(StringTable3.Get(461800201), sTrack3);
                    }
                    if (sCardServiceCode != null)
                    {
                        hasMap.Add(StringTable3.Get(461825213), sCardServiceCode);
                    }
                }

                if (sAPI != null)
                {
                    hasMap.Add(StringTable3.Get(461811932), HexCodec.ToDisplayText(sAPI));

                }


                // This is sent before the result is raised. If RaiseMsrDataResult then throws, the
                // catch sends the same request again at AboveNormal.
                statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786363, PriorityLevels.Normal);

                if (!silent)
                {
                    resultSink.RaiseMsrDataResult(isSelect, hasMap);
                }

            }
            catch (System.Exception)
            {
                statusNotifier.SendRawRequestWithoutData(ConstantTable.Blob461786363, PriorityLevels.AboveNormal);
            }

        }
    }
