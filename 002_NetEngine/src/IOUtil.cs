/*
 * Static wrappers over System.IO.File for checking, reading and writing files, with text written
 * as UTF-8.
 */
using System.IO;


public class IOUtil
{
	public static bool Exist(string path)
	{
		return File.Exists(path);
	}



	public static void WriteFile(string path, string contents)
	{
		File.WriteAllText(path, contents, System.Text.Encoding.UTF8);
	}

	public static string ReadFile(string path)
	{
		return File.ReadAllText(path);
	}

	public static byte[] ReadBytes(string path)
	{
		return File.ReadAllBytes(path);
	}
}
