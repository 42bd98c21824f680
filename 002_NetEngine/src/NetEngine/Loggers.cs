using System;
using System.IO;
using UnityEngine;
namespace NetEngine
{
	/// <summary>
	/// Discards every call. The (Type) constructor is what LogUtils needs to create it through
	/// reflection.
	/// </summary>
	public class EmptyLoggerImpl : ILogger
	{
		//Should be EmptyLoggerImpl(Type t)

		public EmptyLoggerImpl (Type t){

		}
        #region Logger members
        /// <summary>
        /// Writes the debug log.
        /// </summary>
        /// <param name="ex">Ex.</param>
        public void debug(Exception ex){
		}

		/// <summary>
		/// Writes the info log.
		/// </summary>
		/// <param name="ex">Ex.</param>
		public void info(Exception ex){
		}
		
		/// <summary>
		/// Writes the warn log.
		/// </summary>
		/// <param name="ex">Ex.</param>
		public void warn(Exception ex){
		}
		
		/// <summary>
		/// Writes the error log.
		/// </summary>
		/// <param name="ex">Ex.</param>
		public void error(Exception ex){
			
		}
		
		/// <summary>
		/// Writes the debug log.
		/// </summary>
		/// <param name="msg">Message.</param>
		public void debug(string msg){

		}
		
		/// <summary>
		/// Writes the info log.
		/// </summary>
		/// <param name="msg">Message.</param>
		public void info(string msg){
			
		}
		
		/// <summary>
		/// Writes the warn log.
		/// </summary>
		/// <param name="msg">Message.</param>
		public void warn(string msg){
			
		}
		
		/// <summary>
		/// Writes the error log.
		/// </summary>
		/// <param name="msg">Message.</param>
		public void error(string msg){
		}
		
		
		/// <summary>
		/// Writes the debug log.
		/// </summary>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments.</param>
		public void debug(string format, params object[] args)
		{

		}
		
		/// <summary>
		/// Writes the info log.
		/// </summary>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments.</param>
		public void info(string format, params object[] args)
		{
			
		}
		
		/// <summary>
		/// Writes the warn log.
		/// </summary>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments.</param>
		public void warn(string format, params object[] args)
		{
			
		}
		
		/// <summary>
		/// Writes the error log.
		/// </summary>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments.</param>
		public void error(string format, params object[] args)
		{
		}
		#endregion
	}

	/// <summary>
	/// Writes each line to the Unity console and appends it to one file shared by all instances.
	/// </summary>
	public class FileLoggerImpl : ILogger
	{
		private  static  string _filePath;
		/// <summary>
		/// Runs once, before the first instance or static member is used, so the "Log" folder
		/// exists before any write.
		/// </summary>
		static FileLoggerImpl(){
			_filePath = "Log/network.log";
			var dir = Path.GetDirectoryName (_filePath);
			if (!Directory.Exists (dir)) {
				Directory.CreateDirectory (dir);
			}
            DateTime now = DateTime.Now;
            // Hour-minute-second then month-day, without zero padding: 14:05:09 on March 7 gives
            // "Log/network_14-5-9_3-7.log".
            _filePath = string.Format("Log/network_{0}-{1}-{2}_{3}-{4}.log",now.Hour,now.Minute,now.Second,now.Month,now.Day);

			// Every instance locks this same static string, so appends from different loggers and
			// threads never interleave.
			lock (_filePath) {
				// Creates the file, or empties one of the same name, so each run starts with an
				// empty log.
				File.WriteAllText (_filePath, string.Empty);
			}
		}

		public static string logFilePath{
			get{
				return _filePath;
			}
		}

		private void AppendContent(string content){
			// Opens, appends and closes the file on every call. Callers hold the _filePath lock
			// around it.
			File.AppendAllText (_filePath, content + "\n");
		}

		//Should be FileLoggerImpl(Type t);
		public FileLoggerImpl(Type t){
			
		}
        #region Simple Logger members
        /// <summary>
        /// Writes the debug log.
        /// </summary>
        /// <param name="ex">Ex.</param>
        public void debug(Exception ex){
			string content = string.Format ("[EXCEPTION] {0} - {1}",time, ex);
			Debug.Log (content);
			lock (_filePath) {
				AppendContent (content);
			}
		}
		
		/// <summary>
		/// Writes the info log.
		/// </summary>
		/// <param name="ex">Ex.</param>
		public void info(Exception ex){
			// Routed through debug, so it is tagged [EXCEPTION] and sent with Debug.Log.
			debug (ex);
		}
		
		/// <summary>
		/// Writes the warn log.
		/// </summary>
		/// <param name="ex">Ex.</param>
		public void warn(Exception ex){
			string content =string.Format ("[EXCEPTION] {0} - {1}",time, ex);
			Debug.LogWarning (content);
			lock (_filePath) {
				AppendContent (content);
			}
		}
		
