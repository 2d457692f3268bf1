/*
 * Runs a callback once after a delay on a new background thread. Start stores a fresh WaiterArgs
 * and spawns a thread that sleeps, checks StatusFlag again and then calls the handler. Stop clears
 * the flag and aborts the thread. While a timer is pending, Start is ignored, so restarting needs
 * Stop first.
 */
using System;
using System.Threading;

internal sealed class WaiterArgs
{
	public int TimeoutMilliseconds;
	public bool StatusFlag;
	public object[] Arguments;
	public TargetJobHandle Handler;

	public WaiterArgs(int timeoutMs, bool statusFlag, TargetJobHandle handler, object[] args)
	{
		this.TimeoutMilliseconds = timeoutMs;
		this.StatusFlag = statusFlag;
		this.Handler = handler;
		this.Arguments = args;
	}
}

public delegate void TargetJobHandle(params object[] args);

public sealed class TimedJob
{
	private WaiterArgs currentArgs;
	private Thread process;

	public TimedJob()
	{
	}

	public bool IsAlive
	{
		get
		{
			if (currentArgs == null)
			{
				return false;
			}
			return currentArgs.StatusFlag;
		}
	}

	public void Start(TargetJobHandle target, int timeoutMilliseconds, params object[] args)
	{
		// A pending timer is kept; this call neither replaces nor extends it.
		if ((currentArgs != null) && (currentArgs.StatusFlag == true))
		{
			return;
		}

		if (target == null)
		{
			throw new Exception("Target handler is null!");
		}

		currentArgs = new WaiterArgs(timeoutMilliseconds, true, target, args);
		process = new Thread(Waiter);
		process.Start(currentArgs);
	}

	public void Stop()
	{
		if (currentArgs != null)
		{
			currentArgs.StatusFlag = false;
		}
		if ((process != null) && (process.IsAlive == true))
		{
			try { process.Abort(); }
			catch { }
		}
	}

	private void Waiter(object args)
	{
		try
		{
			WaiterArgs wargs = (WaiterArgs)args;

			if (wargs.StatusFlag == false)
			{
				return;
			}

			// A zero delay calls the handler at once, on the worker thread.
			if (wargs.TimeoutMilliseconds == 0)
			{
				wargs.StatusFlag = false;
				wargs.Handler(wargs.Arguments);
				return;
			}

			Thread.Sleep(wargs.TimeoutMilliseconds);
			
			// A Stop during the sleep cleared the flag, so the handler is skipped.
			if (wargs.StatusFlag == false)
			{
				return;
			}

			wargs.StatusFlag = false;
			wargs.Handler(wargs.Arguments);
		}
		catch (ThreadAbortException) {}
		catch { }
	}
}
