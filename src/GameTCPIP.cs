/*
 * Runs a background thread that opens a TCP connection, reads newline-terminated lines and hands
 * each line and each connection event to Delegate on the main thread through taskFactory
 * coroutines. Initialize stores the endpoint and schedules a hello every 3 seconds, and
 * StartProcess then starts the worker. Send writes directly while a writer exists and otherwise
 * queues the raw line, and the queue is flushed after the first successful connect. Subclasses
 * number outgoing lines through ConvertRawToSend and filter repeated incoming lines through
 * ReconnectID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using SpicyPixel.Threading;
using SpicyPixel.Threading.Tasks;

public abstract class GameTCPIP : ConcurrentBehaviour
{
	public GameTCPIPDelegate Delegate;

	private int ReconnectCount = 0;
	private int msec_timeout = 20000;
	private bool sendHellowEnable = false ;

	private bool isConnect = false;
	private bool CanReconnect = false;
	private StreamWriter writer;
	private StreamReader reader;
	private Thread thread;
	private string ip;
	private int Port;
	private bool stop;
	private int abortCount;
	public int ReconnectLimit = 50;
	private List<string> unconnectedSendList = new List<string>();
	public List<string> UnconnectedSendList { get { return unconnectedSendList; } }
	private List<string> recvs = new List<string> ();
	private List<string> sends = new List<string> ();
	private double recved_reconnect_id = -1;
	private object lockobj = new object ();

	private bool firstConnect = true;

	/// <summary>
	/// Must run before StartProcess, because the worker connects to ip and Port. The hello starts
	/// after 3 seconds, repeats every 3 seconds, and is dropped by SendHello while not connected or
	/// not focused.
	/// </summary>
	public virtual void Initialize(string host, int port) {
		ip = host;
		Port = port;

		InvokeRepeating("SendHello", 3f, 3f);
	}

	/// <summary>
	/// Only one worker is created; a call while one exists just clears stop.
	/// </summary>
	public void StartProcess()
	{
		stop = false;
		if(thread == null)
		{
			thread = new Thread(new ThreadStart(ThreadWork));
			thread.Start();
		}
	}
	
	/// <summary>
	/// Disposing the reader makes the blocking ReadLine throw, and with CanReconnect cleared the
	/// catch in ConnectAndRead takes the stopping branch instead of reconnecting.
	/// </summary>
	public void StopProcess()
	{
		CanReconnect = false;
		stop = true;
		if(thread != null)
		{
			reader?.Dispose(); // .NET has no Thread.Abort: closing the stream ends the blocking read
			thread = null;
		}
	}

	public bool IsProcessing()
	{
		return !stop;
	}
	
	void OnDestroy()
	{
		if(thread != null)
		{
			stop = true;
			reader?.Dispose(); // .NET has no Thread.Abort: closing the stream ends the blocking read
			thread = null;
		}
	}

	/// <summary>
	/// StartConnect fires only on the first run. Each ConnectAndRead call returns after a dropped
	/// connection and is retried after a 2-second pause until stop is set.
	/// </summary>
	void ThreadWork()
	{
		if (firstConnect) {
			taskFactory.StartNew (StartConnectOnMain ());
		}
		firstConnect = false;
		try
		{
			while(true)
			{
				if(stop) break;
				ConnectAndRead();
				Thread.Sleep(2000);
			}
		}
		catch(System.Threading.ThreadAbortException)
		{
			
		}
		
		// abortCount is never reset, so the sixth exit of the loop stops the worker for good;
		// until then, a non-stopped exit re-enters ThreadWork.
		if(++abortCount > 5)
		{
			stop = true;
		}
		
		if(stop)
		{
			thread = null;
		}
		else
		{
			ThreadWork();
		}
	}

	protected virtual string SendHellowString() {
		return "hello" ;
	}


	void SendHello() {
		if( !sendHellowEnable ) {
			return;
		}
		Send( SendHellowString() ) ;
	}
	
	/// <summary>
	/// TCP送信
	/// </summary>
	/// <param name="s">String.</param>
	public virtual void Send(string s, bool add_list = true)
	{
		// Under the lock, non-hello tracked lines are numbered by ConvertRawToSend with the
		// current sends.Count; for example, the fourth tracked line gets count 3. While
		// disconnected, the raw text is queued and later flushed unconverted. Errors are
		// swallowed.
		string send_s = s ;
		try {
			lock(lockobj) {
				if( add_list && SendHellowString() != s ) {
					send_s = ConvertRawToSend(s, sends.Count) ;
				}

				if(writer != null)
				{
					writer.Write(send_s + "\n");
				}
				else
				{
					unconnectedSendList.Add(s);
				}
			} // lockobj
		}
		catch(System.Exception) { 
		}
		// Recorded whether or not the write succeeded, so that ResendAll can replay it; replays
		// pass add_list false, which avoids renumbering and duplicate entries.
		if( add_list && SendHellowString() != s ) {
			sends.Add( send_s ) ;
		}
	}

	public void ResendAll() {
		for(int i = 0;i < sends.Count;i++) {
			Send(sends[i], false) ;
		}
	}
	
	/// <summary>
	/// Lines with an ID of 0 or more pass only if the ID is strictly greater than the last accepted
	/// one. After 3 is accepted, a repeat of 3 is dropped and 4 passes. Lines with ID -1 pass
	/// unfiltered.
	/// </summary>
	void recv(string recvText)
	{
		int reconnect_id = ReconnectID( recvText ) ;

		// 「相手からの確認した対戦の申し出情報」であること
		if( reconnect_id > -1 ) {
			if( ReconnectID( recvText ) > recved_reconnect_id + 0.5f ) {
				Delegate.DidReceiveLine( recvText );
				recvs.Add( recvText );
				recved_reconnect_id = reconnect_id ;
			}
		}
		else {
			Delegate.DidReceiveLine( recvText );
		}
	}
	
	public bool IsConnect()
	{
		return isConnect;
	}
	
	/// <summary>
	/// Each attempt counts toward ReconnectCount, and a successful connect resets it. The first
	/// success fires DidConnect and flushes the queue; later successes fire DidReconnect.
	/// </summary>
	void ConnectAndRead()
	{
		using (TcpClient client = new TcpClient())
		{
			try
			{
				isConnect = sendHellowEnable = false;
				ReconnectCount++;
				client.ReceiveTimeout = client.SendTimeout = msec_timeout;
				client.Connect(ip, Port);
				if (!client.Connected)
				{
					throw new Exception();
				}
				isConnect = sendHellowEnable = true;
				ReconnectCount = 0;

				NetworkStream ns = client.GetStream();
				reader = new StreamReader(ns);
				writer = new StreamWriter(ns);
				writer.AutoFlush = true;

				if(CanReconnect)
				{
					taskFactory.StartNew(DidReconnectOnMain());
				}
				else
				{
					taskFactory.StartNew(DidConnectOnMain());
					for(int i = 0;i < unconnectedSendList.Count;++i)
					{
						Send(unconnectedSendList[i], false);
					}
				}
				CanReconnect = true;
				unconnectedSendList = new List<string>();
				
				while(true)
				{
					string line = reader.ReadLine();
					if (!string.IsNullOrEmpty(line))
					{
						// The worker waits until the main thread has handled the line, so lines
						// are delivered in arrival order.
						Task.WaitAll(taskFactory.StartNew(recvOnMain(line)));

						if(stop) {
							throw new Exception();
						}
					}
					else if(!client.Connected || stop)
					{
						throw new Exception();
					}
				}
			}
			catch (System.Exception)
			{
				// ReconnectCount is at least 1 here, so a ReconnectLimit of 50 allows 49
				// consecutive failed retries. isConnect tells whether this attempt had connected,
				// which decides between DidDisconnect and DidFailFirstConnect.
				if(CanReconnect && ReconnectCount < ReconnectLimit)
				{
					taskFactory.StartNew(WillReconnectOnMain());
				}
				else
				{
					stop = true;
					if(isConnect) {
						taskFactory.StartNew(DidDisconnectOnMain());
					}
					else {
						taskFactory.StartNew(DidFailFirstConnectOnMain());
					}
				}
				isConnect = sendHellowEnable = false;
				writer = null;
				reader = null;
			}
		}
	}

	/// <summary>
	/// Each wrapper exists so that the delegate call runs on the main thread through taskFactory;
	/// the yield makes the method an iterator.
	/// </summary>
	IEnumerator DidConnectOnMain ()
	{
		Delegate.DidConnect ();
		yield return null;
	}

	IEnumerator WillReconnectOnMain ()
	{
		Delegate.WillReconnect ();
		yield return null;
	}

	IEnumerator DidReconnectOnMain ()
	{
		Delegate.DidReconnect ();
		yield return null;
	}
	
	IEnumerator StartConnectOnMain ()
	{
		Delegate.StartConnect();
		yield return null;
	}
	
	IEnumerator DidDisconnectOnMain ()
	{
		Delegate.DidDisconnect ();
		yield return null;
	}

	IEnumerator DidFailFirstConnectOnMain ()
	{
		Delegate.DidFailFirstConnect ();
		yield return null;
	}
	
	IEnumerator recvOnMain (string line)
	{
		recv (line);
		yield return null;
	}

	/// <summary>
	/// Hello sending pauses while the application is unfocused; the next connect also re-enables
	/// it.
	/// </summary>
	void OnApplicationFocus(bool focus) {
		sendHellowEnable = focus ;
	}
	
	/// <summary>
	/// Returns the incoming line's sequence number, or -1 to skip filtering.
	/// </summary>
	protected abstract int ReconnectID( string s ) ;
	
	protected abstract string ConvertRawToSend(string s, int count) ;
}
