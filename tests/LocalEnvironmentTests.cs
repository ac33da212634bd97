/*
 * Tests LocalEnvironment against its files under the common and local application data folders,
 * and checks that eEncryption decrypts only with the key it encrypted with. The static constructor
 * deletes the program folder before the first Instance() call, so the saved start-up log records a
 * start with no registration file. The tests that touch files delete them afterwards.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Principal;
using Xunit;

namespace SudokuPRO
{
	//Instance() is one per process and fixes its paths at its first call, so every test of its files is in this class
	public class LocalEnvironmentTests
	{
		/// <summary>
		/// Ends in a backslash so file names can be appended straight on.
		/// </summary>
		static readonly string sDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\SudokuPRO\\";
		static readonly string sLocalDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
		static readonly string sStartLog;

		//START WITH NO PROGRAM FOLDER AND KEEP WHAT THE START-UP LOGGED
		static LocalEnvironmentTests()
		{
			if (Directory.Exists(sDir))
				Directory.Delete(sDir, true);
			LocalEnvironment.Instance();
			// Read once here, before any test writes to or deletes the log, so later assertions
			// see only the start-up entries.
			sStartLog = File.ReadAllText(sDir + "SPROLog.txt");
		}

		[Fact]
		public void StartUpWithoutRegistrationFileIsNotRegistered()
		{
			LocalEnvironment env = LocalEnvironment.Instance();
			File.Delete(sDir + "SPROLog.txt");
			Assert.False(env.IsRegistered);
			Assert.True(env._ConfigOK);
			Assert.Contains("\tError checking registration value at startup. Error = ", sStartLog);
		}

		[Fact]
		public void BackgroundColourIsConfiguredOrWhite()
		{
			string sConf = sLocalDir + "\\SPROConf.dat";
			Directory.CreateDirectory(sLocalDir);
			File.Delete(sConf);
			// With no config file the colour is -1; a non-numeric value, truncated XML and an
			// empty element also fall back to -1.
			Assert.Equal(-1, LocalEnvironment.Instance().GetBGColor());
			File.WriteAllText(sConf, "<Config><BGColor><Color>-16744448</Color></BGColor></Config>");
			Assert.Equal(-16744448, LocalEnvironment.Instance().GetBGColor());
			File.WriteAllText(sConf, "<Config><BGColor><Color>green</Color></BGColor></Config>");
			Assert.Equal(-1, LocalEnvironment.Instance().GetBGColor());
			File.WriteAllText(sConf, "<Config><BGColor><Color>-16744448");
			Assert.Equal(-1, LocalEnvironment.Instance().GetBGColor());
			File.WriteAllText(sConf, "<Config><BGColor/></Config>");
			Assert.Equal(-1, LocalEnvironment.Instance().GetBGColor());
			File.Delete(sConf);
		}

		[Fact]
		public void WriteKeyToRegWritesEncryptedComputerName()
		{
			LocalEnvironment.Instance().WriteKeyToReg();
			string sText = File.ReadAllText(sDir + "SPROReg.inf");
			File.Delete(sDir + "SPROReg.inf");
			string sName = WindowsIdentity.GetCurrent().Name.Split('\\')[0].ToLower();
			Assert.Equal(sName, eEncryption.DecryptString(sText, "ENCRYPTION_KEY_PLACEHOLDER"));
		}

		[Fact]
		public void WriteToLogAppendsDateTimeAndText()
		{
			LocalEnvironment.Instance().WriteToLog("first");
			LocalEnvironment.Instance().WriteToLog("second");
			string[] lines = File.ReadAllLines(sDir + "SPROLog.txt");
			File.Delete(sDir + "SPROLog.txt");
			// Only the last two lines are checked, since earlier lines may come from start-up or
			// other tests.
			Assert.Matches(@"^\S+ \S.*\tfirst$", lines[lines.Length - 2]);
			Assert.Matches(@"^\S+ \S.*\tsecond$", lines[lines.Length - 1]);
		}
	}

	public class eEncryptionTests
	{
		[Fact]
		public void DecryptsWithTheSameKeyOnly()
		{
			string sCipher = eEncryption.EncryptString("my-computer", "key one");
			Assert.DoesNotContain("my-computer", sCipher);
			Assert.Equal("my-computer", eEncryption.DecryptString(sCipher, "key one"));
			string sWrong = null;
			// A wrong key usually fails padding and throws, leaving null; otherwise it yields
			// other text.
			try { sWrong = eEncryption.DecryptString(sCipher, "key two"); } catch (CryptographicException) { }
			Assert.NotEqual("my-computer", sWrong);
		}
	}
}
