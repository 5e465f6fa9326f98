/*
 * Adapts IDisplayCallback to a ValsaVelController, passing each of its two notifications unchanged
 * to a matching controller method.
 */
using System.Collections.Generic;

using Lorbetix.ValsaVel.ClassicDesktop;

internal sealed class ControllerCallbacks : IDisplayCallback {

    internal ValsaVelController controller;

    internal ControllerCallbacks(ValsaVelController instance) {
        controller = instance;
    }

    /// <summary>
    /// The card-check result, an encryption-support flag and a masked-tag list, goes to
    /// onReturnCheckCardResult.
    /// </summary>
    void IDisplayCallback.NotifyDisplay(bool supportedTrackDataEncryption, string supportedTrackDataMaskedTags) {
        controller.onReturnCheckCardResult(supportedTrackDataEncryption, supportedTrackDataMaskedTags);
    }

    void IDisplayCallback.NotifyDisplay(Dictionary<string, string> nameValuePairs) {
        controller.onReturnNameValuePairs(nameValuePairs);
    }

}