		/// <summary>
		/// Writes the error log.
		/// </summary>
		/// <param name="ex">Ex.</param>
		public void error(Exception ex){
			string content = string.Format ("[EXCEPTION] {0} - {1}",time, ex);
			Debug.LogError (content);
			lock (_filePath) {
				AppendContent (content);
			}
		}

		private static  string time{
			get{
				var current = DateTime.Now;
				// For example "14:05:09:7": the millisecond part is not padded, and the time text
				// follows the current culture.
				return current.ToLongTimeString () + ":" + current.Millisecond;
			}
		}
		
		/// <summary>
		/// Writes the debug log.
		/// </summary>
		/// <param name="msg">Message.</param>
		public void debug(string msg){
			string content = string.Format ("[DEBUG] {0} - {1}",time, msg);
			Debug.Log (content);
			lock (_filePath) {
				AppendContent (content);
			}
		}
		
		/// <summary>
		/// Writes the info log.
		/// </summary>
		/// <param name="msg">Message.</param>
		public void info(string msg){
			string content = string.Format ("[INFO] {0} - {1}",time, msg);
			Debug.Log (content);
			lock (_filePath) {
				AppendContent (content);
			}
		}
		
		/// <summary>
		/// Writes the warn log.
		/// </summary>
		/// <param name="msg">Message.</param>
		public void warn(string msg){
			string content = string.Format ("[WARN] {0} - {1}",time, msg);
			Debug.LogWarning (content);
			lock (_filePath) {
				AppendContent (content);
			}
		}
		
		/// <summary>
		/// Writes the error log.
		/// </summary>
		/// <param name="msg">Message.</param>
		public void error(string msg){
			string content = string.Format ("[ERROR] {0} - {1}",time, msg);
			Debug.LogError (content);
			lock (_filePath) {
				AppendContent (content);
			}
		}
		
		
		/// <summary>
		/// Writes the debug log.
		/// </summary>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments.</param>
		public void debug(string format, params object[] args)
		{
			// The format is expanded here. Placeholders that don't match args make string.Format
			// throw FormatException.
			debug (string.Format (format, args));
		}
		
		/// <summary>
		/// Writes the info log.
		/// </summary>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments.</param>
		public void info(string format, params object[] args)
		{
			// Goes to debug(string), so the line is tagged [DEBUG], not [INFO].
			debug (string.Format (format, args));
		}
		
		/// <summary>
		/// Writes the warn log.
		/// </summary>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments.</param>
		public void warn(string format, params object[] args)
		{
			warn (string.Format (format, args));
		}
		
		/// <summary>
		/// Writes the error log.
		/// </summary>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments.</param>
		public void error(string format, params object[] args)
		{
			error (string.Format (format, args));
		}
        #endregion
    }

	/// <summary>
	/// Writes only to the Unity console. Nothing goes to a file.
	/// </summary>
	public class SimpleLoggerImpl : ILogger
	{
		private string name;
		private Type t;
		//Should be SimpleLoggerImpl(Type t);
		public SimpleLoggerImpl (Type t)
		{
			this.t = t;
		}
		
		public SimpleLoggerImpl(string name){
			this.name = name;
		}
        #region Simple Logger members
        /// <summary>
        /// Writes the debug log.
        /// </summary>
        /// <param name="ex">Ex.</param>
        public void debug(Exception ex){
			// Every level prefixes the exception with "Error", with no separator.
			UnityEngine.Debug.Log("Error" + ex);
		}
		
		/// <summary>
		/// Writes the info log.
		/// </summary>
		/// <param name="ex">Ex.</param>
		public void info(Exception ex){
			UnityEngine.Debug.Log("Error" + ex);
		}
		
		/// <summary>
		/// Writes the warn log.
		/// </summary>
		/// <param name="ex">Ex.</param>
		public void warn(Exception ex){
			UnityEngine.Debug.LogWarning("Error" + ex);
		}
		
		/// <summary>
		/// Writes the error log.
		/// </summary>
		/// <param name="ex">Ex.</param>
		public void error(Exception ex){
			UnityEngine.Debug.LogError("Error" + ex);
			
		}

		private static string time{
			get{
				var current = DateTime.Now;
				return current.ToLongTimeString () + ":" + current.Millisecond;
			}
		}
		
		/// <summary>
		/// Writes the debug log.
		/// </summary>
		/// <param name="msg">Message.</param>
		public void debug(string msg){
			// msg is passed as a format argument, so braces inside it are printed rather than read
			// as placeholders.
			UnityEngine.Debug.LogFormat("{0} - {1}",time,msg);
		}
		
