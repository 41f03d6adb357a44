/*
 * Appends one time-stamped line per call to the configured log file or one beside the program,
 * creating it when absent; the static lock stops threads of one process interleaving lines, and
 * WriteLog only forwards.
 */
using System;
using System.Configuration;
using System.IO;

namespace RaldeFen.Common
{
	/// <summary>
	/// 日志类：在日志文件（appSettings的"logfile"，未设时为程序目录下的RaldeFen.CRM.log）中追加带时间的一行
	/// </summary>
	public class LogService
	{
		private static object m_Lock=new object();

		public static void Write(string Message)
		{
			string path=ConfigurationSettings.AppSettings["logfile"];
			if(path==null || path=="")
			{
				path=Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"RaldeFen.CRM.log");
			}
			lock(m_Lock)
			{
				File.AppendAllText(path,DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")+" "+Message+Environment.NewLine);
			}
		}

		public static void WriteLog(string Message)
		{
			Write(Message);
		}
	}
}
