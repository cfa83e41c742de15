/*
 * Appends timestamped log entries to a per-day file named yyyy-MM-dd.log, in a directory under the
 * application base or the current directory. Each method first checks its arguments and throws for
 * blank or null ones. It then normalizes the directory, creates it if needed, formats a block of
 * Time, Stage and Message lines and appends it to the file. Every failure after the argument
 * checks is swallowed, so a failed write is dropped silently.
 */
using System.IO;
namespace System
{
	public static class NoteHelper
	{
		/// <summary>
		/// Path handling example: "~/Logs/" becomes "Logs" and is joined directly to
		/// ApplicationBase with no separator added. If both ApplicationBase and CurrentDirectory
		/// are blank, nothing is written.
		/// </summary>
		public static void AddNote(string directory, string message)
		{
			if (string.IsNullOrWhiteSpace(directory))
			{
				throw new ArgumentNullException("directory");
			}
			try
			{
				if (directory.StartsWith("~"))
				{
					directory = directory.Remove(0, 1);
				}
				directory = directory.Replace("/", "\\");
				if (directory.StartsWith("\\"))
				{
					directory = directory.Remove(0, 1);
				}
				if (directory.EndsWith("\\"))
				{
					directory = directory.Remove(directory.Length - 1, 1);
				}
				if (!string.IsNullOrWhiteSpace(AppDomain.CurrentDomain.SetupInformation.ApplicationBase))
				{
					directory = string.Format("{0}{1}", AppDomain.CurrentDomain.SetupInformation.ApplicationBase, directory);
				}
				else
				{
					if (!string.IsNullOrWhiteSpace(Environment.CurrentDirectory))
					{
						directory = string.Format("{0}{1}", Environment.CurrentDirectory, directory);
					}
					else
					{
						return;
					}
				}
				if (!Directory.Exists(directory))
				{
					Directory.CreateDirectory(directory);
				}
				// The file name uses the local date, so entries move to a new file at local
				// midnight; the entry's own trailing line break plus WriteLine leave a blank line
				// between entries.
				string path = string.Format("{0}\\{1}.log", directory, DateTime.Now.ToString("yyyy-MM-dd"));
				string value = string.Format("Time:{0}\r\nMessage:{1}\r\n", DateTime.Now.ToString("HH:mm:ss"), message);
				// Opens the file in append mode, creating it if absent.
				using (StreamWriter streamWriter = new StreamWriter(path, true))
				{
					streamWriter.WriteLine(value);
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Logs only the innermost exception, found by following InnerException to the end. A
		/// StackTrace line is added when containStackTrace is true, and Target is the exception's
		/// TargetSite as text.
		/// </summary>
		public static void AddNote(string directory, string stage, Exception exception, bool containStackTrace = false)
		{
			if (string.IsNullOrWhiteSpace(directory))
			{
				throw new ArgumentNullException("directory");
			}
			if (string.IsNullOrWhiteSpace(stage))
			{
				throw new ArgumentNullException("stage");
			}
			if (exception == null)
			{
				throw new ArgumentNullException("exception");
			}
			try
			{
				while (exception.InnerException != null)
				{
					exception = exception.InnerException;
				}
				if (directory.StartsWith("~"))
				{
					directory = directory.Remove(0, 1);
				}
				directory = directory.Replace("/", "\\");
				if (directory.StartsWith("\\"))
				{
					directory = directory.Remove(0, 1);
				}
				if (directory.EndsWith("\\"))
				{
					directory = directory.Remove(directory.Length - 1, 1);
				}
				if (!string.IsNullOrWhiteSpace(AppDomain.CurrentDomain.SetupInformation.ApplicationBase))
				{
					directory = string.Format("{0}{1}", AppDomain.CurrentDomain.SetupInformation.ApplicationBase, directory);
				}
				else
				{
					if (!string.IsNullOrWhiteSpace(Environment.CurrentDirectory))
					{
						directory = string.Format("{0}{1}", Environment.CurrentDirectory, directory);
					}
					else
					{
						return;
					}
				}
				if (!Directory.Exists(directory))
				{
					Directory.CreateDirectory(directory);
				}
				// Same daily file naming as the plain-message overload, so all three methods write
				// to the same file for a given directory and day.
				string path = string.Format("{0}\\{1}.log", directory, DateTime.Now.ToString("yyyy-MM-dd"));
				string value = null;
				if (containStackTrace)
				{
					value = string.Format("Time:{0}\r\nStage:{1}\r\nMessage:{2}\r\nTarget:{3}\r\nStackTrace:{4}\r\n", new object[]
					{
						DateTime.Now.ToString("HH:mm:ss"),
						stage,
						exception.Message,
						Convert.ToString(exception.TargetSite),
						exception.StackTrace
					});
				}
				else
				{
					value = string.Format("Time:{0}\r\nStage:{1}\r\nMessage:{2}\r\nTarget:{3}\r\n", new object[]
					{
						DateTime.Now.ToString("HH:mm:ss"),
						stage,
						exception.Message,
						Convert.ToString(exception.TargetSite)
					});
				}
				using (StreamWriter streamWriter = new StreamWriter(path, true))
				{
					streamWriter.WriteLine(value);
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Text variant of the exception overload. The given string fills the Message and Target
		/// lines and, with containStackTrace, the StackTrace line as well, since a string's
		/// ToString returns the string itself.
		/// </summary>
		public static void AddNoteMessage(string directory, string stage, string exception, bool containStackTrace = false)
		{
			if (string.IsNullOrWhiteSpace(directory))
			{
				throw new ArgumentNullException("directory");
			}
			if (string.IsNullOrWhiteSpace(stage))
			{
				throw new ArgumentNullException("stage");
			}
			if (exception == null)
			{
				throw new ArgumentNullException("exception");
			}
			try
			{
				if (directory.StartsWith("~"))
				{
					directory = directory.Remove(0, 1);
				}
				directory = directory.Replace("/", "\\");
				if (directory.StartsWith("\\"))
				{
					directory = directory.Remove(0, 1);
				}
				if (directory.EndsWith("\\"))
				{
					directory = directory.Remove(directory.Length - 1, 1);
				}
				if (!string.IsNullOrWhiteSpace(AppDomain.CurrentDomain.SetupInformation.ApplicationBase))
				{
					directory = string.Format("{0}{1}", AppDomain.CurrentDomain.SetupInformation.ApplicationBase, directory);
				}
				else
				{
					if (!string.IsNullOrWhiteSpace(Environment.CurrentDirectory))
					{
						directory = string.Format("{0}{1}", Environment.CurrentDirectory, directory);
					}
					else
					{
						return;
					}
				}
				// Creates the directory, including any missing parents, before the file is opened.
				if (!Directory.Exists(directory))
				{
					Directory.CreateDirectory(directory);
				}
				string path = string.Format("{0}\\{1}.log", directory, DateTime.Now.ToString("yyyy-MM-dd"));
				string value = null;
				if (containStackTrace)
				{
					value = string.Format("Time:{0}\r\nStage:{1}\r\nMessage:{2}\r\nTarget:{3}\r\nStackTrace:{4}\r\n", new object[]
					{
						DateTime.Now.ToString("HH:mm:ss"),
						stage,
						exception,
						exception.ToString(),
						exception
					});
				}
				else
				{
					value = string.Format("Time:{0}\r\nStage:{1}\r\nMessage:{2}\r\nTarget:{3}\r\n", new object[]
					{
						DateTime.Now.ToString("HH:mm:ss"),
						stage,
						exception,
						exception.ToString()
					});
				}
				using (StreamWriter streamWriter = new StreamWriter(path, true))
				{
					streamWriter.WriteLine(value);
				}
			}
			catch
			{
			}
		}
	}
}
