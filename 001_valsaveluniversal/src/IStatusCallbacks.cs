/*
 * Has the same OnNotify signatures as ISessionCallbacks: a bool with a string, or a dictionary.
 */
using Lorbetix.ValsaVel.ClassicDesktop;
using emvswipeapi_pcwd;
using System.Collections.Generic;
using wisepad_pcwd_ver1;

internal interface IStatusCallbacks {
    void OnNotify(bool p0, string p1);
    void OnNotify(Dictionary<string,string> p0);
}
