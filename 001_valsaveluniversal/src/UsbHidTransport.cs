/*
 * Opens a USB HID reader by detecting one vendor/product pair in feature-report mode, or else
 * falling back to a second pair in output-report mode, and then polls it from a background task,
 * pausing 100 ms between reads while Enabled stays set. The writers and readers meet in
 * pendingCount. TryProcess raises it after sending a frame and waits in WaitForPending until it
 * drops, and the read paths lower it or clear it when a read window ends without a valid frame.
 * Each received frame has its length and CRC checked before it goes to the session registered by
 * SetResponseHandler. Connect or ConnectByPath must succeed before any write, because they create
 * the device and set the report sizes.
 */
using LORBETIX_USB_HID;
using System;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// The USB HID side of a device session. A link frame of the session ([header][length][payload]
/// [CRC-8]) has the layout of a report without its report id: HandleData writes each frame the
/// session builds as one feature or output report, and the background poll loop hands each frame
/// it reads to the session, which acknowledges and reassembles them. TryProcess still splits a
/// whole command into checksummed frames with sequence headers of its own.
/// </summary>
internal sealed class DeviceProfile : MessageBase
{
	private usb_hid device;

	private string vendorId;

	private string productId;

	/// <summary>
	/// In feature mode this holds the full feature report size, and in output mode it is one less
	/// than the library's output report size. Only a successful IsOpen sets it.
	/// </summary>
	private int reportSize;

	/// <summary>
	/// The largest payload one frame can carry: reportSize minus the 6 bytes BuildFrame adds
	/// (report id, two header bytes, two length bytes, checksum). For example, a feature report
	/// size of 64 gives 58.
	/// </summary>
	private int payloadSize;

	/// <summary>
	/// A 3-bit header field, shared by every frame of one command, that advances after the last
	/// frame and wraps modulo 7, so it stays in 0 to 6.
	/// </summary>
	private int sequenceNumber;

	private int receivedSequence;

	/// <summary>
	/// WaitForPending returns once this falls below the threshold it is given, which callers pass
	/// as the count right after their own increment.
	/// </summary>
	private int pendingCount;

	private ReportMode reportMode;

	private DeviceController controller;

	private DeviceSession session;

	private Task pollTask;

	private string devicePath;

	/// <summary>
	/// The last result of USB_HID_Dev_Open, which Open returns whether or not the device opened.
	/// </summary>
	private usb_hid.UsbConnectStatus openStatus;

	/// <summary>
	/// Nothing on the USB path reports these counts, so they stay null, which the controller reads
	/// as 0.
	/// </summary>
	internal string AttemptCountHex;

	internal string PinTryCountHex;

	internal DeviceProfile(DeviceController controller)
	{
		this.controller = controller;
		base.Signature = new byte[2000];
	}

	/// <summary>
	/// Has an empty body, so the messages passed to it are discarded.
	/// </summary>
	internal void Log(string message)
	{
	}

	public bool HasPendingWrites()
	{
		if (this.pendingCount > 0)
		{
			return true;
		}
		return false;
	}

	public void SetResponseHandler(DeviceSession handler)
	{
		this.session = handler;
	}

	public usb_hid.UsbConnectStatus Connect()
	{
		// A null path makes IsOpen use the detect and open overloads that take no path.
		this.devicePath = null;
		return this.Open();
	}

	public usb_hid.UsbConnectStatus ConnectByPath(string path)
	{
		this.devicePath = path;
		return this.Open();
	}

	/// <summary>
	/// Once the reader is open, the poll loop starts and then the USB session, whose handshake
	/// sends the init probe and reports the connection.
	/// </summary>
	private usb_hid.UsbConnectStatus Open()
	{
		if (this.IsOpen())
		{
			this.StartPolling();
			this.controller.StartCardPolling();
		}
		// When the open fails, the caller still gets the library's status through this value.
		return this.openStatus;
	}

	/// <summary>
	/// Closes the reader if it is open and reports the USB link as gone.
	/// </summary>
	public void Disconnect()
	{
		// Only a successful IsOpen sets Enabled, so calling this on a profile that never opened
		// does nothing.
		if (base.Enabled)
		{
			this.Close();
			this.controller.HandleUsbIdle();
		}
	}

