using System;

namespace NetEngine
{
	/// <summary>
	/// A named log channel of the net engine; LogUtils.getLogger hands one out per type or name.
	/// </summary>
	public interface ILogger
	{
		void debug(Exception ex);
		void info(Exception ex);
		void warn(Exception ex);
		void error(Exception ex);

		void debug(string msg);
		void info(string msg);
		void warn(string msg);
		void error(string msg);

		void debug(string format, params object[] args);
		void info(string format, params object[] args);
		void warn(string format, params object[] args);
		void error(string format, params object[] args);
	}
}
