/*
 * Runs a session with a USB HID device by exchanging feature reports. A send thread drains
 * pendingMessages and splits each message into 74-byte chunks inside checksummed reports. While a
 * command awaits its reply under a 2 s or 6 s timer, it holds back further sends. A read thread
 * polls reports and rebuilds packets delimited by 0xAA and 0xBB, with 0xCC as the escape byte;
 * each packet is decoded on its own thread into a ResponseMessage or a CommandMessage for the
 * session. status_connect keeps both threads alive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Timers;

internal sealed class UsbHidSession
{
	private readonly String vendorId = "16C0";
	private readonly String productId = "27DD";
	#region USB function
	private DeviceSession2 session;
	private LORBETIX_USB_HID.usb_hid usb_hid;
	/// <summary>
	/// status_connect keeps the send and read loops running. bConnect is true from a successful
	/// open until the device's first chunk starting with 0x66, and until then incoming chunks are
	/// not buffered.
	/// </summary>
	private bool status_connect = false;
	private bool bConnect = false;
	private int iWaitCount = 0;
	private int iSn = -1;
	private MemoryStream readAll;
	private Thread sendThread;
	private Thread readThread;
	private Queue<BaseMessage> pendingMessages = new Queue<BaseMessage>();
	private readonly Object queueLock = new Object();
	#region response timeout
	/// <summary>
	/// At most one command awaits a response at a time; while this is set, ProcessQueue sends
	/// nothing and EnqueueMessage refuses new commands.
	/// </summary>
	private CommandMessage pendingCommand;
	System.Timers.Timer check_cmd_send_timer;

	private System.DateTime lastActDate;
	private System.DateTime sessionOpenedDate;
	private Int32 MaxFeatureLen = 0;

	#endregion
	#region log
	private readonly Boolean log2file = false;
	private StreamWriter logwriter;
	#endregion
	#region Timeout Function
	private readonly Object receivePauseLock = new Object();
	private readonly Object sendPauseLock = new Object();

	private readonly Int32 refreshTime = 20;
	private readonly Int32 refreshWrite = 70;

	#endregion

	/// <summary>
	/// Empty after Connect and the device path after ConnectTo; HandleDeviceEvent uses it to choose
	/// how to re-detect the device.
	/// </summary>
	private string hidpath = "";
	#endregion

	internal UsbHidSession(DeviceSession2 owner)
	{
		this.session = owner;
	}

	internal void WriteLog(String str)
	{
		if (log2file) logwriter.WriteLine(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + str);
	}


	/// <summary>
	/// PauseReceive and PauseSend act as timed sleeps: Monitor.Wait on a lock used only here
	/// returns after ms unless that lock is pulsed.
	/// </summary>
	public void PauseReceive(Int32 ms)
	{
		lock (receivePauseLock)
		{
			System.Threading.Monitor.Wait(receivePauseLock, ms);
		}
	}
	public void PauseSend(Int32 ms)
	{
		lock (sendPauseLock)
		{
			System.Threading.Monitor.Wait(sendPauseLock, ms);
		}
	}

	internal void Connect()
	{
		bConnect = false;
		status_connect = false;

		usb_hid = new LORBETIX_USB_HID.usb_hid();

		usb_hid.Async_mode = true;
		hidpath = "";

		if (!LORBETIX_USB_HID.usb_hid.USB_HID_Detect(vendorId, productId))
		{
			session.StartErrorCodeTask(ErrorCode.INVALID_PROTOCOL, "");
			return;
		}
		if (LORBETIX_USB_HID.usb_hid.USB_HID_Detect(vendorId, productId))
		{
			if (usb_hid.USB_HID_Dev_Open(vendorId, productId) ==
			    LORBETIX_USB_HID.usb_hid.UsbConnectStatus.TARGET_DEVICE_OPENED) // 连接成功
			{
				if (log2file)
				{
					if (!File.Exists("lorbetixLog.txt"))
					{
						logwriter = new StreamWriter("lorbetixLog.txt");
					}
					else
					{
						logwriter = File.AppendText("lorbetixLog.txt");
					}

					logwriter.AutoFlush = true;
				}
				this.status_connect = true;
				this.bConnect = true;
				lastActDate = System.DateTime.Now.Subtract(new TimeSpan(0, 0, 1));
				this.lastSendDate = System.DateTime.Now.Subtract(new TimeSpan(0, 0, 1));
				// MaxFeatureLen must be set before OpenSession starts ReadLoop, which sizes its
				// buffer from it.
				this.MaxFeatureLen = usb_hid.Get_FeatureReportSize();
				bConnect = true;
				OpenSession();
				return;
			}
		}
		Disconnect();
		session.SetLinkMode(ConnectionState.Disconnected);
		session.StartErrorCodeTask(ErrorCode.FAIL_TO_START_USB, "");
	}

	internal void ConnectTo(String hidpath)
	{
		bConnect = false;
		status_connect = false;

		usb_hid = new LORBETIX_USB_HID.usb_hid();

		usb_hid.Async_mode = true;

		// The four characters after "VID" plus one separator are taken as the ID, so
		// "VID_16C0&PID_27DD" gives "16C0" and "27DD". They are then compared with the class's IDs
		// ignoring case.
		String head = hidpath.Substring(hidpath.IndexOf("VID")+4,4);
		String tail = hidpath.Substring(hidpath.IndexOf("PID") + 4, 4);

		this.hidpath = hidpath;

		if (!LORBETIX_USB_HID.usb_hid.USB_HID_Detect(vendorId, productId))
		{
			session.StartErrorCodeTask(ErrorCode.INVALID_PROTOCOL, "");
			return;
		}
		if (LORBETIX_USB_HID.usb_hid.USB_HID_Detect(vendorId, productId) &&
			head.Equals(vendorId, StringComparison.OrdinalIgnoreCase) && 
			tail.Equals(productId, StringComparison.OrdinalIgnoreCase) && 
			usb_hid.USB_HID_Dev_Open(vendorId, productId,hidpath) == LORBETIX_USB_HID.usb_hid.UsbConnectStatus.TARGET_DEVICE_OPENED) // 连接成功
		{
			if (log2file)
			{
				if (!File.Exists("lorbetixLog.txt"))
				{
					logwriter = new StreamWriter("lorbetixLog.txt");
				}
				else
				{
					logwriter = File.AppendText("lorbetixLog.txt");
				}

				logwriter.AutoFlush = true;
			}
			this.status_connect = true;
			this.bConnect = true;
			lastActDate = System.DateTime.Now.Subtract(new TimeSpan(0, 0, 1));
			this.lastSendDate = System.DateTime.Now.Subtract(new TimeSpan(0, 0, 1));
			this.MaxFeatureLen = usb_hid.Get_FeatureReportSize();
			bConnect = true;
			OpenSession();
			return;
		}
		Disconnect();
		session.SetLinkMode(ConnectionState.Disconnected);
		session.StartErrorCodeTask(ErrorCode.FAIL_TO_START_USB, "");
	}

	/// <summary>
	/// The threads start before the open frame is written so that its reply can be read and
	/// dispatched. If the write fails, status_connect is cleared first, so both loops exit and
	/// Disconnect raises no shutdown task.
	/// </summary>
	private void OpenSession()
	{
		iWaitCount = 0;
		iSn = -1;
		readAll = new MemoryStream();
		StartSendThread();
		StartReadThread();
		try
		{
			MessageWindow2.StartWindowThread();
			MessageWindow2.AddMessageHandler(new MessageWindow2.MessageHandler(HandleDeviceEvent));
		}
		catch (Exception)
		{
		}


		// Written directly rather than queued, so it never waits behind pendingCommand.
		if (!WriteFrame(PacketEncoder.EncodeText("00ff0820110008000000080378900300"))) // open
		{
			status_connect = false;
			Disconnect();
			session.StartErrorCodeTask(ErrorCode.INVALID_PROTOCOL, "");
			return;
		}

		StartResponseTimer();

		this.sessionOpenedDate = System.DateTime.Now;
	}

	private void StartSendThread()
	{
		sendThread = new Thread(ProcessQueue);
		sendThread.Start();
	}

	private void StartReadThread()
	{
		readThread = new Thread(ReadLoop);
		readThread.Start();
	}

	internal bool EnqueueMessage(BaseMessage request)
	{
		// Refusal applies only when the exact type is CommandMessage; other messages queue even
		// while a command is pending. Pulse wakes ProcessQueue if it is waiting.
		if ((pendingCommand != null) && (request.GetType() == typeof(CommandMessage)))
		{
			return false;
		}
		lock (queueLock)
		{
			pendingMessages.Enqueue(request);
			System.Threading.Monitor.Pulse(queueLock);
		}
		return true;
	}

	private bool WriteFrame(Byte[] data)
	{
		Byte[] f;
		Int32 i, j, k, l;
		// Chunk count, kept in one byte: 100 bytes gives 2 chunks, of 74 and 26 bytes.
		Byte bao = (Byte)Math.Ceiling(data.Length / 74.00);
		Byte xiao = 0;
		for (i = 0; i < data.Length; i += 74)
		{
			TimeSpan ts = System.DateTime.Now - this.lastSendDate;
			// Spaces report writes refreshWrite ms apart, using the Milliseconds component of the
			// time elapsed since the last write.
			if (ts.Milliseconds < refreshWrite)
			{
				PauseSend(refreshWrite - ts.Milliseconds);
			}
			if (i + 74 >= data.Length)
			{
				j = data.Length - i;
			}
			else j = 74;

			#region pack hid package

			// Report layout: byte 1 is 0xB3 and byte 2 is 0x00 (incoming reports carry 0x01). Byte
			// 3 is the chunk count, byte 4 the 1-based chunk index and byte 5 the payload length.
			// The payload follows, then one checksum byte over bytes 1 to 5+j, so MaxFeatureLen
			// must be at least 7+j.
			f = new Byte[MaxFeatureLen];
			f[0] = 0x00;
			f[1] = 0xb3;
			f[2] = 0x00;
			f[3] = bao;
			f[4] = (Byte)(xiao + 1);
			f[5] = Convert.ToByte(j);

			for (k = 0; k < j; k++)
			{
				f[6 + k] = data[i + k];
			}

			Byte[] sb = new Byte[5 + j];

			for (l = 0; l < sb.Length; l++)
			{
				sb[l] = f[l + 1];
			}
			f[6 + j] = Checksum3.Compute(sb);
			++xiao;
			#endregion


			this.WriteLog("send usb hid:" + BitConverter.ToString(f).Replace("-", String.Empty));

			Boolean sendresult = usb_hid.USB_WriteFeatureReport(ref f);
			lastSendDate = System.DateTime.Now;

			if (sendresult)
			{
				WriteLog("success:");
			}
			else
			{
				WriteLog("");
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Exceptions are swallowed and WriteFrame's result is not checked, so a command becomes
	/// pending and its timer starts whether or not its reports were written.
	/// </summary>
	private void SendMessage(BaseMessage request)
	{
		try
		{

			byte[] packet = request.BuildPayload();
			SendPacket(packet);
			if (request.GetType() == typeof(CommandMessage))
			{

				pendingCommand = (CommandMessage)request;
				StartResponseTimer();
			}
		}
		catch
		{ }
	}

	private void SendPacket(Byte[] message)
	{

		this.WriteLog("send:"+BitConverter.ToString(message).Replace("-", String.Empty));
		WriteFrame(message);
	}

	private void OnChunkReceived(Byte[] chunk)
	{
		this.WriteLog("read:"+BitConverter.ToString(chunk).Replace("-", String.Empty));

		// Until a chunk starting with 0x66 arrives, chunks are dropped. That chunk ends the wait
		// and calls session.StartRebootTask instead of being buffered.
		if (bConnect)
		{
			if (chunk[0] == 0x66)
			{
				bConnect = false;
				session.StartRebootTask();
				return;
			}
		}
		else
		{
			readAll.Write(chunk, 0, chunk.Length);
			Byte[] allByte = readAll.ToArray();
			// Each pass extracts at most one packet and needs at least seven buffered bytes to
			// search; bytes without a valid end marker stay for the next chunk.
			while (allByte != null && allByte.Length >= 7)
			{
				#region find match data
				Int32 i;
				for (i = 0; i < allByte.Length; i++)
				{
					if (allByte[i]==0xaa) break;
				}
				//throw data before start packet
				if (i > 0)
				{
					readAll = new MemoryStream();
					readAll.Write(allByte, i, allByte.Length - i);
					allByte = readAll.ToArray();
				}
				Boolean ok = false;
				for (i = 0; i < allByte.Length; i++)
				{
					if (allByte[i]==0xbb)
					{
						Int32 num0 = 0;
						// An odd count of 0xCC bytes before this 0xBB means the last 0xCC escapes
						// it. So CC BB is data, while CC CC BB is an escaped 0xCC followed by a
						// real end marker.
						for (Int32 j = i - 1; j >=0; j--)
						{
							if (allByte[j]!=0xcc)
							{
								break;
							}
							num0++;
						}
						//if 0 , 2, 4 .. is success
						if (num0 % 2 == 0)
						{
							PacketHandoff handoff = new PacketHandoff();
							handoff.Owner = this;
							ok = true;
							handoff.Packet = new Byte[i + 1];
							Array.Copy(allByte, 0, handoff.Packet, 0, handoff.Packet.Length);
							// Each packet is decoded on a separate thread, so packets may be
							// handled out of arrival order; bytes after the end marker are kept
							// for the next pass.
							new Thread(handoff.Process).Start();
							readAll = new MemoryStream();
							if (allByte.Length == handoff.Packet.Length)
							{
								allByte = null;
								break;
							}
							readAll.Write(allByte, handoff.Packet.Length, allByte.Length - handoff.Packet.Length);
							allByte = readAll.ToArray();
							break;
						}
					}
				}
				if (!ok) break;
				#endregion
			}
		}
	}

	private void ProcessPacket(Byte[] packet)
	{
		this.WriteLog("go to handle reponse:"+BitConverter.ToString(packet).Replace("-",String.Empty));
		MemoryStream ms = new MemoryStream();
		Int32 p;
		Byte[] frame;
		Byte request;
		// Unescapes the packet: bare 0xAA and 0xBB are dropped and 0xCC makes the next byte
		// literal, so an escaped marker survives.
		for (p = 0; p < packet.Length; p++)
		{
			if (packet[p] != 0xaa && packet[p] != 0xbb)
			{
				if (packet[p] == 0xcc)
				{
					p = p + 1;
					ms.WriteByte(packet[p]);
				}
				else ms.WriteByte(packet[p]);
			}
		}
		frame = ms.ToArray();
		request = 0;

		if (frame.Length >= 4)
		{
			// Status frames are three bytes plus a checksum of them; anything past the fourth byte
			// is cut off.
			if (frame[0] == 0xf1)
			{
				Byte[] header = new Byte[3];
				Array.Copy(frame, 0, header, 0, header.Length);

				if (Checksum3.Compute(header) != frame[header.Length])
				{
					request = 0xfe;
				}
				//packet length is 4
				Byte[] trimmed = new Byte[4];
				Array.Copy(frame, 0, trimmed, 0, trimmed.Length);
				frame = trimmed;
			}else if(frame.Length>=5)
			{
				Int32 leng = (frame[2] & 0xff) << 8 | (frame[3] & 0xff);
				if (frame.Length >= (5 + leng))
				{
					Byte[] body = new Byte[4 + leng];
					Array.Copy(frame, 0, body, 0, body.Length);

					if (Checksum3.Compute(body) != frame[body.Length])
					{
						request = 0xfe;
					}

					Byte[] trimmed = new Byte[5 + leng];
					Array.Copy(frame, 0, trimmed, 0, trimmed.Length);
					frame = trimmed;
				}
				else
				{
					request = 0xfd;
				}
			}
			else
			{
				request = 0xfd;
			}
		}
		else
		{
			request = 0xfd;
		}

		// request stays 0 for a well-formed frame; frames marked 0xFD (too short) or 0xFE
		// (checksum mismatch) are dropped without notice.
		if (request != 0xfd && request != 0xfe)
		{
			Byte op = frame[0];
			if (op == 0xf1)
			{
				session.HandleResponse(new ResponseMessage(frame[1], frame[2]));
			}
			else
			{
				try
				{
					Byte[] inputData = new Byte[(frame[2] & 0xff) << 8 | (frame[3] & 0xff)];
					Array.Copy(frame, 4, inputData, 0, inputData.Length);
					// Bit 0x40 of the second byte marks encrypted data, which is decrypted with
					// the session's device ID as a hex key.
					if ((frame[1]&0x40)==0x40)
					{
						byte[] padded = TripleDesCipher.DesDecrypt(inputData, DataCodec.HexToBytes(session.GetDeviceId()));
						if (padded.Length == 0)
						{
							return;
						}
						// The last byte counts the padding bytes before it, so pad_value+1 bytes
						// are removed: 16 bytes ending in 03 leave 12. An empty result, or a
						// pad_value at least the length, drops the frame.
						byte pad_value = padded[padded.Length - 1];
						if (pad_value >= padded.Length)
						{
							return;
						}
						byte[] unpadded = new byte[padded.Length - pad_value - 1];
						Array.Copy(padded, 0, unpadded, 0, unpadded.Length);
						inputData = unpadded;
					}

					session.QueueFrame(new CommandMessage(frame[0], frame[1], inputData));
				}
				catch
				{ }
			}
		}
	}
	#region check exist timer
	internal void OnResponseTimeout(object sender, ElapsedEventArgs e)
	{
		StopResponseTimer();
		ClearPending();
		session.StartErrorCodeTask(ErrorCode.COMM_ERROR, ClientLabels.ClientLabel65);
	}
	internal byte GetActiveCommandId()
	{
		if (pendingCommand != null)
		{
			return pendingCommand.Command;
		}
		return 0;
	}

	//if pinpad alive will reset
	internal void ClearPendingIfMatch(ResponseMessage status)
	{
		if (pendingCommand != null)
		{
			if (status.Command == pendingCommand.Command)
			{
				ClearPending();
			}
		}
	}

	//if didn't reset , will throw transmission fail
	private void StartResponseTimer()
	{
		// Any earlier timer is cancelled first. A new one starts only while a command is pending,
		// lasting 2000 ms, or 6000 ms when CommandMessage.ExtendedTimeout is set;
		// OnResponseTimeout stops it on its first firing.
		StopResponseTimer();
		if (pendingCommand!=null) {
			//card read timeout
			Int32 timeout=2000;
			if (CommandMessage.ExtendedTimeout) {
				timeout=timeout*3;
			}
			check_cmd_send_timer=new System.Timers.Timer(timeout);
			check_cmd_send_timer.Elapsed += new System.Timers.ElapsedEventHandler(OnResponseTimeout);
			check_cmd_send_timer.Enabled=true;
		}
	}
	//send command will reset
	private void StopResponseTimer()
	{
		try
		{
			if (check_cmd_send_timer != null)
			{
				check_cmd_send_timer.Elapsed -= new System.Timers.ElapsedEventHandler(OnResponseTimeout);
				check_cmd_send_timer.Enabled = false;
				check_cmd_send_timer = null;
			}
		}
		catch
		{}
	}
	//cmd is fail, will reset
	internal void ClearPending()
	{
		pendingCommand = null;
		StopResponseTimer();
		lock (queueLock)
		{
			System.Threading.Monitor.Pulse(queueLock);
		}
	}
	#endregion
	/// <summary>
	/// Needs usb_hid from Connect or ConnectTo. The shutdown task runs only if the session was live
	/// when this began. Pulse wakes the sender so it sees status_connect false and exits, letting
	/// Join return; calling this from the send thread would wait on itself. The read thread is not
	/// joined and ends after its current read.
	/// </summary>
	internal void Disconnect()
	{

		if (log2file) logwriter.Close();

		Boolean flag = status_connect;

		usb_hid.USB_HID_Dev_Close();
		status_connect = false;

		lock (queueLock)
		{
			System.Threading.Monitor.Pulse(queueLock);
		}
		try
		{
			MessageWindow2.StopWindowThread();
		}
		catch (Exception)
		{
		}

		if (sendThread != null)
		{
			sendThread.Join();
			sendThread = null;
		}
		if (readThread != null)
		{
			readThread = null;
		}
		pendingMessages.Clear();
		pendingCommand = null;
		if (flag) session.StartShutdownTask();
	}

	/// <summary>
	/// Runs on any device-change message and re-detects the device, by VID and PID after Connect or
	/// by the stored path after ConnectTo; it disconnects only when the device is gone.
	/// </summary>
	internal void HandleDeviceEvent(Message message)
	{

		this.WriteLog("usb device event");

		if (this.hidpath.Equals(String.Empty, StringComparison.OrdinalIgnoreCase))
		{
			if (!LORBETIX_USB_HID.usb_hid.USB_HID_Detect(vendorId, productId))
			{
				this.WriteLog("device disconnect in event");
				Disconnect();
			}
			else
			{
				this.WriteLog("device connect in event");
			}
		}
		else
		{
			if (!LORBETIX_USB_HID.usb_hid.USB_HID_Detect(vendorId, productId, this.hidpath))
			{
				this.WriteLog("device disconnect in event");
				Disconnect();
			}
			else
			{
				this.WriteLog("device connect in event");
			}
		}
	}

	/// <summary>
	/// Waits while the queue is empty or a command awaits its reply, so one command is in flight at
	/// a time and later messages keep their order. Each message is dequeued under the lock but sent
	/// outside it.
	/// </summary>
	private void ProcessQueue()
	{
		while (status_connect)
		{
			lock (queueLock)
			{
				while ((pendingMessages.Count <= 0 || pendingCommand != null) && status_connect)
				{
					System.Threading.Monitor.Wait(queueLock);
				}
			}
			if (status_connect)
			{
				BaseMessage next;
				lock (queueLock)
				{
					next = pendingMessages.Dequeue();
				}
				SendMessage(next);
			}
		}
	}

	private void ReadLoop()
	{
		Byte[] buf = new Byte[MaxFeatureLen];
		Int32 i, j, k, l;
		while(status_connect)
		{
			if (!usb_hid.USB_ReadFeatureReport(ref buf))
			{
				for (Int32 p = 0; p < MaxFeatureLen; p++)
				{
					buf[p] = 0;
				}
				PauseReceive(refreshTime);
			}
			else
			{
				// Accepts only reports with 0xB3 and 0x01 in bytes 1-2 whose payload length in
				// byte 5 fits the buffer along with its checksum byte. The checksum is computed as
				// in WriteFrame but only logged, so a mismatch still passes the payload on.
				if (buf[1]==0xb3 && buf[2]==0x01 && buf.Length > 6 + buf[5])
				{
					//receive pass
					this.WriteLog("receive:"+BitConverter.ToString(buf).Replace("-",String.Empty));
					Byte hid05 = buf[5];
					Byte[] recv = new Byte[hid05];
					for (i = 0; i < hid05; i++)
					{
						recv[i] = buf[i + 6];
					}
					Byte[] buf04 = new Byte[5 + hid05];
					for (j = 0; j < buf04.Length; j++)
					{
						buf04[j] = buf[j + 1];
					}
					Byte xorval = Checksum3.Compute(buf04);
					if (xorval == buf[6 + hid05])
					{
						this.WriteLog("check xor pass:" + xorval);
					}
					else
					{
						this.WriteLog("check xor fail:" + xorval);
					}
					for (k = 0; k < MaxFeatureLen; k++)
					{
						buf[k] = 0;
					}
					this.lastActDate = System.DateTime.Now;
					OnChunkReceived(recv);
				}
				else
				{
					for (l = 0; l < MaxFeatureLen; l++)
					{
						buf[l] = 0;
					}
					PauseReceive(refreshTime);
				}
			}
		}

	}

	private DateTime lastSendDate = new DateTime();

	private sealed class PacketHandoff
	{
		public byte[] Packet;
		public UsbHidSession Owner;
		public PacketHandoff()
		{ }

		public void Process()
		{
			Owner.ProcessPacket(Packet);
		}
	}
}