		/// <summary>
		/// Writes the info log.
		/// </summary>
		/// <param name="msg">Message.</param>
		public void info(string msg){
			UnityEngine.Debug.LogFormat("{0} - {1}",time,msg);
		}
		
		/// <summary>
		/// Writes the warn log.
		/// </summary>
		/// <param name="msg">Message.</param>
		public void warn(string msg){
			UnityEngine.Debug.LogWarningFormat("{0} - {1}",time,msg);
		}
		
		/// <summary>
		/// Writes the error log.
		/// </summary>
		/// <param name="msg">Message.</param>
		public void error(string msg){
			UnityEngine.Debug.LogErrorFormat("{0} - {1}",time,msg);
		}
		
		
		/// <summary>
		/// Writes the debug log.
		/// </summary>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments.</param>
		public void debug(string format, params object[] args)
		{
			debug (string.Format (format, args));
		}
		
		/// <summary>
		/// Writes the info log.
		/// </summary>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments.</param>
		public void info(string format, params object[] args)
		{
			// Goes to debug(string) like the other info overload here, so it logs at Unity's
			// normal level.
			debug (string.Format (format, args));
		}
		
		/// <summary>
		/// Writes the warn log.
		/// </summary>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments.</param>
		public void warn(string format, params object[] args)
		{
			warn (string.Format (format, args));
		}
		
		/// <summary>
		/// Writes the error log.
		/// </summary>
		/// <param name="format">Format.</param>
		/// <param name="args">Arguments.</param>
		public void error(string format, params object[] args)
		{
			error (string.Format (format, args));
		}
        #endregion
    }

	/// <summary>
	/// Discards every call. It can be passed to setLogger to silence the helper.
	/// </summary>
	public class DummyLogger:ILogHelper
	{
		public DummyLogger(){}

        #region ILogHelper members

        /// <summary>
        /// Writes the debug log.
        /// </summary>
        /// <param name="t">T.</param>
        /// <param name="ex">Ex.</param>
        public void WriteDebugLog(System.Type t, Exception ex)
        {
        }

        /// <summary>
        /// Writes the info log.
        /// </summary>
        /// <param name="t">T.</param>
        /// <param name="ex">Ex.</param>
        public void WriteInfoLog(System.Type t, Exception ex)
        {
        }

        /// <summary>
        /// Writes the warn log.
        /// </summary>
        /// <param name="t">T.</param>
        /// <param name="ex">Ex.</param>
        public void WriteWarnLog(System.Type t, Exception ex)
        {
        }

        /// <summary>
        /// Writes the error log.
        /// </summary>
        /// <param name="t">T.</param>
        /// <param name="ex">Ex.</param>
        public void WriteErrorLog(System.Type t, Exception ex)
        {
        }

        /// <summary>
        /// Writes the debug log.
        /// </summary>
        /// <param name="t">T.</param>
        /// <param name="msg">Message.</param>
        public void WriteDebugLog(System.Type t, string msg)
        {
        }

        /// <summary>
        /// Writes the info log.
        /// </summary>
        /// <param name="t">T.</param>
        /// <param name="msg">Message.</param>
        public void WriteInfoLog(System.Type t, string msg)
        {
        }

        /// <summary>
        /// Writes the warn log.
        /// </summary>
        /// <param name="t">T.</param>
        /// <param name="msg">Message.</param>
        public void WriteWarnLog(System.Type t, string msg)
        {
        }

        /// <summary>
        /// Writes the error log.
        /// </summary>
        /// <param name="t">T.</param>
        /// <param name="msg">Message.</param>
        public void WriteErrorLog(System.Type t, string msg)
        {
        }


        /// <summary>
        /// Writes the debug log.
        /// </summary>
        /// <param name="t">T.</param>
        /// <param name="format">Format.</param>
        /// <param name="args">Arguments.</param>
        public void WriteDebugLog(System.Type t, string format, params object[] args)
        {
        }

        /// <summary>
        /// Writes the info log.
        /// </summary>
        /// <param name="t">T.</param>
        /// <param name="format">Format.</param>
        /// <param name="args">Arguments.</param>
        public void WriteInfoLog(System.Type t, string format, params object[] args)
        {
        }

        /// <summary>
        /// Writes the warn log.
        /// </summary>
        /// <param name="t">T.</param>
        /// <param name="format">Format.</param>
        /// <param name="args">Arguments.</param>
        public void WriteWarnLog(System.Type t, string format, params object[] args)
        {
        }

        /// <summary>
        /// Writes the error log.
        /// </summary>
        /// <param name="t">T.</param>
        /// <param name="format">Format.</param>
        /// <param name="args">Arguments.</param>
        public void WriteErrorLog(System.Type t, string format, params object[] args)
        {
        }
		#endregion
	}
}