	/// <summary>
	/// Writes one link frame of the session as a report: the report id, then the frame as it is;
	/// an output report is padded to the report size.
	/// </summary>
	public void HandleData(byte[] data)
	{
		byte[] report;
		if (this.reportMode == ReportMode.Feature)
		{
			report = new byte[data.Length + 1];
			// A feature report (id 3) is sized to the frame. An output report (id 1) has the fixed
			// reportSize and keeps at most reportSize-1 frame bytes, so with reportSize 64 a
			// 70-byte frame keeps its first 63.
			report[0] = 3;
			Array.Copy(data, 0, report, 1, data.Length);
			this.device.USB_WriteFeatureReport(ref report);
			return;
		}
		report = new byte[this.reportSize];
		report[0] = 1;
		Array.Copy(data, 0, report, 1, Math.Min(data.Length, report.Length - 1));
		this.device.USB_WriteData(ref report);
	}

	public override bool IsOpen()
	{
		// Each call creates a fresh usb_hid instance, and the outcome of detecting the first pair
		// decides both the IDs to open and the report mode.
		this.device = new usb_hid();
		this.device.Async_mode = true;
		bool detected = this.devicePath == null
			? usb_hid.USB_HID_Detect(StringTable3.Get(461827552), StringTable3.Get(461827547))
			: usb_hid.USB_HID_Detect(StringTable3.Get(461827552), StringTable3.Get(461827547), this.devicePath);
		if (detected)
		{
			this.vendorId = StringTable3.Get(461827552);
			this.productId = StringTable3.Get(461827547);
			this.reportMode = ReportMode.Feature;
			this.Log(StringTable3.Get(461792393));
		}
		else
		{
			this.vendorId = StringTable3.Get(461827578);
			this.productId = StringTable3.Get(461827565);
			this.reportMode = ReportMode.Output;
			this.Log(StringTable3.Get(461792440));
		}
		this.openStatus = this.devicePath == null
			? this.device.USB_HID_Dev_Open(this.vendorId, this.productId)
			: this.device.USB_HID_Dev_Open(this.vendorId, this.productId, this.devicePath);
		// A failed open leaves Enabled and the earlier report sizes unchanged.
		if (this.openStatus != usb_hid.UsbConnectStatus.TARGET_DEVICE_OPENED)
		{
			return false;
		}
		if (this.reportMode == ReportMode.Feature)
		{
			this.reportSize = this.device.Get_FeatureReportSize();
		}
		else
		{
			this.reportSize = this.device.Get_OutputReportSize() - 1;
		}
		// For example, an output report size of 65 gives reportSize 64 and payloadSize 58.
		this.payloadSize = this.reportSize - 5 - 1;
		base.Enabled = true;
		return true;
	}

	public override void Close()
	{
		// The poll loop ends when it sees Enabled false, before the device is closed under it.
		base.Enabled = false;
		if (this.pollTask != null)
		{
			// Waits at most one second for the poll task before the device is closed.
			this.pollTask.Wait(1000);
			this.pollTask = null;
		}
		this.device.USB_HID_Dev_Close();
	}

	public override bool IsReady()
	{
		return true;
	}

	private int GetLastFrameIndex(int length)
	{
		// This is the ceiling of length/payloadSize, minus one. With payloadSize 58, a length of
		// 120 gives (120+57)/58-1 = 2, so frames 0 to 2 are sent; a length of 0 gives -1.
		return (length + this.payloadSize - 1) / this.payloadSize - 1;
	}

	/// <summary>
	/// Packs a 16-bit header: bit 15 is flagA, bit 14 is flagB, bits 13-11 the sequence, bits 10-8
	/// the status, bits 7-4 the last index and bits 3-0 the frame index. Each field is masked, so
	/// higher bits are lost. For example, sequence 2, lastIndex 2 and frameIndex 1 give 0x1021.
	/// </summary>
	private void EncodeHeader(bool flagA, bool flagB, int sequence, int status, int lastIndex, int frameIndex, out int header)
	{
		header = 0;
		if (flagA)
		{
			header |= 32768;
		}
		if (flagB)
		{
			header |= 16384;
		}
		header |= (sequence << 11 & 14336);
		header |= (status << 8 & 1792);
		header |= (lastIndex << 4 & 240);
		header |= (frameIndex & 15);
	}

