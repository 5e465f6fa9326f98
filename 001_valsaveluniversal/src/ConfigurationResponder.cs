/*
 * Turns a parsed TLV response into a settings dictionary and hands it to
 * resultSink.RaiseReadUltralightResult. The nodes become a tag map filtered by
 * HexCodec.GetConfigKeys. Three entries are then converted from hex to text, and a nonzero GponTag
 * value is copied under a second key. Finally, keys that match one pattern or are not supported
 * are removed.
 */
using System;
using System.Collections.Generic;

sealed class ConfigurationResponder : HandlerBase
{
    internal ConfigurationResponder(DeviceController controller, TerminalController terminal, DeviceSession session)
        : base(controller, terminal, session)
    {
    }

    internal void SendConfiguration(List<TlvNode> nodes, bool silent, Packet request)
    {
        Dictionary<string, string> settings = ConfigBuilder.Filter(TlvReader.ToTagMap(nodes), HexCodec.GetConfigKeys());

        if (DictionaryHelper2.ContainsKey(settings, UiText.LookupText151))
        {
            DictionaryHelper2.Set(settings, UiText.LookupText151, HexCodec.HexToText(DictionaryHelper2.Get(settings, UiText.LookupText151)));
        } ////--IF END

        if (DictionaryHelper2.ContainsKey(settings, UiText.LookupText131))
        {
            DictionaryHelper2.Set(settings, UiText.LookupText131, HexCodec.HexToText(DictionaryHelper2.Get(settings, UiText.LookupText131)));
        } ////--IF END

        if (DictionaryHelper2.ContainsKey(settings, UiText.LookupText178))
        {
            DictionaryHelper2.Set(settings, UiText.LookupText178, HexCodec.HexToText(DictionaryHelper2.Get(settings, UiText.LookupText178)));
        } ////--IF END

        if (DictionaryHelper2.ContainsKey(settings, TagTable.GponTag))
        {
            // Only a value that ConfigBuilder.ToInt reads as nonzero is copied; zero copies
            // nothing.
            if (ConfigBuilder.ToInt(DictionaryHelper2.Get(settings, TagTable.GponTag), 0) != 0)
            {
                DictionaryHelper2.Set(settings, UiText.LookupText163, DictionaryHelper2.Get(settings, TagTable.GponTag));
            } ////--IF END
        } ////--IF END

        // The keys are copied to a list first, because removing entries from settings while
        // enumerating its own Keys would throw InvalidOperationException.
        List<string> keys = new List<String>(settings.Keys);
        keys.Sort();

        foreach (String key in keys)
        {
            // A key matching LookupText157 is removed even when HexCodec would call it supported.
            if (DictionaryHelper2.Matches(key, UiText.LookupText157))
            {
                settings.Remove(key);
            } ////--IF END
            else if (!HexCodec.IsSupportedKey(key))
            {
                settings.Remove(key);
            }
        } ////--FOREACH END

        resultSink.RaiseReadUltralightResult(settings);
    } ////--~~~
} //--CLASS END
