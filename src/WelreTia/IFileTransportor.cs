/*
 * One file transfer: start, stop, pause and resume it, read its state and rate, and get block,
 * failure and completion events.
 */
using System;
using WelreTia.P2P;

namespace WelreTia
{
	public interface IFileTransportor
	{
		event EventHandler<BlockTranEventArgs> BlockTransported;
		event EventHandler<TranFailedEventArgs> TransportFailed;
		event EventHandler TransportCompleted;

		P2P.FileTransportor.TransportingFile TargetFile { get; set; }
		TransportState State { get; }
		void Start();
		void Stop();
		int Rate { get; }
		void Resume();
		void Pause();

	}
}