	/// <summary>
	/// Reverses EncodeHeader, shifting each masked field back down to its plain value.
	/// </summary>
	private void DecodeHeader(int header, out bool flagA, out bool flagB, out int sequence, out int status, out int lastIndex, out int frameIndex)
	{
		if ((header & 32768) != 0)
		{
			flagA = true;
		}
		else
		{
			flagA = false;
		}
		if ((header & 16384) != 0)
		{
			flagB = true;
		}
		else
		{
			flagB = false;
		}
		sequence = ((header & 14336) >> 11);
		status = ((header & 1792) >> 8);
		lastIndex = ((header & 240) >> 4);
		frameIndex = (header & 15);
	}

	/// <summary>
	/// Produces length+6 bytes laid out as [report id][header hi][header lo][length hi][length
	/// lo][payload][CRC]. The checksum covers the header, length and payload but not the report id;
	/// for a 3-byte payload it covers bytes 1 to 7 and is stored at byte 8.
	/// </summary>
	private void BuildFrame(int header, int length, byte[] source, int offset, out byte[] frame)
	{
		frame = new byte[length + 6];
		if (this.reportMode == ReportMode.Feature)
		{
			frame[0] = 3;
		}
		else
		{
			frame[0] = 1;
		}
		frame[1] = (byte)(header >> 8 & 255);
		frame[2] = (byte)(header & 255);
		frame[3] = (byte)(length >> 8 & 255);
		frame[4] = (byte)(length & 255);
		Array.Copy(source, offset, frame, 5, length);
		byte[] array = new byte[length + 4];
		Array.Copy(frame, 1, array, 0, 4 + length);
		frame[5 + length] = Checksum.Compute(array);
	}

	public override bool TryProcess(bool waitForResponse, int timeout)
	{
		this.Log(StringTable3.Get(461778158));
		// Spins until no earlier wait is outstanding before a new command starts.
		while (this.pendingCount > 0)
		{
		}
		int offset = 0;
		// The value from GetCommandCode is used as the number of request bytes still to send.
		int remaining = base.GetCommandCode();
		if (!base.Enabled)
		{
			this.controller.RaiseError(ErrorCode4.DeviceNotConnected, string.Empty);
			return false;
		}
		int lastIndex = this.GetLastFrameIndex(remaining);
		// A zero-length request gives -1 here and sends nothing.
		if (lastIndex < 0)
		{
			return false;
		}
		byte[] frame;
		int header;
		int status = 0;
		// Stale feature reports are read off before the first frame goes out.
		this.DrainFeatureReports();
		for (int frameIndex = 0; frameIndex < lastIndex + 1; frameIndex++)
		{
			// The header is encoded before sequenceNumber advances, so every frame of this command
			// carries the same sequence number and the next command gets the next one.
			this.EncodeHeader(false, false, this.sequenceNumber, status, lastIndex, frameIndex, out header);
			if (lastIndex == frameIndex)
			{
				this.sequenceNumber++;
				this.sequenceNumber %= 7;
			}
			// Each non-final frame carries exactly payloadSize bytes and is followed by a wait,
			// while the final frame carries the remainder.
			if (remaining > this.payloadSize)
			{
				this.BuildFrame(header, this.payloadSize, base.GetRequestBuffer(), offset, out frame);
				offset += this.payloadSize;
				remaining -= this.payloadSize;
				if (this.reportMode == ReportMode.Feature)
				{
					this.Log(StringTable3.Get(461778172) + HexCodec.ToHexString(frame));
					if (!this.device.USB_WriteFeatureReport(ref frame))
					{
						return false;
					}
					this.pendingCount++;
					this.WaitForPending(timeout, this.pendingCount);
				}
				else
				{
					this.Log(StringTable3.Get(461778003) + HexCodec.ToHexString(frame));
					if (!this.device.USB_WriteData(ref frame))
					{
						this.controller.RaiseError(ErrorCode4.CommunicationError, string.Empty);
						return false;
					}
					this.pendingCount++;
					this.WaitForPending(timeout, this.pendingCount);
				}
			}
			else if (this.reportMode == ReportMode.Feature)
			{
				this.BuildFrame(header, remaining, base.GetRequestBuffer(), offset, out frame);
				this.Log(StringTable3.Get(461778853) + HexCodec.ToHexString(frame));
				if (!this.device.USB_WriteFeatureReport(ref frame))
				{
					return false;
				}
				// A single-frame command does not wait after its frame, while a multi-frame
				// command waits after its last frame as well.
				if (lastIndex > 0)
				{
					this.pendingCount++;
					this.WaitForPending(timeout, this.pendingCount);
				}
			}
			else
			{
				this.BuildFrame(header, remaining, base.GetRequestBuffer(), offset, out frame);
				this.Log(StringTable3.Get(461778939) + HexCodec.ToHexString(frame));
				// Only the final output-mode frame is copied into a buffer of reportSize bytes,
				// which pads it with zeros or cuts it to that size.
				byte[] padded = new byte[this.reportSize];
				Array.Copy(frame, 0, padded, 0, Math.Min(frame.Length, padded.Length));
				this.Log(StringTable3.Get(461778764) + HexCodec.ToHexString(padded));
				if (!this.device.USB_WriteData(ref padded))
				{
					return false;
				}
				if (lastIndex > 0)
				{
					this.pendingCount++;
					this.WaitForPending(timeout, this.pendingCount);
				}
			}
		}
		if (waitForResponse)
		{
			// One more wait is added for the reply, and its result becomes the return value.
			this.pendingCount++;
			return this.WaitForPending(timeout, this.pendingCount);
		}
		return true;
	}

