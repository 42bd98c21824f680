using System;

namespace NetEngine
{
	/// <summary>
	/// Writes the net engine's log lines for a given type; LogUtils.setLogger installs one.
	/// </summary>
	public interface ILogHelper
	{
		void WriteDebugLog(Type t, Exception ex);
		void WriteInfoLog(Type t, Exception ex);
		void WriteWarnLog(Type t, Exception ex);
		void WriteErrorLog(Type t, Exception ex);

		void WriteDebugLog(Type t, string msg);
		void WriteInfoLog(Type t, string msg);
		void WriteWarnLog(Type t, string msg);
		void WriteErrorLog(Type t, string msg);

		void WriteDebugLog(Type t, string format, params object[] args);
		void WriteInfoLog(Type t, string format, params object[] args);
		void WriteWarnLog(Type t, string format, params object[] args);
		void WriteErrorLog(Type t, string format, params object[] args);
	}
}
