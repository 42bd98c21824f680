using System;
using System.Collections.Generic;

namespace NetEngine
{
	public class LogUtils
	{
		private static ILogHelper _logger = null;
		private static object logLock = new object ();

		public  static  void setLogger(ILogHelper logger)
		{
			lock (logLock) {
				_logger = logger;
			}
		}

		private static Dictionary<System.Type,ILogger> _simpleLoggers = new Dictionary<System.Type,ILogger> ();
		private static Dictionary<string,ILogger> _simpleStrLoggers = new Dictionary<string,ILogger> ();

		private static object simpleLogLock=new object();
		/// <summary>
		/// getLogger(Type) builds this type by reflection with a single Type argument, so any type
		/// set here needs a (Type) constructor.
		/// </summary>
		private static Type _loggerType = typeof(SimpleLoggerImpl);

		public static void setLoggerEmpty(){
			_loggerType = typeof(EmptyLoggerImpl);
            //清除之前的Logger
            _simpleLoggers.Clear();
		}

		public static ILogger getLogger(Type t){
			ILogger logger = null;
			lock (simpleLogLock) {
				if (_simpleLoggers.ContainsKey (t))
					logger = _simpleLoggers [t];
				else {
					logger = Activator.CreateInstance (_loggerType,t) as ILogger;
					_simpleLoggers [t] = logger;
				}
			}
			return logger;
		}
		
		/// <summary>
		/// Gets the logger with name and return a new string logger
		/// if the logger was not created before
		/// </summary>
		/// <returns>The logger.</returns>
		/// <param name="name">Name.</param>
		public static ILogger getLogger(string name){
			ILogger logger = null;
			lock (simpleLogLock) {
				if (_simpleStrLoggers.ContainsKey (name))
					logger = _simpleStrLoggers [name];
				else {
					// Named loggers are always SimpleLoggerImpl, whatever setLoggerEmpty has
					// chosen.
					logger = new SimpleLoggerImpl (name);
					_simpleStrLoggers [name] = logger;
				}
			}
			return logger;
		}
		
	}
}
