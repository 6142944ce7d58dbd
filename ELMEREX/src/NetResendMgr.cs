/*
 * Keeps a list of packets to resend, a list of packets awaiting a reply and the earliest send
 * time, and drives the network loading mask shown while a Game client waits for a reply.
 * ShowNetMask opens the mask through the UI manager, and GetResponse closes it. Clear replaces
 * both lists and resets the send time to -1.
 */
using System.Collections.Generic;
using TinyNet;


public class NetResendMgr
{
	private static readonly float Max_Resend_Time = 500;

	private static readonly float Tcp_Response_Time = 5;

	private Buffer buffer;
	private TcpProtocol tcp;


	//要重发包列表
	private List<Buffer> AllResendBuffer = new List<Buffer>();
	//等待发送的包列表
	private List<Buffer> AllWaitBuffer = new List<Buffer>();

	//最早一个包的发送时间
	private float Sendtime = -1;

	private System.Action _callback;

	public NetResendMgr(System.Action cb)
	{
		_callback = cb;
	}

	public TcpProtocol TCP 
	{
		set 
		{
			tcp = value;
		}
	}

	public void Clear()
	{
		AllResendBuffer = new List<Buffer>();
		AllWaitBuffer = new List<Buffer>();
		Sendtime = -1;
	}

	public void ShowNetMask()
	{
		UIManager.Instance.ShowNetLoading ();
	}

	public void AddWait(Buffer buff)
	{ 
	}

	public void GetResponse(short pid)
	{
		// A packet id of 0 leaves the mask open.
		if(pid != 0)
		UIManager.Instance.CloseNetLoading();
	}

	public void PrepareResend() 
	{
	}

	public void Resend()
	{
	}
	
	public void UpdateLogic()
	{
	}


	private string DebugWaitBuffer()
	{
		string s = "Waiting Buffer:";
		for (int i = 0; i < AllWaitBuffer.Count; i++)
		{
			Buffer b = AllWaitBuffer[i];
			s += b.pid.ToString() + "  ";
		}
		return s;
	}
}
