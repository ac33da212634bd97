using System;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Security.Principal;

namespace SudokuPRO
{
	/// <summary>
	/// LocalEnvironment stores all application-specific values, such as paths to various data files, the registration flag, etc..
	/// Access these values throughout the program through LocalEnvironment.Instance().
	/// </summary>
	internal class LocalEnvironment 
	{
		private static LocalEnvironment instance = null;	//an instance of this object
		private static string sLogFileName = "";				//path for the log file
        private static string sRegistrationFileName = "";
        private static string sDataFileName = "";				//path for the configuration data file
		public bool _IsRegistered;
        public bool _ConfigOK;
		private static string sProgramPath = "";
		
		//CONSTRUCTOR -- THIS IS A SINGLETON OBJECT, SEE Instance()
		protected LocalEnvironment() 
		{
			//load the values
			LoadValues();
		}

        //RETURN AN INSTANCE OF THIS OBJECT FOR PROCESSING
        public static LocalEnvironment Instance()
        {
            if (instance == null)
            {
                //set the local variables
                sProgramPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\SudokuPRO";
                instance = new LocalEnvironment();
                sLogFileName = sProgramPath + "\\SPROLog.txt";
                sDataFileName = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\SPROConf.dat";
                sRegistrationFileName = sProgramPath + "\\SPROReg.inf";
                instance._ConfigOK = instance.LoadValues();
            }
			return instance;
		}

        //LOAD VALUE OF REGISTRATION FLAG
        private bool LoadValues()
        {
            //create the program data folder if it doesn't already exist
            if (!Directory.Exists(sProgramPath))
            {
                Directory.CreateDirectory(sProgramPath);
            }

            //GET REGISTRATION
            //make sure the host computer is registered
            try
            {
                string strUserCompName = WindowsIdentity.GetCurrent().Name.ToString();
                int iComputerPos = strUserCompName.IndexOf("\\");
                if (iComputerPos >= 0)
                {
                    strUserCompName = strUserCompName.Remove(iComputerPos);
                }

                StreamReader sr = null;
                using (sr = new StreamReader(sRegistrationFileName))
                {
                    string strCompName = sr.ReadToEnd();
                    strCompName = eEncryption.DecryptString(strCompName, "");

                    if (strUserCompName.ToLower().CompareTo(strCompName) == 0)
                    {
                        WriteToLog("Registration check OK");
                        _IsRegistered = true;
                    }
                    else
                    {
                        WriteToLog("Registration check failed. Computer=" + strUserCompName);
                    }
                }
                sr.Close();
            }
            catch (Exception e)
            {
                WriteToLog("Error checking registration value at startup. Error = " + e.Message);
            }

            return true;
        }

        //GET VALUE OF REGISTRATION FLAG
        public bool IsRegistered
        {
            get { return this._IsRegistered; }
        }

        //GET THE BACKGROUND COLOR
        public int GetBGColor()
        {
            return GetBackgroundColor();
        }

        //RETRIEVE THE BACKGROUND COLOR FROM CONFIGURATION
        private int GetBackgroundColor()
		{
			int iReturn = Convert.ToInt32("ffffffff",16);
			//read node off config
			if (File.Exists(sDataFileName))
			{
				XmlDocument doc = new XmlDocument();
				try
				{
					doc.Load(sDataFileName);
					XmlNodeList nodeList = doc.GetElementsByTagName("BGColor");
					string sColor = "";
					foreach (XmlNode xn in nodeList)
					{
						XmlElement xe = (XmlElement)xn;
						sColor = xe.GetElementsByTagName("Color")[0].InnerText;
					}
					iReturn = Convert.ToInt32(sColor,10);
				}
				catch
				{
					iReturn = Convert.ToInt32("ffffffff",16);
				}
			}
			return iReturn;
		}

        //WRITE THE REGISTRATION INFO TO A FILE
        public void WriteKeyToReg()
        {
            string strUserCompName = WindowsIdentity.GetCurrent().Name.ToString();
            int iComputerPos = strUserCompName.IndexOf("\\");
            if (iComputerPos >= 0)
            {
                strUserCompName = strUserCompName.Remove(iComputerPos);
            }

            try
            {
                StreamWriter streamWriter = null;
                using (streamWriter = new StreamWriter(sRegistrationFileName, false))
                {
                    streamWriter.Write(eEncryption.EncryptString(strUserCompName.ToLower(), "ENCRYPTION_KEY_PLACEHOLDER"));
                }
                streamWriter.Close();
            }
            catch (Exception ex)
            {
                WriteToLog("Error writing key to reg file:" + ex.Message);
            }
        }

        //WRITE BACK TO LOG FILE
        public void WriteToLog(string sText)
        {
            //if no logfilename, get out
            if (sLogFileName.Length < 3)
                return;

            //get current date/time
            DateTime dt = DateTime.Now;

            //write DT value back to file
            sText = dt.ToShortDateString() + " " + dt.ToShortTimeString() + "\t" + sText;
            try
            {
                using (StreamWriter log = new StreamWriter(sLogFileName, true))
                {
                    log.WriteLine(sText);
                }
            }
            catch
            {
            }
        }
    }//end class
}//end namespace
