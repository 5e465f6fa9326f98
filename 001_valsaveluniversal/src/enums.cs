/// <summary>
/// Represents a message logger.
/// </summary>
internal enum MessageKind
{
    /// <summary>
    /// Represents function logger messages.
    /// </summary>
    FUNCTION,
    /// <summary>
    ///  Represents callback logger messages.
    /// </summary>
    CALLBACK,
    /// <summary>
    /// Represents extra logger messages.
    /// </summary>
    EXTRA_DEBUG_MESSAGE
}

/// <summary>
/// Represents approve request type in the secure card reader.
/// </summary>
internal enum StartMode
{
    /// <summary>
    /// Represents approve request with forceOnline being false during in the secure card reader.
    /// </summary>
    START,
    /// <summary>
    /// Represents approve request with forceOnline being true during in the secure card reader.
    /// </summary>                 
    START_WITH_FORCE_ONLINE
}

/// <summary>
/// The members have default values counted from zero in the order listed, so new codes must go at
/// the end to keep the existing numbers stable.
/// </summary>
internal enum ErrorCode
{
    UNKNOWN, CMD_NOT_AVAILABLE, DEVICE_RESET, DEVICE_BUSY, INPUT_OUT_OF_RANGE, INPUT_INVALID_FORMAT, INPUT_ZERO_VALUES, INPUT_INVALID, CASHBACK_NOT_SUPPORTED, COMM_ERROR, FAIL_TO_START_AUDIO, FAIL_TO_START_BTV2, FAIL_TO_START_USB, INVALID_FUNCTION_IN_CURRENT_MODE, COMM_LINK_UNINITIALIZED, AUDIO_ALREADY_STARTED, BTV2_ALREADY_STARTED, USB_ALREADY_STARTED, INITIALIZATION_NOT_YET_FINISHED, INVALID_PROTOCOL, AUDIO_IS_STARTING, AUDIO_IS_STOPPING, BLUETOOTH_IS_CONNECTING, BLUETOOTH_IS_DISCONNECTING
}
