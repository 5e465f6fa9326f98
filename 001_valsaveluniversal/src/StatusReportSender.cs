/*
 * Decodes a device status reply, given as a TLV node list, into a dictionary of UI-keyed strings
 * and raises it through resultSink. SendStatusReport first looks up the fixed tags and records
 * which ones were present. It then normalizes the values with the private helpers, so absent tags
 * become empty strings. A matching application id short-circuits into forwarding the original
 * request's payload. Otherwise a level is derived, present tags are copied into the map and
 * configured extra tags are appended. Finally TerminalController's prompt, card and busy flags
 * decide which result or error is raised.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal sealed class StatusReportSender : HandlerBase
    {
        internal StatusReportSender(DeviceController controller, TerminalController terminal, DeviceSession session) : base(controller, terminal, session){;}

        /// <summary>
        /// Returns "True" or "False" as text, depending on whether the characters from start to end
        /// of raw (one byte in every call here) equal a fixed StringTable3 string. It returns an
        /// empty string when raw is null. Callers store the result only when the source tag was
        /// present, so the empty case never reaches the map.
        /// </summary>
        private static string ByteFlag(string raw, int start, int end)
        {
            if (raw == null)
            {
                return string.Empty;
            }
            return DictionaryHelper2.Range(raw, start, end).Equals(StringTable3.Get(461825765)).ToString();
        }

        /// <summary>
        /// Converts hex to bytes to a string, and null to an empty string. A present but empty tag
        /// also decodes to empty, so presence must come from the has flags.
        /// </summary>
        private static string DecodeText(string hex)
        {
            return hex == null ? string.Empty : HexCodec.BytesToString(HexCodec.HexToBytes(hex));
        }

        /// <summary>
        /// Null-safe wrapper over HexCodec.ConvertHex that maps an absent tag to an empty string.
        /// </summary>
        private static string ConvertOrEmpty(string hex)
        {
            return hex == null ? string.Empty : HexCodec.ConvertHex(hex);
        }

        /// <summary>
        /// nodes is the parsed reply and request is the packet that produced it; request is read
        /// only on the forwarding path. The method ends by raising a forwarded display text, a
        /// prompt result, a read result or an error.
        /// </summary>
        internal void SendStatusReport(List<TlvNode> nodes, bool silent, Packet request)
        {
            Dictionary<string, string> hasMap;

            // Each lookup reads .Value directly, and the code treats a null Value as an absent
            // tag.
            string value123 = TlvReader.FindNodeSorted(nodes, TagTable.Tag123).Value;
            string value124 = TlvReader.FindNodeSorted(nodes, TagTable.Tag124).Value;
            string value125 = TlvReader.FindNodeSorted(nodes, TagTable.Tag125).Value;
            _ = TlvReader.FindNodeSorted(nodes, TagTable.AuxTag1).Value;
            _ = TlvReader.FindNodeSorted(nodes, TagTable.AuxTag2).Value;
            string value136 = TlvReader.FindNodeSorted(nodes, TagTable.Tag136).Value;
            _ = TlvReader.FindNodeSorted(nodes, TagTable.AuxTag3).Value;
            string value131 = TlvReader.FindNodeSorted(nodes, TagTable.Tag131).Value;
            string value132 = TlvReader.FindNodeSorted(nodes, TagTable.Tag132).Value;
            string value141 = TlvReader.FindNodeSorted(nodes, TagTable.Tag141).Value;
            string voltage = TlvReader.FindNodeSorted(nodes, TagTable.VoltageTag).Value;
            string voltageText = TlvReader.FindNodeSorted(nodes, TagTable.VoltageTextTag).Value;
            string raw134 = TlvReader.FindNodeSorted(nodes, TagTable.Tag134).Value;
            string raw133 = TlvReader.FindNodeSorted(nodes, TagTable.Tag133).Value;
            string value137 = TlvReader.FindNodeSorted(nodes, TagTable.Tag137).Value;
            string value139 = TlvReader.FindNodeSorted(nodes, TagTable.Tag139).Value;
            string value138 = TlvReader.FindNodeSorted(nodes, TagTable.Tag138).Value;
            string value148 = TlvReader.FindNodeSorted(nodes, TagTable.Tag148).Value;
            string value140 = TlvReader.FindNodeSorted(nodes, TagTable.Tag140).Value;
            string value145 = TlvReader.FindNodeSorted(nodes, TagTable.Tag145).Value;
            string value144 = TlvReader.FindNodeSorted(nodes, TagTable.Tag144).Value;
            _ = TlvReader.FindNodeSorted(nodes, TagTable.AuxTag4).Value;
            string raw129 = TlvReader.FindNodeSorted(nodes, TagTable.Tag129).Value;
            string trackStatus = TlvReader.FindNodeSorted(nodes, TagTable.TrackStatusTag).Value;
            string value142 = TlvReader.FindNodeSorted(nodes, TagTable.Tag142).Value;
            string value143 = TlvReader.FindNodeSorted(nodes, TagTable.Tag143).Value;
            string value146 = TlvReader.FindNodeSorted(nodes, TagTable.Tag146).Value;
            string value147 = TlvReader.FindNodeSorted(nodes, TagTable.Tag147).Value;
            string presetLevel = TlvReader.FindNodeSorted(nodes, TagTable.LevelTag).Value;
            string value149 = TlvReader.FindNodeSorted(nodes, TagTable.Tag149).Value;
            string value150 = TlvReader.FindNodeSorted(nodes, TagTable.Tag150).Value;
            string value151 = TlvReader.FindNodeSorted(nodes, TagTable.Tag151).Value;
            string value152 = TlvReader.FindNodeSorted(nodes, TagTable.Tag152).Value;
            string value153 = TlvReader.FindNodeSorted(nodes, TagTable.Tag153).Value;
            string value161 = TlvReader.FindNodeSorted(nodes, TagTable.Tag161).Value;
            string raw162 = TlvReader.FindNodeSorted(nodes, TagTable.Tag162).Value;
            string value163 = TlvReader.FindNodeSorted(nodes, TagTable.Tag163).Value;
            string value154 = TlvReader.FindNodeSorted(nodes, TagTable.Tag154).Value;
            string value155 = TlvReader.FindNodeSorted(nodes, TagTable.Tag155).Value;
            string value156 = TlvReader.FindNodeSorted(nodes, TagTable.Tag156).Value;
            string value178 = TlvReader.FindNodeSorted(nodes, TagTable.Tag178).Value;
            string value157 = TlvReader.FindNodeSorted(nodes, TagTable.Tag157).Value;
            string value158 = TlvReader.FindNodeSorted(nodes, TagTable.Tag158).Value;
            string value159 = TlvReader.FindNodeSorted(nodes, TagTable.Tag159).Value;
            string limit163 = TlvReader.FindNodeSorted(nodes, TagTable.Tag163Limit).Value;
            string applicationValue = TlvReader.FindNodeSorted(nodes, TagTable.ApplicationTag).Value;
            string raw164 = TlvReader.FindNodeSorted(nodes, TagTable.Tag164).Value;
            string raw165 = TlvReader.FindNodeSorted(nodes, TagTable.Tag165).Value;
            string raw166 = TlvReader.FindNodeSorted(nodes, TagTable.Tag166).Value;
            string raw167 = TlvReader.FindNodeSorted(nodes, TagTable.Tag167).Value;
            string raw168 = TlvReader.FindNodeSorted(nodes, TagTable.Tag168).Value;
            string raw169 = TlvReader.FindNodeSorted(nodes, TagTable.Tag169).Value;
            string value171 = TlvReader.FindNodeSorted(nodes, TagTable.Tag171).Value;
            string value172 = TlvReader.FindNodeSorted(nodes, TagTable.Tag172).Value;
            string counters = TlvReader.FindNodeSorted(nodes, TagTable.CounterTag).Value;
            string value181 = TlvReader.FindNodeSorted(nodes, TagTable.Tag181).Value;
            string value182 = TlvReader.FindNodeSorted(nodes, TagTable.Tag182).Value;
            string value179 = TlvReader.FindNodeSorted(nodes, TagTable.Tag179).Value;
            string value180 = TlvReader.FindNodeSorted(nodes, TagTable.Tag180).Value;
            string value184 = TlvReader.FindNodeSorted(nodes, TagTable.Tag184).Value;
            string value185 = TlvReader.FindNodeSorted(nodes, TagTable.Tag185).Value;
            string value186 = TlvReader.FindNodeSorted(nodes, TagTable.Tag186).Value;
            string value187 = TlvReader.FindNodeSorted(nodes, TagTable.Tag187).Value;
            string value188 = TlvReader.FindNodeSorted(nodes, TagTable.Tag188).Value;

            // These flags are captured before normalization, because the values below are
            // overwritten with empty strings or decoded text. A tag that is present with empty
            // content still counts as present and is still reported.
            bool has123 = value123 != null;
            bool has124 = value124 != null;
            bool has125 = value125 != null;
            bool has136 = value136 != null;
            bool has131 = value131 != null;
            bool has132 = value132 != null;
            bool has141 = value141 != null;
            bool hasVoltage = voltage != null;
            bool hasVoltageText = voltageText != null;
            bool has134 = raw134 != null;
            bool has133 = raw133 != null;
            bool has137 = value137 != null;
            bool has139 = value139 != null;
            bool has138 = value138 != null;
            bool has148 = value148 != null;
            bool has140 = value140 != null;
            bool has145 = value145 != null;
            bool has144 = value144 != null;
            bool has129 = raw129 != null;
            bool hasTrackStatus = trackStatus != null;
            bool has142 = value142 != null;
            bool has143 = value143 != null;
            bool has146 = value146 != null;
            bool has147 = value147 != null;
            bool hasPresetLevel = presetLevel != null;
            bool has149 = value149 != null;
            bool has150 = value150 != null;
            bool has151 = value151 != null;
            bool has152 = value152 != null;
            bool has153 = value153 != null;
            bool has154 = value154 != null;
            bool has155 = value155 != null;
            bool has156 = value156 != null;
            bool has178 = value178 != null;
            bool has157 = value157 != null;
            bool has161 = value161 != null;
            bool has162 = raw162 != null;
            bool has163 = value163 != null;
            bool has158 = value158 != null;
            bool has159 = value159 != null;
            bool hasLimit163 = limit163 != null;
            bool hasApplication = applicationValue != null;
            bool has164 = raw164 != null;
            bool has165 = raw165 != null;
            bool has166 = raw166 != null;
            bool has167 = raw167 != null;
            bool has168 = raw168 != null;
            bool has169 = raw169 != null;
            bool has171 = value171 != null;
            bool has172 = value172 != null;
            bool hasCounters = counters != null;
            bool has181 = value181 != null;
            bool has182 = value182 != null;
            bool has179 = value179 != null;
            bool has180 = value180 != null;
            bool has184 = value184 != null;
            bool has185 = value185 != null;
            bool has186 = value186 != null;
            bool has187 = value187 != null;
            bool has188 = value188 != null;

            value123 = value123 ?? string.Empty;
            value124 = DecodeText(value124);
            value125 = value125 ?? string.Empty;
            // The first three bytes of the track status each become a "True"/"False" flag, all
            // tested against the same table string.
            string value126 = ByteFlag(trackStatus, 0, 2);
            string value127 = ByteFlag(trackStatus, 2, 4);
            string value128 = ByteFlag(trackStatus, 4, 6);
            string value129 = ByteFlag(raw129, 0, 2);
            // Stays empty unless a preset level or a voltage is available.
            string level = string.Empty;
            value131 = DecodeText(value131);
            value132 = DecodeText(value132);
            string value133 = ByteFlag(raw133, 0, 2);
            string value134 = ByteFlag(raw134, 0, 2);
            // A fixed table string is removed from the decoded voltage text. If nothing remains,
            // the raw voltage tag is used instead.
            voltageText = DecodeText(voltageText);
            voltageText = voltageText.Replace(StringTable3.Get(461795381), string.Empty);
            if (voltageText.Equals(string.Empty))
            {
                // Scales the raw hex reading, rounds it with Math.Round's default midpoint-to-even
                // rule, divides by 1000 to get three decimals, and formats it with the invariant
                // culture. Example: 0C00 is 3072, and 3072/47*69/5*3/4.096 ≈ 660.64, which rounds
                // to 661 and gives "0.661". If neither voltage tag is present, voltage stays
                // empty.
                voltage = voltage == null
                    ? string.Empty
                    : (Math.Round(Convert.ToInt32(voltage, 16) / 47d * 69d / 5d * 3d / 4.096) / 1000d).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                voltage = voltageText;
            }
            value136 = DecodeText(value136);
            value137 = value137 ?? string.Empty;
            value138 = value138 ?? string.Empty;
            value139 = value139 ?? string.Empty;
            value140 = value140 ?? string.Empty;
            value141 = value141 ?? string.Empty;
            value142 = DecodeText(value142);
            value143 = DecodeText(value143);
            value144 = DecodeText(value144);
            value145 = DecodeText(value145);
            value146 = ConvertOrEmpty(value146);
            // The same table string that was removed from the voltage text is stripped here after
            // conversion.
            value146 = value146.Replace(StringTable3.Get(461795381), string.Empty);
            value147 = ConvertOrEmpty(value147);
            presetLevel = ConvertOrEmpty(presetLevel);
            value148 = value148 ?? string.Empty;
            value149 = value149 ?? string.Empty;
            value150 = value150 ?? string.Empty;
            value151 = ConvertOrEmpty(value151);
            value152 = ConvertOrEmpty(value152);
            value153 = ConvertOrEmpty(value153);
            value155 = DecodeText(value155);
            value156 = DecodeText(value156);
            value178 = DecodeText(value178);
            value157 = value157 ?? string.Empty;
            value161 = ConvertOrEmpty(value161);
            value163 = value163 ?? string.Empty;
            value158 = value158 ?? string.Empty;
            value159 = value159 ?? string.Empty;
            limit163 = limit163 ?? string.Empty;
            applicationValue = applicationValue ?? string.Empty;
            value171 = value171 ?? string.Empty;
            value172 = value172 ?? string.Empty;
            counters = counters ?? string.Empty;
            value181 = value181 ?? string.Empty;
            value182 = value182 ?? string.Empty;
            value179 = ConvertOrEmpty(value179);
            value180 = ConvertOrEmpty(value180);
            // Splits the converted text into two-character groups joined by a table separator. The
            // last group, which is one character when the length is odd, is appended without a
            // separator. Example: "A1B2C3" gives A1, separator, B2, separator, C3, and "ABC" gives
            // AB, separator, C.
            if (HexCodec.HasContent(value180))
            {
                string spaced = string.Empty;
                for (int pos = 0; pos < DictionaryHelper2.Length(value180); pos += 2)
                {
                    if (pos < DictionaryHelper2.Length(value180) - 2)
                    {
                        spaced += DictionaryHelper2.SubRange(value180, pos, pos + 2);
                        spaced += StringTable3.Get(461818889);
                    }
                    else
                    {
                        spaced += DictionaryHelper2.Tail(value180, pos);
                    }
                }
                value180 = spaced;
            }
            value184 = value184 ?? string.Empty;
            value185 = HexCodec.FormatHex(value185);
            value186 = HexCodec.FormatHex(value186);
            // A present tag becomes "True"/"False" depending on whether its first byte matches the
            // table string that ByteFlag also uses.
            value187 = value187 == null
                ? string.Empty
                : DictionaryHelper2.Matches(DictionaryHelper2.Range(value187, 0, 2), StringTable3.Get(461825765)).ToString();
            value188 = HexCodec.FormatHex(value188);

            // When the reply names the terminal's own application, no map is reported. Instead a
            // TLV is built from ForwardTag, the byte length of a fixed hex text and that text. The
            // original request's payload is appended in hex without its own tag, the whole is
            // packed into a Packet, and its bytes are raised as display text. All the decoding
            // above is discarded on this path.
            if (hasApplication && DictionaryHelper2.SameText(applicationValue, TerminalController.ApplicationId))
            {
                string forward = TagTable.ForwardTag + HexCodec.LengthToHex(ConstantTable.Text461784899.Length / 2) + ConstantTable.Text461784899;
                forward += HexCodec.BytesToHex(request.GetPayload());
                Packet forwardPacket = new Packet(ConstantTable.Blob461784873, TerminalController.DefaultChannel, PriorityLevels.Normal, HexCodec.HexToBytes(forward));
                resultSink.RaiseDisplayTextResult(HexCodec.BytesToHex(forwardPacket.ToBytes()), false);
                return;
            }

            // A converted preset level wins over any measured value. Only when it is empty is the
            // voltage mapped through the calibration table.
            if (!presetLevel.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
            {
                level = presetLevel;
            }
            else if (!voltage.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
            {
                // index ends at the last step whose threshold the reading exceeds, stopping at the
                // first threshold it does not exceed. With thresholds {3.5, 3.7, 3.9} and a
                // reading of 3.8, steps 0 and 1 pass and step 2 breaks, giving "1". Readings up to
                // 3.7 give "0", and so does an empty table. Voltage taken from the text tag must
                // also parse as an invariant-culture number here.
                double measured = double.Parse(voltage, CultureInfo.InvariantCulture);
                int index = 0;
                for (int step = 0; step < TerminalController.CalibrationTable.Length; step++)
                {
                    if (!(measured > TerminalController.CalibrationTable[step]))
                    {
                        break;
                    }
                    index = step;
                }
                level = index.ToString();
            }

            // Keys are added in a fixed order, one group per present tag. Repeated keys, which the
            // extra tags below can produce, are handled by DictionaryHelper2.Put.
            hasMap = new Dictionary<string, string>();

            if (has123)
            {
                // Tag 123 is stored twice, under a UiText key and under a StringTable3 key.
                DictionaryHelper2.Put(hasMap, UiText.LookupText123, value123);
                DictionaryHelper2.Put(hasMap, StringTable3.Get(461804201), value123);
            }
            if (has124)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText124, value124);
            }
            if (has125)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText125, value125);
            }
            if (hasTrackStatus)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText126, value126);
                DictionaryHelper2.Put(hasMap, UiText.LookupText127, value127);
                DictionaryHelper2.Put(hasMap, UiText.LookupText128, value128);
            }
            if (has129)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText129, value129);
            }
            // The non-short-circuit | gives the same result as || for bools. The level key appears
            // if any source tag was present, even when every source was empty and level stayed
            // empty.
            if (hasVoltage | hasVoltageText | hasPresetLevel)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText130, level);
            }
            if (has131)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText131, value131);
            }
            if (has132)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText132, value132);
            }
            if (has133)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText133, value133);
            }
            if (has134)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText134, value134);
            }
            // Voltage is reported only when a voltage tag was present, never from a preset level
            // alone.
            if (hasVoltage | hasVoltageText)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText135, voltage);
            }
            if (has136)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText136, value136);
            }
            if (has137)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText137, value137);
            }
            if (has138)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText138, value138);
            }
            if (has139)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText139, value139);
            }
            if (has140)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText140, value140);
            }
            if (has141)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText141, value141);
            }
            if (has142)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText142, value142);
            }
            if (has143)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText143, value143);
            }
            if (has144)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText144, value144);
            }
            if (has145)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText145, value145);
            }
            if (has146)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText146, value146);
            }
            if (has147)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText147, value147);
            }
            if (has148)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText148, value148);
            }
            if (has149)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText149, value149);
            }
            if (has150)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText150, value150);
            }
            if (has151)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText151, value151);
            }
            if (has152)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText152, value152);
            }
            if (has153)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText153, value153);
            }
            if (has154)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText154, value154);
            }
            // For these three tags presence is not enough: text that decodes to empty is left out.
            if (has155 && !DictionaryHelper2.SameText(value155, string.Empty))
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText155, value155);
            }
            if (has156 && !DictionaryHelper2.SameText(value156, string.Empty))
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText156, value156);
            }
            if (has178 && !DictionaryHelper2.Matches(value178, string.Empty))
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText178, value178);
            }
            if (has157)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText157, value157);
            }
            if (has158)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText158, value158);
            }
            // The raw value is always stored. The derived LookupText160 flag, "True" only when the
            // hex parses to 1, is added only if parsing succeeds, so one key can appear without
            // the other.
            if (has159)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText159, value159);
                try
                {
                    int parsed159 = IntParser.ParseInt(value159, 16);
                    DictionaryHelper2.Put(hasMap, UiText.LookupText160, (parsed159 == 1).ToString());
                }
                catch (Exception)
                {
                }
            }
            if (has161)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText161, value161);
            }
            // Stores the first byte as a decimal number, so "1F" gives "31". An empty byte array
            // throws on [0] inside the try, and the key is then omitted.
            if (has162)
            {
                try
                {
                    int firstByte = HexCodec.HexToBytes(raw162)[0];
                    DictionaryHelper2.Put(hasMap, UiText.LookupText162, firstByte.ToString());
                }
                catch (Exception)
                {
                }
            }
            // Reported only when both tags are present and the limit parses above zero. A value of
            // zero is replaced by a fixed table string, and any other value is stored as raw hex.
            // A limit of zero or less, or a parse failure in either value, leaves the key out.
            if (hasLimit163 & has163)
            {
                try
                {
                    if (IntParser.ParseInt(limit163, 16) > 0)
                    {
                        if (IntParser.ParseInt(value163, 16) == 0)
                        {
                            DictionaryHelper2.Put(hasMap, UiText.LookupText163, StringTable3.Get(461795389));
                        }
                        else
                        {
                            DictionaryHelper2.Put(hasMap, UiText.LookupText163, value163);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            // These six parses are not inside a try, so an exception from IntParser leaves the
            // method before any result is raised. Values are stored as decimal, so "0A" becomes
            // "10".
            if (has164)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText164, IntParser.ParseInt(raw164, 16).ToString());
            }
            if (has165)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText165, IntParser.ParseInt(raw165, 16).ToString());
            }
            if (has166)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText166, IntParser.ParseInt(raw166, 16).ToString());
            }
            if (has167)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText167, IntParser.ParseInt(raw167, 16).ToString());
            }
            if (has168)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText168, IntParser.ParseInt(raw168, 16).ToString());
            }
            if (has169)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText169, IntParser.ParseInt(raw169, 16).ToString());
            }
            if (has171)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText171, value171);
            }
            if (has172)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText172, value172);
            }
            // The value is a run of 3-byte records: an id byte, then a big-endian 16-bit count.
            // Ids 0, 1, 2, 3 and 14 map to five keys, and other ids are skipped. Example: 00 00 05
            // 0E 01 02 stores "5" under LookupText173 and "258" (0x0102) under LookupText177. A
            // trailing record shorter than 3 bytes throws an index error inside the try and is
            // dropped.
            if (hasCounters)
            {
                byte[] counterBytes = HexCodec.HexToBytes(counters);
                if (counterBytes.Length != 0)
                {
                    for (int pos = 0; pos < counterBytes.Length; pos += 3)
                    {
                        try
                        {
                            int count = (counterBytes[pos + 1] & 255) << 8 | counterBytes[pos + 2] & 255;
                            switch (counterBytes[pos])
                            {
                                case 0:
                                    DictionaryHelper2.Put(hasMap, UiText.LookupText173, count.ToString());
                                    break;
                                case 1:
                                    DictionaryHelper2.Put(hasMap, UiText.LookupText174, count.ToString());
                                    break;
                                case 2:
                                    DictionaryHelper2.Put(hasMap, UiText.LookupText175, count.ToString());
                                    break;
                                case 3:
                                    DictionaryHelper2.Put(hasMap, UiText.LookupText176, count.ToString());
                                    break;
                                case 14:
                                    DictionaryHelper2.Put(hasMap, UiText.LookupText177, count.ToString());
                                    break;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            if (has181)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText181, value181);
            }
            if (has182)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText182, value182);
            }
            if (has179)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText179, value179);
            }
            if (has180)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText180, value180);
            }
            if (has184)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText184, value184);
            }
            if (has185)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText185, value185);
            }
            if (has186)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText186, value186);
            }
            if (has187)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText187, value187);
            }
            if (has188)
            {
                DictionaryHelper2.Put(hasMap, UiText.LookupText188, value188);
            }

            // When the event sink's kind is ExtraTags, each listed key that is non-empty hex is
            // looked up in upper case. If the tag is found, its raw hex value is added under the
            // key as written, with no decoding and after all the fixed keys.
            if (resultSink.usbHost.GetEventSink().GetKind() == ErrorDetails.Kind.ExtraTags)
            {
                List<string> extraKeys = resultSink.usbHost.GetEventSink().GetItems();
                if (extraKeys != null)
                {
                    for (int k = 0; k < DictionaryHelper2.Count(extraKeys); k++)
                    {
                        string dataKey = DictionaryHelper2.ItemAt(extraKeys, k);
                        if (!HexCodec.IsNullOrEmpty(dataKey) && HexCodec.IsHex(dataKey))
                        {
                            string extraValue = TlvReader.FindNodeSorted(nodes, dataKey.ToUpper()).Value;
                            if (extraValue != null)
                            {
                                DictionaryHelper2.Put(hasMap, dataKey, extraValue);
                            }
                        }
                    }
                }
            }

            // A pending prompt takes priority: the map is dropped and only a prompt result of true
            // is raised.
            if (TerminalController.HasPendingPrompt)
            {
                resultSink.RaisePromptResult(true);
                return;
            }

            // With a card inserted, the map gets an extra "True" entry and goes to
            // RaiseReadUltralightResult. If that call throws, CommandFailed is raised instead.
            if (TerminalController.IsCardInserted)
            {
                try
                {
                    DictionaryHelper2.Put(hasMap, UiText.LookupText183, bool.TrueString);
                    resultSink.RaiseReadUltralightResult(hasMap);
                }
                catch (Exception)
                {
                    resultSink.RaiseError(ErrorCode4.CommandFailed, string.Empty);
                }
            }
            else
            {
                // Busy without a card: the flag is cleared, HexCodec.Reset runs three times, and
                // an Unknown error with a service label is raised in place of the map.
                if (TerminalController.IsBusy)
                {
                    TerminalController.IsBusy = false;
                    HexCodec.Reset();
                    HexCodec.Reset();
                    HexCodec.Reset();
                    resultSink.RaiseError(ErrorCode4.Unknown, ServiceLabels.ServiceLabel26);
                    return;
                }

                // Reached only when there is no pending prompt, no card and no busy flag, so the
                // built map is raised as is.
                resultSink.RaiseReadUltralightResult(hasMap);
            }
        }
    }
