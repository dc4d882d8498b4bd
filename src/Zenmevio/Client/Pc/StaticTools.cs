/*
 * Resolves log paths against the application data directory and appends timestamped entries to
 * them. LogError flattens an exception into one message before handing it to LogMessage. A shared
 * lock serializes every append made through this class, and IsEmptyDirectory treats a missing
 * directory as empty.
 */
using System;
using System.IO;
using System.Text;

using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc
{
	/// <summary>
	/// 工具方法集。
	/// </summary>
	internal static class StaticTools
	{

		/// <summary>
		/// 获取日志文件的物理路径
		/// </summary>
		/// <param name="path">传入的路径</param>
		/// <returns>日志文件的物理路径</returns>
		public static string GetFullPath(string path)
		{
			// A colon at index 1 marks a drive-rooted path such as C:\x\a.log, which is returned
			// unchanged; a relative one like LiveUpdate\LiveUpdate.log is joined onto
			// ApplicationDataDir.
			if (path.IndexOf (':') == 1)  //绝对路径
			{
				return path;
			}
			
			return Path.Combine (ZenmevioPathInfo.ApplicationDataDir, path);
		} 


		/// <summary>
		/// 记录异常信息。
		/// </summary>
		/// <param name="logFile">日志文件的路径。保存程序运行时输出的日志信息。</param>
		/// <param name="ex">要记录的异常。</param>
		public static void LogError(string logFile, Exception ex)
		{
			if (ex is LiveUpdateException)  
			{
				LiveUpdateException exp =  ex as LiveUpdateException;
				string msg = exp.Message;
				// For a LiveUpdateException, the inner exception's message is appended so the
				// cause is logged beside the wrapper's text; other exceptions log only their own
				// message.
				if (exp.InnerException != null) 
				{
					msg += "   信息：" + exp.InnerException.Message;
				}
				LogMessage (logFile, msg);
			}
			else
			{
				LogMessage (logFile, ex.Message);
			}
		}

		/// <summary>
		/// 记录日志信息。
		/// </summary>
		/// <param name="logFile">日志文件的路径。保存程序运行时输出的日志信息。</param>
		/// <param name="message">要记录的日志文本信息。</param>
		public static void LogMessage(string logFile, string message) 
		{
			if (string.IsNullOrEmpty(logFile)) 
			{
				throw new ArgumentNullException("logFile");
			}
			if (string.IsNullOrEmpty(message))
			{
				// An empty message returns here, before any path resolution or directory creation,
				// whereas an empty log path throws.
				return;
			}
			logFile = GetFullPath (logFile);
			if (!Directory.Exists (Path.GetDirectoryName (logFile)))
			{
				Directory.CreateDirectory (Path.GetDirectoryName (logFile));
			}
			// The lock only orders appends made from this process; each entry is the bracketed
			// local time, a carriage return, then the message and CRLF.
			lock (lockObject) 
			{
				File.AppendAllText (logFile, "[" + System.DateTime.Now.ToString () + "] " + "\r" + message + "\r\n", Encoding.UTF8);
			}
		}

		/// <summary>
		/// 判定目录是否是空目录。
		/// </summary>
		/// <param name="path">目录的绝对路径。</param>
		/// <returns>返回目录是否是一个空目录。</returns>
		public static bool IsEmptyDirectory(string path) 
		{ 
			if (!Directory.Exists (path)) 
			{
                return true;
			}
            return (Directory.GetFiles (path).Length == 0 && Directory.GetDirectories (path).Length == 0);
		} 
		
		private static object lockObject = new object();
	} 
} 