	public override bool IsValid(int value)
	{
		return false;
	}

	public bool WaitForPending(int timeout, int threshold)
	{
		// Checks every 50 ms, at most ceil(timeout/50) times, so a timeout of 1000 allows 20
		// checks. A timeout of 0 or less returns false without checking.
		for (int i = 0; i * 50 < timeout; i++)
		{
			if (this.pendingCount < threshold)
			{
				return true;
			}
			HexCodec.Sleep(50);
		}
		return false;
	}

	public void StartPolling()
	{
		// Unwrap makes pollTask complete when the async loop ends, not when it merely starts,
		// which is what Close waits on.
		this.pollTask = Task.Factory.StartNew<Task>(new Func<Task>(this.PollLoopAsync)).Unwrap();
	}

	public void DrainFeatureReports()
	{
		byte[] array = new byte[this.reportSize];
		if (this.reportMode == ReportMode.Feature)
		{
			// In feature mode, reads repeat until the byte after the report id comes back 0, and
			// the reports read are only logged. Output mode reads nothing here.
			do
			{
				array[0] = 3;
				array[1] = 0;
				this.device.USB_ReadFeatureReport(ref array);
				this.Log(StringTable3.Get(461778574) + HexCodec.ToHexString(array));
			}
			while (array[1] != 0);
		}
	}

	public bool ReadResponses(int timeout)
	{
		bool flag = true;
		// The loop polls every 10 ms, and each empty read uses up one of timeout/10 tries, so 1000
		// gives 100 tries. It returns as soon as the first frame arrives.
		int num = timeout / 10;
		byte[] array = new byte[this.reportSize];
		while (num > 0)
		{
			Task.Delay(10).Wait();
			array[0] = 3;
			flag = this.device.USB_ReadFeatureReport(ref array);
			this.Log(StringTable3.Get(461778615) + HexCodec.ToHexString(array));
			if (array[1] != 0 & flag)
			{
				// With the report id dropped, byte 0 is the nonzero marker, bytes 1-2 are the
				// header, bytes 3-4 the big-endian length, then come the payload and the CRC at
				// length+5; a length of 10 needs 16 bytes.
				byte[] array2 = new byte[array.Length - 1];
				Array.Copy(array, 1, array2, 0, array.Length - 1);
				int num2 = ((int)array2[3] << 8) + (int)array2[4];
				// Rejects lengths that would overrun the report.
				if (num2 + 6 > array2.Length)
				{
					this.controller.RaiseError(ErrorCode4.CommunicationError, string.Empty);
					return false;
				}
				byte[] array3 = new byte[num2 + 4];
				Array.Copy(array2, 1, array3, 0, num2 + 4);
				if (array2[num2 + 5] != Checksum.Compute(array3))
				{
					this.controller.RaiseError(ErrorCode4.CommunicationError, ServiceLabels.ServiceLabel27);
					return false;
				}
				// The frame from header to checksum goes to the session, which acknowledges it and
				// reassembles the message; a frame of length 0 is an acknowledgement.
				this.Deliver(array2, 1, num2);
				return true;
			}
			else
			{
				num--;
			}
		}
		// A read window without a report releases one outstanding wait, if there is one.
		if (this.pendingCount > 0)
		{
			this.pendingCount--;
		}
		return false;
	}

