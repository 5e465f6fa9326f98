/*
 * Logging entry points with empty bodies, so calls to Initialize or Log have no effect.
 */
using NAudio.Wave;

internal sealed class Diagnostics2 {

    static internal void Initialize() {
    }

    static internal void Initialize(string arg) {
    }

    static internal void Log(string arg) {
    }
}
