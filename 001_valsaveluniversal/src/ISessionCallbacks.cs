/*
 * Declares two OnNotify overloads, one taking a bool with a log string and one taking a string
 * dictionary.
 */
using Lorbetix.ValsaVel.ClassicDesktop;
using emvswipeapi_pcwd;
using System.Collections.Generic;
using wisepad_pcwd_ver1;

internal interface ISessionCallbacks
{
    void OnNotify(bool status, string log);
    void OnNotify(Dictionary<string, string> dict);
}
