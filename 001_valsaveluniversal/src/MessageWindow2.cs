using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// Hidden window on its own STA thread. It forwards message 537 to the registered handlers.
/// </summary>
internal sealed class MessageWindow2 : Form
{
	private static MessageWindow2.MessageHandler messageHandler;
	private static MessageWindow2 instance;
	private IContainer components;
	public delegate void MessageHandler(Message message);
	/// <summary>
	/// Lock-free add: the combine is retried until no other thread replaced the handler in between.
	/// </summary>
	public static void AddMessageHandler(MessageWindow2.MessageHandler handler)
	{
		MessageWindow2.MessageHandler current = MessageWindow2.messageHandler;
		MessageWindow2.MessageHandler previous;
		do
		{
			previous = current;
			MessageWindow2.MessageHandler combined = (MessageWindow2.MessageHandler)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange<MessageWindow2.MessageHandler>(ref MessageWindow2.messageHandler, combined, previous);
		}
		while (current != previous);
	}
	public static void RemoveMessageHandler(MessageWindow2.MessageHandler handler)
	{
		MessageWindow2.MessageHandler current = MessageWindow2.messageHandler;
		MessageWindow2.MessageHandler previous;
		do
		{
			previous = current;
			MessageWindow2.MessageHandler remaining = (MessageWindow2.MessageHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange<MessageWindow2.MessageHandler>(ref MessageWindow2.messageHandler, remaining, previous);
		}
		while (current != previous);
	}
	/// <summary>
	/// A running window is closed first, so at most one instance runs. The thread is a background
	/// thread so it never keeps the process alive.
	/// </summary>
	public static void StartWindowThread()
	{
		if (MessageWindow2.instance != null)
		{
			MessageWindow2.StopWindowThread();
		}
		Thread thread = new Thread(new ThreadStart(MessageWindow2.RunWindow));
		thread.SetApartmentState(ApartmentState.STA);
		thread.IsBackground = true;
		thread.Start();
	}
	/// <summary>
	/// Handlers are cleared before closing, so no callback runs during shutdown. Invoke marshals
	/// the close onto the window's own thread.
	/// </summary>
	public static void StopWindowThread()
	{
		if (MessageWindow2.instance == null)
		{
			return;
		}
		MessageWindow2.messageHandler = null;
		MessageWindow2.instance.Invoke(new MethodInvoker(MessageWindow2.instance.CloseWindow));
	}
	private static void RunWindow()
	{
		Application.Run(new MessageWindow2());
	}
	private void CloseWindow()
	{
		base.Close();
		MessageWindow2.instance = null;
	}
	/// <summary>
	/// Keeps the form invisible while still creating its handle, so it can receive messages. The
	/// instance is published here, not in the constructor.
	/// </summary>
	protected override void SetVisibleCore(bool value)
	{
		if (MessageWindow2.instance == null)
		{
			this.CreateHandle();
		}
		MessageWindow2.instance = this;
		base.SetVisibleCore(false);
	}
	protected override void WndProc(ref Message message)
	{
		// Handlers run on the window thread. A copy of the delegate is taken first, so a
		// concurrent remove cannot null it mid-call.
		if (message.Msg == 537)
		{
			MessageWindow2.MessageHandler handler = MessageWindow2.messageHandler;
			if (handler != null)
			{
				handler(message);
			}
		}
		base.WndProc(ref message);
	}
	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}
	private void InitializeComponent()
	{
		base.SuspendLayout();
		base.AutoScaleDimensions = new SizeF(6f, 13f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.ClientSize = new Size(284, 261);
		base.Name = StringTable3.GetString(461772667);
		base.ResumeLayout(false);
	}
}
