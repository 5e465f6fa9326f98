/// <summary>
/// Holds 230 string fields and 9 integer fields as static readonly values. Each string is the
/// result of StringTable3.gfm for a fixed numeric key. The initializers run in declaration order,
/// no later than the first access to any member, so every lookup happens once up front. An
/// exception from any of them makes the whole type unusable, surfacing as
/// TypeInitializationException. The fields cannot be reassigned after initialization, so the values
/// stay fixed for the life of the process.
/// </summary>
internal sealed class UiText
{
    internal static readonly string LookupText01 = StringTable3.gfm(461817024);
    internal static readonly string LookupText02 = StringTable3.gfm(461817077);
    internal static readonly string LookupText03 = StringTable3.gfm(461816853);
    internal static readonly string LookupText04 = StringTable3.gfm(461816892);
    internal static readonly string LookupText05 = StringTable3.gfm(461816913);
    internal static readonly string LookupText06 = StringTable3.gfm(461816935);
    internal static readonly string LookupText07 = StringTable3.gfm(461816959);
    internal static readonly string LookupText08 = StringTable3.gfm(461817751);
    /// <summary>
    /// Uses the same key as LookupText08, so both fields receive the same lookup result.
    /// </summary>
    internal static readonly string LookupText09 = StringTable3.gfm(461817751);
    internal static readonly string LookupText10 = StringTable3.gfm(461817771);
    internal static readonly string LookupText11 = StringTable3.gfm(461817798);
    internal static readonly string LookupText12 = StringTable3.gfm(461817820);
    internal static readonly string LookupText13 = StringTable3.gfm(461817848);
    internal static readonly string LookupText14 = StringTable3.gfm(461817616);
    internal static readonly string LookupText15 = StringTable3.gfm(461817650);
    internal static readonly string LookupText16 = StringTable3.gfm(461817670);
    internal static readonly string LookupText17 = StringTable3.gfm(461817692);
    internal static readonly string LookupText18 = StringTable3.gfm(461817722);
    internal static readonly string LookupText19 = StringTable3.gfm(461817490);
    internal static readonly string LookupText20 = StringTable3.gfm(461817512);
    internal static readonly string LookupText21 = StringTable3.gfm(461817547);
    internal static readonly string LookupText22 = StringTable3.gfm(461817577);
    internal static readonly string LookupText23 = StringTable3.gfm(461817352);
    internal static readonly string LookupText24 = StringTable3.gfm(461817368);
    internal static readonly string LookupText25 = StringTable3.gfm(461817405);
    internal static readonly string LookupText26 = StringTable3.gfm(461817437);
    internal static readonly string LookupText27 = StringTable3.gfm(461816193);
    internal static readonly string LookupText28 = StringTable3.gfm(461816229);
    internal static readonly string LookupText29 = StringTable3.gfm(461816280);
    internal static readonly string LookupText30 = StringTable3.gfm(461816066);
    internal static readonly string LookupText31 = StringTable3.gfm(461816106);
    internal static readonly string LookupText32 = StringTable3.gfm(461816124);
    internal static readonly string LookupText33 = StringTable3.gfm(461816148);
    internal static readonly string LookupText34 = StringTable3.gfm(461816188);
    internal static readonly string LookupText35 = StringTable3.gfm(461815968);
    internal static readonly string LookupText36 = StringTable3.gfm(461816006);
    internal static readonly string LookupText37 = StringTable3.gfm(461816051);
    internal static readonly string LookupText38 = StringTable3.gfm(461815825);
    internal static readonly string LookupText39 = StringTable3.gfm(461815853);
    internal static readonly string LookupText40 = StringTable3.gfm(461815891);
    internal static readonly string LookupText41 = StringTable3.gfm(461815931);
    internal static readonly string LookupText42 = StringTable3.gfm(461816739);
    internal static readonly string LookupText43 = StringTable3.gfm(461816773);
    internal static readonly string LookupText44 = StringTable3.gfm(461816813);
    internal static readonly string LookupText45 = StringTable3.gfm(461816584);
    internal static readonly string LookupText46 = StringTable3.gfm(461816609);
    internal static readonly string LookupText47 = StringTable3.gfm(461816649);
    internal static readonly string LookupText48 = StringTable3.gfm(461816668);
    internal static readonly string LookupText49 = StringTable3.gfm(461816690);
    internal static readonly string LookupText50 = StringTable3.gfm(461816474);
    internal static readonly string LookupText51 = StringTable3.gfm(461816508);
    internal static readonly string LookupText52 = StringTable3.gfm(461816546);
    internal static readonly string LookupText53 = StringTable3.gfm(461816573);
    internal static readonly string LookupText54 = StringTable3.gfm(461816348);
    internal static readonly string LookupText55 = StringTable3.gfm(461816385);
    internal static readonly string LookupText56 = StringTable3.gfm(461816430);
    internal static readonly string LookupText57 = StringTable3.gfm(461815190);
    internal static readonly string LookupText58 = StringTable3.gfm(461815234);
    internal static readonly string LookupText59 = StringTable3.gfm(461815278);
    internal static readonly string LookupText60 = StringTable3.gfm(461815081);
    internal static readonly string LookupText61 = StringTable3.gfm(461815131);
    internal static readonly string LookupText62 = StringTable3.gfm(461814923);
    internal static readonly string LookupText63 = StringTable3.gfm(461814971);
    internal static readonly string LookupText64 = StringTable3.gfm(461815017);
    internal static readonly string LookupText65 = StringTable3.gfm(461814812);
    internal static readonly string LookupText66 = StringTable3.gfm(461814848);
    /// <summary>
    /// The integers are static readonly rather than const, so other code reads them at run time
    /// instead of having them compiled in.
    /// </summary>
    internal static readonly int ConstantNumber01 = 100;
    internal static readonly int ConstantNumber02 = 512;
    /// <summary>
    /// Same value as ConstantNumber02, but kept as a separate field, so either can be changed
    /// alone.
    /// </summary>
    internal static readonly int ConstantNumber03 = 512;
    internal static readonly int ConstantNumber04 = 8;
    internal static readonly string LookupText67 = StringTable3.gfm(461814881);
    internal static readonly string LookupText68 = StringTable3.gfm(461814899);
    internal static readonly string LookupText69 = StringTable3.gfm(461815691);
    internal static readonly string LookupText70 = StringTable3.gfm(461815719);
    internal static readonly string LookupText71 = StringTable3.gfm(461815741);
    internal static readonly string LookupText72 = StringTable3.gfm(461826736);
    internal static readonly string LookupText73 = StringTable3.gfm(461815781);
    internal static readonly string LookupText74 = StringTable3.gfm(461815565);
    internal static readonly string LookupText75 = StringTable3.gfm(461815609);
    internal static readonly string LookupText76 = StringTable3.gfm(461815659);
    internal static readonly string LookupText77 = StringTable3.gfm(461815444);
    internal static readonly string LookupText78 = StringTable3.gfm(461815475);
    internal static readonly string LookupText79 = StringTable3.gfm(461815511);
    internal static readonly string LookupText80 = StringTable3.gfm(461815535);
    internal static readonly string LookupText81 = StringTable3.gfm(461815547);
    internal static readonly string LookupText82 = StringTable3.gfm(461815310);
    internal static readonly string LookupText83 = StringTable3.gfm(461815324);
    /// <summary>
    /// Its key is repeated by LookupText107 and LookupText109, so all three fields share one lookup
    /// result.
    /// </summary>
    internal static readonly string LookupText84 = StringTable3.gfm(461825025);
    internal static readonly string LookupText85 = StringTable3.gfm(461815336);
    internal static readonly string LookupText86 = StringTable3.gfm(461815362);
    internal static readonly string LookupText87 = StringTable3.gfm(461815380);
    internal static readonly string LookupText88 = StringTable3.gfm(461815406);
    internal static readonly string LookupText89 = StringTable3.gfm(461814151);
    internal static readonly string LookupText90 = StringTable3.gfm(461814171);
    internal static readonly string LookupText91 = StringTable3.gfm(461814176);
    internal static readonly string LookupText92 = StringTable3.gfm(461814192);
    internal static readonly string LookupText93 = StringTable3.gfm(461814210);
    internal static readonly string LookupText94 = StringTable3.gfm(461814227);
    internal static readonly string LookupText95 = StringTable3.gfm(461814249);
    internal static readonly string LookupText96 = StringTable3.gfm(461814269);
    internal static readonly string LookupText97 = StringTable3.gfm(461814032);
    internal static readonly string LookupText98 = StringTable3.gfm(461814062);
    internal static readonly string LookupText99 = StringTable3.gfm(461814087);
    internal static readonly string LookupText100 = StringTable3.gfm(461814110);
    internal static readonly string LookupText101 = StringTable3.gfm(461814135);
    internal static readonly string LookupText102 = StringTable3.gfm(461813907);
    internal static readonly string LookupText103 = StringTable3.gfm(461813929);
    internal static readonly string LookupText104 = StringTable3.gfm(461813955);
    internal static readonly string LookupText105 = StringTable3.gfm(461813971);
    internal static readonly string LookupText106 = StringTable3.gfm(461813976);
    /// <summary>
    /// Shares its key with LookupText84 and LookupText109.
    /// </summary>
    internal static readonly string LookupText107 = StringTable3.gfm(461825025);
    internal static readonly string LookupText108 = StringTable3.gfm(461814003);
    /// <summary>
    /// Shares its key with LookupText84 and LookupText107.
    /// </summary>
    internal static readonly string LookupText109 = StringTable3.gfm(461825025);
    internal static readonly string LookupText110 = StringTable3.gfm(461814012);
    internal static readonly string LookupText111 = StringTable3.gfm(461813784);
    internal static readonly string LookupText112 = StringTable3.gfm(461813808);
    internal static readonly string LookupText113 = StringTable3.gfm(461813836);
    internal static readonly string LookupText114 = StringTable3.gfm(461813860);
    internal static readonly string LookupText115 = StringTable3.gfm(461813883);
    internal static readonly string LookupText116 = StringTable3.gfm(461814675);
    internal static readonly string LookupText117 = StringTable3.gfm(461814691);
    internal static readonly string LookupText118 = StringTable3.gfm(461814702);
    internal static readonly string LookupText119 = StringTable3.gfm(461814720);
    internal static readonly string LookupText120 = StringTable3.gfm(461814745);
    internal static readonly string LookupText121 = StringTable3.gfm(461814771);
    internal static readonly string LookupText122 = StringTable3.gfm(461814782);
    internal static readonly string LookupText123 = StringTable3.gfm(461814541);
    internal static readonly string LookupText124 = StringTable3.gfm(461814557);
    internal static readonly string LookupText125 = StringTable3.gfm(461814574);
    internal static readonly string LookupText126 = StringTable3.gfm(461814591);
    internal static readonly string LookupText127 = StringTable3.gfm(461814615);
    internal static readonly string LookupText128 = StringTable3.gfm(461814639);
    internal static readonly string LookupText129 = StringTable3.gfm(461814407);
    internal static readonly string LookupText130 = StringTable3.gfm(461814426);
    internal static readonly string LookupText131 = StringTable3.gfm(461814450);
    internal static readonly string LookupText132 = StringTable3.gfm(461814474);
    internal static readonly string LookupText133 = StringTable3.gfm(461814492);
    internal static readonly string LookupText134 = StringTable3.gfm(461814519);
    internal static readonly string LookupText135 = StringTable3.gfm(461814278);
    internal static readonly string LookupText136 = StringTable3.gfm(461814299);
    internal static readonly string LookupText137 = StringTable3.gfm(461814317);
    internal static readonly string LookupText138 = StringTable3.gfm(461814328);
    internal static readonly string LookupText139 = StringTable3.gfm(461814345);
    internal static readonly string LookupText140 = StringTable3.gfm(461814356);
    internal static readonly string LookupText141 = StringTable3.gfm(461814370);
    internal static readonly string LookupText142 = StringTable3.gfm(461814376);
    internal static readonly string LookupText143 = StringTable3.gfm(461813131);
    internal static readonly string LookupText144 = StringTable3.gfm(461813152);
    internal static readonly string LookupText145 = StringTable3.gfm(461813183);
    internal static readonly string LookupText146 = StringTable3.gfm(461813212);
    internal static readonly string LookupText147 = StringTable3.gfm(461813233);
    internal static readonly string LookupText148 = StringTable3.gfm(461812993);
    internal static readonly string LookupText149 = StringTable3.gfm(461813004);
    internal static readonly string LookupText150 = StringTable3.gfm(461813023);
    internal static readonly string LookupText151 = StringTable3.gfm(461813038);
    internal static readonly string LookupText152 = StringTable3.gfm(461813044);
    internal static readonly string LookupText153 = StringTable3.gfm(461813069);
    internal static readonly string LookupText154 = StringTable3.gfm(461813090);
    internal static readonly string LookupText155 = StringTable3.gfm(461813101);
    internal static readonly string LookupText156 = StringTable3.gfm(461813116);
    internal static readonly string LookupText157 = StringTable3.gfm(461812881);
    internal static readonly string LookupText158 = StringTable3.gfm(461812899);
    internal static readonly string LookupText159 = StringTable3.gfm(461812925);
    internal static readonly string LookupText160 = StringTable3.gfm(461812948);
    internal static readonly string LookupText161 = StringTable3.gfm(461812980);
    internal static readonly string LookupText162 = StringTable3.gfm(461812753);
    internal static readonly string LookupText163 = StringTable3.gfm(461812766);
    internal static readonly string LookupText164 = StringTable3.gfm(461812789);
    internal static readonly string LookupText165 = StringTable3.gfm(461812811);
    internal static readonly string LookupText166 = StringTable3.gfm(461812825);
    internal static readonly string LookupText167 = StringTable3.gfm(461812847);
    internal static readonly string LookupText168 = StringTable3.gfm(461812861);
    internal static readonly string LookupText169 = StringTable3.gfm(461813651);
    internal static readonly string LookupText170 = StringTable3.gfm(461813665);
    internal static readonly string LookupText171 = StringTable3.gfm(461813692);
    internal static readonly string LookupText172 = StringTable3.gfm(461813716);
    internal static readonly string LookupText173 = StringTable3.gfm(461813746);
    internal static readonly string LookupText174 = StringTable3.gfm(461813508);
    internal static readonly string LookupText175 = StringTable3.gfm(461813534);
    internal static readonly string LookupText176 = StringTable3.gfm(461813558);
    internal static readonly string LookupText177 = StringTable3.gfm(461813576);
    internal static readonly string LookupText178 = StringTable3.gfm(461813601);
    internal static readonly string LookupText179 = StringTable3.gfm(461813616);
    internal static readonly string LookupText180 = StringTable3.gfm(461813386);
    internal static readonly string LookupText181 = StringTable3.gfm(461813409);
    internal static readonly string LookupText182 = StringTable3.gfm(461813433);
    internal static readonly string LookupText183 = StringTable3.gfm(461813463);
    internal static readonly string LookupText184 = StringTable3.gfm(461813483);
    internal static readonly string LookupText185 = StringTable3.gfm(461813500);
    internal static readonly string LookupText186 = StringTable3.gfm(461813279);
    internal static readonly string LookupText187 = StringTable3.gfm(461813293);
    internal static readonly string LookupText188 = StringTable3.gfm(461813318);
    internal static readonly string LookupText189 = StringTable3.gfm(461813328);
    internal static readonly string LookupText190 = StringTable3.gfm(461813340);
    internal static readonly string LookupText191 = StringTable3.gfm(461813364);
    internal static readonly string LookupText192 = StringTable3.gfm(461812097);
    internal static readonly string LookupText193 = StringTable3.gfm(461812116);
    internal static readonly string LookupText194 = StringTable3.gfm(461812143);
    internal static readonly string LookupText195 = StringTable3.gfm(461812175);
    internal static readonly string LookupText196 = StringTable3.gfm(461812189);
    internal static readonly string LookupText197 = StringTable3.gfm(461812219);
    internal static readonly string LookupText198 = StringTable3.gfm(461811980);
    internal static readonly string LookupText199 = StringTable3.gfm(461812000);
    internal static readonly string LookupText200 = StringTable3.gfm(461812026);
    internal static readonly string LookupText201 = StringTable3.gfm(461812054);
    internal static readonly string LookupText202 = StringTable3.gfm(461812069);
    internal static readonly string LookupText203 = StringTable3.gfm(461812084);
    internal static readonly string LookupText204 = StringTable3.gfm(461811854);
    /// <summary>
    /// Another group of four integers sits between the string fields; field order does not affect
    /// how other code reads them.
    /// </summary>
    internal static readonly int ConstantNumber05 = 320;
    internal static readonly int ConstantNumber06 = 240;
    internal static readonly int ConstantNumber07 = 128;
    internal static readonly int ConstantNumber08 = 40;
    internal static readonly string LookupText205 = StringTable3.gfm(461811870);
    internal static readonly string LookupText206 = StringTable3.gfm(461811883);
    internal static readonly string LookupText207 = StringTable3.gfm(461811888);
    internal static readonly string LookupText208 = StringTable3.gfm(461811905);
    internal static readonly string LookupText209 = StringTable3.gfm(461811922);
    internal static readonly string LookupText210 = StringTable3.gfm(461811932);
    internal static readonly string LookupText211 = StringTable3.gfm(461811953);
    internal static readonly string LookupText212 = StringTable3.gfm(461811960);
    internal static readonly string LookupText213 = StringTable3.gfm(461811736);
    internal static readonly string LookupText214 = StringTable3.gfm(461811767);
    /// <summary>
    /// A single integer field placed among the strings.
    /// </summary>
    internal static readonly int ConstantNumber09 = 73961;
    internal static readonly string LookupText215 = StringTable3.gfm(461811788);
    internal static readonly string LookupText216 = StringTable3.gfm(461811808);
    /// <summary>
    /// Uses the same key as LookupText208, so both fields receive the same lookup result.
    /// </summary>
    internal static readonly string LookupText217 = StringTable3.gfm(461811905);
    internal static readonly string LookupText218 = StringTable3.gfm(461811826);
    internal static readonly string LookupText219 = StringTable3.gfm(461812609);
    internal static readonly string LookupText220 = StringTable3.gfm(461812624);
    internal static readonly string LookupText221 = StringTable3.gfm(461812647);
    internal static readonly string LookupText222 = StringTable3.gfm(461812652);
    internal static readonly string LookupText223 = StringTable3.gfm(461812672);
    internal static readonly string LookupText224 = StringTable3.gfm(461812696);
    internal static readonly string LookupText225 = StringTable3.gfm(461812481);
    internal static readonly string LookupText226 = StringTable3.gfm(461812517);
    internal static readonly string LookupText227 = StringTable3.gfm(461812540);
    internal static readonly string LookupText228 = StringTable3.gfm(461812578);
    internal static readonly string LookupText229 = StringTable3.gfm(461812356);
    /// <summary>
    /// Last of the 230 strings; a new field needs its own key unless it should repeat an existing
    /// lookup, as LookupText09, LookupText107, LookupText109 and LookupText217 do.
    /// </summary>
    internal static readonly string LookupText230 = StringTable3.gfm(461812415);
}
