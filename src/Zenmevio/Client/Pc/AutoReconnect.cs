/*
 * Schedules reconnect attempts as a countdown with random, growing delays, telling UI-thread
 * listeners how much is left through OnTick and when to reconnect through TimeUp. StartTimer
 * registers AdjustInterval with GlobalTimer, and each call of AdjustInterval counts the delay
 * down. The number of scheduled attempts is capped by the maximum passed in, and the count is
 * reset only by StopTimer(true). A network-restored signal cancels any countdown, resets the count
 * and raises TimeUp at once.
 */
using System;
using Zenmevio.Utils;
using WelreTia;
using System.Net.NetworkInformation;

namespace Zenmevio.Client.Pc
{
	public class AutoReconnect : IDisposable
	{
		private volatile bool _timerStarted;
		private volatile int _maxTryTime = 3;
		private volatile int _nextInterval;
		public volatile int _tryCounter;
		private Random _rand = new Random(Environment.TickCount);
		private ZENMEVIONetworkChange _networkMonitor;

		internal AutoReconnect(int maxTryTime)
		{
			_maxTryTime = maxTryTime;
			_networkMonitor = new ZENMEVIONetworkChange();
			_networkMonitor.NetworkAvailabilityChanged += Instance_NetworkAvailabilityChanged;
			_networkMonitor.NetworkRestored += Instance_NetworkRestored;
		}

		private void Instance_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
		{
			if (e.IsAvailable)
			{
				Instance_NetworkRestored(this, EventArgs.Empty);
			}
		}

		private void Instance_NetworkRestored(object sender, EventArgs e)
		{
			// Resetting the attempt count here lets a full set of new attempts be scheduled after
			// the network returns.
			StopTimer(true);
			FuncDispatcher.InvokeEventHandlerInUiThread(this, TimeUp, EventArgs.Empty);
		}

		public event EventHandler<TickEventArgs> OnTick;
		public event EventHandler TimeUp;

		public void StartTimer()
		{
			// Calls while a countdown is running, or after the maximum number of attempts, are
			// ignored.
			if (!_timerStarted && _tryCounter < _maxTryTime)
			{
				_timerStarted = true;
				// The delay is chosen before the counter is raised, so attempt 1 uses the range
				// for case 0, attempt 2 case 1, and so on.
				_nextInterval = NextInterval;
				_tryCounter++;
				GlobalTimer.Register(AdjustInterval, 10);
			}
		}

		public void ConnectNow()
		{
			// Setting 1 makes the next tick decrement it to 0 and raise TimeUp.
			_nextInterval = 1;
		}

		public void StopTimer()
		{
			StopTimer(false);
		}

		public void StopTimer(bool reset)
		{
			GlobalTimer.Unregister(AdjustInterval);
			_timerStarted = false;
			if (reset)
			{
				_tryCounter = 0;
			}
		}

		private void AdjustInterval(object sender, EventArgs e)
		{
			// Starting from 3, successive ticks give OnTick(2), OnTick(1), TimeUp at 0, and at -1
			// the timer stops; until that last tick, _timerStarted stays true.
			if (--_nextInterval >= 0)
			{
				if (_nextInterval == 0)
				{
					if (TimeUp != null)
					{
						FuncDispatcher.InvokeEventHandlerInUiThread(null, TimeUp, EventArgs.Empty);
					}
				}
				else if (OnTick != null)
				{
					FuncDispatcher.InvokeEventHandlerInUiThread(null, OnTick, new TickEventArgs(_nextInterval));
				}
			}
			else
			{
				StopTimer();
			}
		}

		public int NextInterval
		{
			get
			{
				int min, max;
				switch (_tryCounter)
				{
					case 0:
						min = 15;
						max = 45;
						break;
					case 1:
						min = 45;
						max = 75;
						break;
					case 2:
						min = 90;
						max = 150;
						break;
					default:
						min = 180;
						max = 300;
						break;
				}
				// Random.Next excludes the upper bound, so the delays fall in 15–44, 45–74,
				// 90–149, and from the fourth attempt on 180–299.
				return _rand.Next(min, max);
			}
		}

		private bool HasAvaildAbleNetwork()
		{
			return NetworkInterface.GetIsNetworkAvailable();
		}

		#region IDisposable Members

		public void Dispose()
		{
			if (_networkMonitor != null)
			{
				_networkMonitor.Dispose();
				_networkMonitor = null;
			}
		}

		#endregion
	}

	/// <summary>
	/// Carries the number of ticks left before TimeUp.
	/// </summary>
	public class TickEventArgs : EventArgs
	{
		private int _curTick;

		public TickEventArgs()
			: this(0)
		{
		}

		public TickEventArgs(int curTick)
		{
			_curTick = curTick;
		}

		public int CurrentTick
		{
			get { return _curTick; }
		}
	}
}