	public bool ReadData(int timeout)
	{
		this.Log(StringTable3.Get(461778652));
		int num = timeout;
		int num2;
		// Timeouts under 100 ms still get 100 ten-millisecond steps in the check below.
		if (num >= 100)
		{
			num2 = timeout / 10;
		}
		else
		{
			num2 = 100;
		}
		byte[] array = new byte[this.reportSize];
		while (base.IsEnabled())
		{
			Array.Clear(array, 0, array.Length);
			this.Log(StringTable3.Get(461778683));
			// A failed read reopens the device and leaves the loop, which clears pendingCount and
			// returns false.
			if (!this.device.USB_ReadData(ref array, false, num))
			{
				this.Log(StringTable3.Get(461778461));
				this.device.USB_HID_Dev_Open(this.vendorId, this.productId);
				break;
			}
			this.Log(StringTable3.Get(461778506) + HexCodec.ToHexString(array));
			// When byte 0 is not 6, this sleeps in 10 ms steps until the allowance runs out, and
			// the report is then rejected.
			while (num2 > 0 && array[0] != 6)
			{
				num2--;
				HexCodec.Sleep(10);
			}
			if (array[0] != 6)
			{
				// If the report holds anything other than the text that is removed here, a
				// CommunicationError is raised, and in either case the device is reopened and all
				// waits are cleared.
				if (Encoding.UTF8.GetString(array, 0, array.Length).Replace(StringTable3.Get(461795381), string.Empty) != string.Empty)
				{
					this.controller.RaiseError(ErrorCode4.CommunicationError, string.Empty);
				}
				this.device.USB_HID_Dev_Open(this.vendorId, this.productId);
				this.pendingCount = 0;
				return false;
			}
			// In output mode byte 0 must be 6, bytes 1-2 are the header, bytes 3-4 the length, and
			// the CRC covers bytes 1 to length+4.
			int num3 = ((int)array[3] << 8) + (int)array[4];
			if (num3 + 6 > array.Length)
			{
				this.controller.RaiseError(ErrorCode4.CommunicationError, string.Empty);
				return false;
			}
			byte[] array2 = new byte[num3 + 4];
			Array.Copy(array, 1, array2, 0, num3 + 4);
			if (array[num3 + 5] != Checksum.Compute(array2))
			{
				this.controller.RaiseError(ErrorCode4.CommunicationError, ServiceLabels.ServiceLabel28);
				this.pendingCount = 0;
				return false;
			}
			this.Deliver(array, 1, num3);
			return true;
		}
		this.pendingCount = 0;
		return false;
	}

	/// <summary>
	/// Hands the frame of the given payload length, starting at offset, to the session.
	/// </summary>
	private void Deliver(byte[] report, int offset, int length)
	{
		// Copies length+5 bytes (header, length field, payload, CRC), so a length of 0 gives a
		// 5-byte frame. The handler is read into a local once, so the null check and the call use
		// the same reference.
		byte[] frame = new byte[length + 5];
		Array.Copy(report, offset, frame, 0, frame.Length);
		DeviceSession target = this.session;
		if (target != null)
		{
			target.OnDataReceived(frame);
		}
	}

	public override void SetState(int lastIndex, int frameIndex)
	{
		int num;
		// Sends a frame with no payload whose header carries only the given indices, with sequence
		// and status 0. Unlike TryProcess's last frame, it is written unpadded and without
		// waiting.
		this.EncodeHeader(false, false, 0, 0, lastIndex, frameIndex, out num);
		byte[] array;
		this.BuildFrame(num, 0, base.GetRequestBuffer(), 0, out array);
		if (this.reportMode == ReportMode.Feature)
		{
			this.Log(StringTable3.Get(461777306) + HexCodec.ToHexString(array));
			this.device.USB_WriteFeatureReport(ref array);
			return;
		}
		this.Log(StringTable3.Get(461777306) + HexCodec.ToHexString(array));
		this.device.USB_WriteData(ref array);
	}

	private async Task PollLoopAsync()
	{
		while (base.IsEnabled())
		{
			if (this.reportMode == ReportMode.Feature)
			{
				// Locking this profile keeps each read from overlapping any other code that locks
				// the same instance.
				lock (this)
				{
					this.ReadResponses(1000);
				}
			}
			else
			{
				lock (this)
				{
					this.ReadData(1000);
				}
			}
			await Task.Delay(100);
		}
	}
}
