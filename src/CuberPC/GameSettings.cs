using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace BridaLor.CuberPC
{
	public class GameSettings
	{
		#region Public Fields
		public bool FlagDisplayFaceHighLight = true;
		public bool FlagDisplayThickLines = true;

		public bool FlagDisplayMoves = false;
		public bool FlagAutomaticPause = true;

		public bool FlagEnableDoubleClickZoom = false;

		public int PuzzleTypesSolvedFlags = 0;

		/// <summary>
		/// This value is the puzzle chosen when no settings file exists or loading fails.
		/// </summary>
		public int PuzzleTypeIndex = 1;

		/// <summary>
		/// This stays null unless the loaded file holds scores, so callers must handle null.
		/// </summary>
		public HighScore[] HighScores;
		#endregion
		//----------------------------------------------------------------------

		#region Constructors

		public GameSettings()
		{ }
        
		#endregion
		//----------------------------------------------------------------------

		#region Save Settings

		private const string SettingsFileName = "Cuber PC.xml";

		/// <summary>
		/// CodeBase is a URI, so this directory comes back with a "file:\" prefix on Windows and a
		/// "file:" prefix under Mono, which GetSettingsFilePath strips.
		/// </summary>
		private static readonly string BasePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);

		private static string GetSettingsFilePath()
		{
			string path = Path.Combine(BasePath, SettingsFileName);

			// remove url file prefix
			if (path.StartsWith(@"file:\"))
				path = path.Substring(6, path.Length-6);
			else if (path.StartsWith("file:"))
				path = path.Substring(5);

			return path;
		}

		/// <summary>
		/// File.Create overwrites any existing file. All errors are swallowed, so a failed save
		/// loses settings without notice.
		/// </summary>
		public void Save()
		{
			try
			{
				// open file
				using (Stream stream = File.Create(GetSettingsFilePath()))
				{
					// serialize the object to xml
					XmlSerializer serializer = new XmlSerializer(typeof(GameSettings));
					serializer.Serialize(stream, this);
				}
			}
			catch (Exception)
			{ }
		}

		/// <summary>
		/// This never returns null. A missing, unreadable or malformed file yields default
		/// settings.
		/// </summary>
		public static GameSettings Load()
		{
			GameSettings gs = null;

			try
			{
				// try to find setting file
				FileInfo fi = new FileInfo(GetSettingsFilePath());

				// check if found
				if (fi.Exists)
				{
					// deserialize xml
					XmlSerializer serializer = new XmlSerializer(typeof(GameSettings));
					XmlReaderSettings readerSettings = new XmlReaderSettings();
					// DTDs are refused and external resolution is off, so the file cannot pull in
					// other resources while being read.
					readerSettings.DtdProcessing = DtdProcessing.Prohibit;
					readerSettings.XmlResolver = null;
					using (Stream stream = fi.OpenRead())
						gs = (GameSettings)serializer.Deserialize(XmlReader.Create(stream, readerSettings));
				}
			}
			catch (Exception)
			{ }

			// just in case...
			if (gs == null)
				gs = new GameSettings();

			// done...
			return gs;
		}
		#endregion
	}
}
