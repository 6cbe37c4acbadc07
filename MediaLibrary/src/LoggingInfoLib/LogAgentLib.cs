/*
 * Collects named UI events in a queue, and a background worker passes each one to LoggingInfo.
 * LoggingInfo batches events into a form-encoded string and posts the batch to a remote log URL.
 * StartThread must run first: it creates the queue, sets the temp folder that holds the cached
 * policy XML and the expiry file, and starts the worker. For each event, LoggingInfo re-reads the
 * policy, downloading it when the stored expiry time has passed, then looks up the event's level,
 * appends the message and sends once a count, age or level threshold is reached. The two classes
 * share state through public static fields such as eventCount, firstEventTime and postDataConcat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO;
using System.Net;
using System.Xml;
using System.Net.NetworkInformation;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Interop;
using System.Drawing.Imaging;

namespace LoggingInfoLib
{
	/// <summary>
	/// Carries one queued event: its name and an optional parameter string that ends up inside the
	/// d={...} field of the message.
	/// </summary>
	public class LogEntry
	{
		private String sEventName;
		private String sEventParam;

		public string eventName
		{
			get { return sEventName; }
			set { sEventName = value; }
		}

		public string eventParam
		{
			get { return sEventParam; }
			set { sEventParam = value; }
		}
	}

    /// <summary>
    /// Owns the event queue and the worker thread; every member is static, so there is one queue
    /// per process.
    /// </summary>
    public class LogGenaration
    {
		/// <summary>
		/// Last status string from LoggingInfo, written by the worker thread and returned by
		/// startLogging.
		/// </summary>
		private static string result;
    	/// <summary>
    	/// Events processed since the last successful send. DoWork increments it before calling
    	/// LoggingInfo, so LoggingInfo sees a count that includes the current event; a successful
    	/// send resets it to 0.
    	/// </summary>
    	public static int eventCount = 0;
    	/// <summary>
    	/// UTC time taken when startLogging runs while eventCount is 0; LoggingInfo measures the
    	/// batch age from it.
    	/// </summary>
    	public static DateTime firstEventTime;
    	/// <summary>
    	/// Body of the next POST; FormTheMessage appends to it, and a successful send clears it.
    	/// </summary>
    	public static String postDataConcat;
    	public static String tempFolderPath;

		static Thread workerThread = null;
		/// <summary>
		/// Loop condition for DoWork; StopThread clears it.
		/// </summary>
		static bool threadFlag;

		static ObservableQueue<LogEntry> logEntries;
			
		public static ObservableQueue<LogEntry> LogEntries
		{
			get { return logEntries; }
			set { logEntries = value; }
		}

		private static void DoWork()
		{
		    // Drains everything queued, then sleeps one second before checking again. Clearing
		    // threadFlag ends the loop only after the current drain and sleep finish.
		    while (threadFlag)
		    {
		        while (!LogEntries.IsEmpty())
		        {
					LogEntry entry = LogEntries.Dequeue();

		            eventCount++;
					// LoggingInfo does its network and file work on this thread and turns its own
					// exceptions into a returned string.
					result = LogginInfoLib.LoggingInfo(entry.eventName, entry.eventParam);
			    }
				Thread.Sleep(1000);
			}
		}
			
		/// <summary>
		/// Returns immediately, because the enqueue is posted to the WPF dispatcher at Background
		/// priority. The returned value is the result of an event processed earlier, or null before
		/// the first one. Needs Application.Current and a prior StartThread call.
		/// </summary>
		public static String startLogging(string strEventName, string strparam = "")
		{   
			var entry = new LogEntry();
            entry.eventName = strEventName;
            entry.eventParam = strparam;

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => LogEntries.Enqueue(entry)), System.Windows.Threading.DispatcherPriority.Background);

            // Starts the batch clock when nothing has been counted yet, so the first event after a
            // successful send (which zeroes eventCount) restarts the age compared with expiration.
            if (eventCount == 0)
            {
            	firstEventTime = System.DateTime.Now.ToUniversalTime();
            }

	      return result;
		}
			
		public static void StartThread()
		{
			// Creates the queue that startLogging fills and DoWork drains, so this must run before
			// any startLogging call.
			LogEntries = new ObservableQueue<LogEntry>();
			
		    tempFolderPath = Path.GetTempPath();
		    // Drops the last six characters of the temp path and appends SmartView2. For a temp
		    // path ending in \Temp\, this gives its parent folder plus \SmartView2\.
		    tempFolderPath = tempFolderPath.Remove(tempFolderPath.Length - 6);
		    tempFolderPath = tempFolderPath + "\\SmartView2\\"; 

            workerThread = new Thread(() => DoWork());
            // Marked as a background thread, so it does not keep the process alive at exit.
            workerThread.IsBackground = true;
			threadFlag = true;
			workerThread.Start();

		}

		public static void StopThread()
		{
			threadFlag = false;
		}
	}

	/// <summary>
	/// Static logger: ParseXML fills the configuration fields below, and LoggingInfo and
	/// SendLogToURL read them.
	/// </summary>
	public class LogginInfoLib
	{
		class ConstantVariables
		{
	        public const string XMLFile = "logpolicyconfig.xml";
			public const string configExpPeriod = "configExpPeriod.txt";
		    /// <summary>
		    /// Parallel to KPI_EVENT_NAME: the ID at index i is sent for the name at index i. For
		    /// example, BTN_CONNECT at index 2 maps to EV001.
		    /// </summary>
		    public static readonly string[] KPI_EVENT_ID =
		    {
		        "PG001", "PG002", "EV001", "EV002", "EV003", "EV004", "EV005",
		        "EV006", "EV007", "EV008", "EV009", "EV010", "EV011", "EV012", "EV013", "EV014", "EV015", "EV016",
		        "EV017", "EV018", "EV019", "EV020", "EV021", "EV022", "EV023", "EV024"
		    };

		    public static readonly string[] KPI_EVENT_NAME =
		    {
		        "PAIRING", "HOME", "BTN_CONNECT", "BTN_REFRESH", "DISCOVERED_TV", "NOT_FOUND_TV", "BTN_OK", "BTN_CANCEL",
		        "ERROR_UNABLE", "PIN_INCORRECT", "PIN_TRY_ERROR", "PIN_TIMEOUT", "LIST_PLAY", "MENU_PLAY", "SUCCESS_PAIRING", "MENU_CONNECT_TV",
		        "MENU_SLIDE_SETTING", "MENU_GUIDE", "MENU_VERSION_INFO", "MENU_LICENSE_INFO","MENU_EXIT", "APP_START", "USAGE_TIME", "TV_NOT_SUPPORT", "ENTER_HOME", "CONNECTION_LOST"
		    };

		    /// <summary>
		    /// Sizes arrlogLevelEvent; it must match the length of both arrays and the indices 0 to
		    /// 25 hard-coded in ParseXML.
		    /// </summary>
		    public static readonly int numOfEvents = 26;
		}

		// Member Variables

		static string urlLog = null;
		/// <summary>
		/// Batch size from the policy: messages are appended while eventCount &lt;= quemax, and a
		/// send is triggered once eventCount &gt;= quemax.
		/// </summary>
		static int quemax;
		/// <summary>
		/// Level threshold: an event whose configured level exceeds this is sent at once.
		/// </summary>
		static int logLevel;
		/// <summary>
		/// Maximum batch age in seconds, compared with the seconds elapsed since firstEventTime.
		/// </summary>
		static int expiration;
		static int logLevelEvent;
		/// <summary>
		/// Per-event levels indexed like KPI_EVENT_NAME. Each ParseXML call rebuilds the array, so
		/// events absent from the policy stay 0.
		/// </summary>
		static int[] arrlogLevelEvent;
		static String expPeriodConFile;
		/// <summary>
		/// True when the next message begins a new batch and must carry the header fields.
		/// FormTheMessage clears it, and a successful SendLogToURL sets it again.
		/// </summary>
		private static bool onlyOnce = true;

		// Retrieving an XML document from the Internet web address
		private static void GetXMLFromURL()
		{
			WebRequest req = WebRequest.Create("https://config.example/openapi/dict/logpolicyconfig");
			req.Headers.Add("CountryCode", "KR");

			using WebResponse resp = req.GetResponse();
			using StreamReader reader = new StreamReader(resp.GetResponseStream(), Encoding.Default);
			string responseString = reader.ReadToEnd();

			// Caches the response as logpolicyconfig.xml in the temp folder, overwriting any
			// earlier copy; ParseXML reads it from there.
			File.WriteAllText(LogGenaration.tempFolderPath + ConstantVariables.XMLFile, responseString);
			reader.Close();
		}

		// Parsing the XML document
		private static void ParseXML()
		{
			arrlogLevelEvent = new int[ConstantVariables.numOfEvents];
			string path = LogGenaration.tempFolderPath + ConstantVariables.XMLFile;
			using XmlTextReader objXmlReader = new XmlTextReader(path);
			// With no resolver, external DTDs and entities referenced by the downloaded file are
			// not fetched.
			objXmlReader.XmlResolver = null;
			bool entryFound = false;
			bool run = true;
			// run is checked after Read, so the loop stops on the first node read after the
			// service end element that closes the matched entry.
			while (objXmlReader.Read() && run)
			{

				switch (objXmlReader.NodeType)
				{
					case XmlNodeType.Element:
						while (objXmlReader.MoveToNextAttribute())
						{
							// Any attribute named val, anywhere in the document, is taken as the
							// config expiry time and written to configExpPeriod.txt, which
							// LoggingInfo converts to a DateTime. A later val overwrites an
							// earlier one.
							if(objXmlReader.Name.Equals("val", StringComparison.InvariantCultureIgnoreCase))
                            {
								expPeriodConFile = objXmlReader.Value;
								File.WriteAllText(LogGenaration.tempFolderPath+ ConstantVariables.configExpPeriod, expPeriodConFile);
							}

							// Attributes are read by position. The four attributes after the one
							// whose value is smartview_window must be, in order, the log URL,
							// quemax, expiration and logLevel. int.Parse throws on non-numeric
							// text, and LoggingInfo catches that.
							if (objXmlReader.Value.Equals("smartview_window", StringComparison.InvariantCultureIgnoreCase))
							{
								entryFound = true;
								objXmlReader.MoveToNextAttribute();
								urlLog = objXmlReader.Value;
								objXmlReader.MoveToNextAttribute();
								quemax = int.Parse(objXmlReader.Value);
								objXmlReader.MoveToNextAttribute();
								expiration = int.Parse(objXmlReader.Value);
								objXmlReader.MoveToNextAttribute();
								logLevel = int.Parse(objXmlReader.Value);
							}
							// Once the entry is found, an attribute whose value is an event name
							// is followed by that event's level, stored at the name's index in
							// KPI_EVENT_NAME. For example, <x a="MENU_PLAY" b="3"/> sets
							// arrlogLevelEvent[13] to 3.
							if (entryFound)
							{
							   if (objXmlReader.Value.Equals("PAIRING", StringComparison.InvariantCultureIgnoreCase))
                               {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[0] = logLevelEvent;
							   }
							   else if (objXmlReader.Value.Equals("HOME", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[1] = logLevelEvent;
							   }
							   else if (objXmlReader.Value.Equals("BTN_CONNECT", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[2] = logLevelEvent;
							   }
							   else if (objXmlReader.Value.Equals("BTN_REFRESH", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[3] = logLevelEvent;
							   }
							   else if (objXmlReader.Value.Equals("DISCOVERED_TV", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[4] = logLevelEvent;
							   }

							   else if (objXmlReader.Value.Equals("NOT_FOUND_TV", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[5] = logLevelEvent;
							   }

							   else if (objXmlReader.Value.Equals("BTN_OK", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[6] = logLevelEvent;
							   }

							   else if (objXmlReader.Value.Equals("BTN_CANCEL", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[7] = logLevelEvent;
							   }

							   else if (objXmlReader.Value.Equals("ERROR_UNABLE", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[8] = logLevelEvent;
							   }

							   else if (objXmlReader.Value.Equals("PIN_INCORRECT", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[9] = logLevelEvent;
							   }

							   else if (objXmlReader.Value.Equals("PIN_TRY_ERROR", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[10] = logLevelEvent;
							   }

							   else if (objXmlReader.Value.Equals("PIN_TIMEOUT", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[11] = logLevelEvent;
							   }

							   else if (objXmlReader.Value.Equals("LIST_PLAY", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[12] = logLevelEvent;
							   }

							   else if (objXmlReader.Value.Equals("MENU_PLAY", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[13] = logLevelEvent;
							   }

							   else if (objXmlReader.Value.Equals("SUCCESS_PAIRING", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[14] = logLevelEvent;
							   }

							   else if (objXmlReader.Value.Equals("MENU_CONNECT_TV", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[15] = logLevelEvent;
							   }

							   else if (objXmlReader.Value.Equals("MENU_SLIDE_SETTING", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[16] = logLevelEvent;
							   }

							   else if (objXmlReader.Value.Equals("MENU_GUIDE", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[17] = logLevelEvent;
							   }

							   else if (objXmlReader.Value.Equals("MENU_VERSION_INFO", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[18] = logLevelEvent;
							   }

							   else if (objXmlReader.Value.Equals("MENU_LICENSE_INFO", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[19] = logLevelEvent;
							   }
							   else if (objXmlReader.Value.Equals("MENU_EXIT", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[20] = logLevelEvent;
							   }

							   else if (objXmlReader.Value.Equals("APP_START", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[21] = logLevelEvent;
							   }

							   else if (objXmlReader.Value.Equals("USAGE_TIME", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[22] = logLevelEvent;
							   }

							   else if (objXmlReader.Value.Equals("TV_NOT_SUPPORT", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[23] = logLevelEvent;
							   }

							   else if (objXmlReader.Value.Equals("ENTER_HOME", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[24] = logLevelEvent;
							   }

							   else if (objXmlReader.Value.Equals("CONNECTION_LOST", StringComparison.InvariantCultureIgnoreCase))
							   {
									objXmlReader.MoveToNextAttribute();
									logLevelEvent = int.Parse(objXmlReader.Value);
									arrlogLevelEvent[25] = logLevelEvent;
							   }
							}
						}
						break;
					case XmlNodeType.Text:
						break;
					case XmlNodeType.EndElement:
						// Ends the scan at a closing service element, but only after
						// smartview_window has been seen, so earlier service entries do not stop
						// it.
						if (entryFound && objXmlReader.Name.Equals("service", StringComparison.InvariantCultureIgnoreCase))
						{
							run = false;
						}
						break;
				}
			}
		}


		/// <summary>
		/// Builds an identifier from the physical address of the first network interface that is
		/// up, and returns an empty string when none is up.
		/// </summary>
		private static string GetEncodedMacAddress(int size, bool lowerCase)
		{
			string macaddress = string.Empty;
			NetworkInterface[] niArr = NetworkInterface.GetAllNetworkInterfaces();
			foreach (NetworkInterface ni in niArr)
			{
				if (ni.OperationalStatus == OperationalStatus.Up)
				{
					macaddress = macaddress + ni.GetPhysicalAddress().ToString();
					break;
				}
			}

			char[] charArr = macaddress.ToCharArray();

			// The first pass swaps positions i and i+2 in each four-character group starting at 0
			// and decrements both. The second pass does the same starting at 1. Tracing "1234":
			// the first pass gives "2204" and the second gives "2301". Decrementing '0' yields
			// '/', so the output is not limited to hex digits.
			for (int i = 0; i <= macaddress.Length - 4; i += 4)
			{
				char temp = charArr[i];
				charArr[i] = charArr[i + 2];
				charArr[i]--;
				charArr[i + 2] = temp;
				charArr[i + 2]--;
			}
			for (int i = 1; i <= macaddress.Length - 2; i += 4)
			{
				char temp = charArr[i];
				charArr[i] = charArr[i + 2];
				charArr[i]--;
				charArr[i + 2] = temp;
				charArr[i + 2]--;
			}

			macaddress = new string(charArr);

			return macaddress;
		}


		/// <summary>
		/// Appends one event to postDataConcat as key=value pairs joined by &amp;. The first
		/// message of a batch (onlyOnce true) begins with the S, U and D fields, then # and the
		/// scrambled address, plus C, F and M for the OS name and edition. Later messages start at
		/// &amp;t= and continue the same string.
		/// </summary>
		private static void FormTheMessage(String eventName, String param)
		{
			string concat = "S=smartview_window&U=GUID&D=";
			string macAdd = GetEncodedMacAddress(12, true);

			DateTime eventTime = System.DateTime.Now;
			eventTime=eventTime.ToUniversalTime();
			// Round-tripping the time through the current culture's string format drops fractional
			// seconds before the final formatting.
			eventTime = DateTime.Parse(eventTime.ToString());
			string formattedDateTime = eventTime.ToString("yyyy-MM-dd HH:mm:ss");

			System.OperatingSystem osInfo = System.Environment.OSVersion;
			String osInfoEdition = Windows_Version_Edition.OSInfo.Edition.ToString();
			String windowsver = Windows_Version_Edition.OSInfo.Name;

			String tempConcat;
			if(onlyOnce)
				tempConcat = "#" + macAdd +"&C=CA&F=" + windowsver +"&M=" + osInfoEdition + "&t=" + formattedDateTime + "&c=";
			else
				tempConcat = "&t=" + formattedDateTime + "&c=";
			// Stays empty when eventName is not one of the 26 known names, which leaves the c
			// field blank.
			String kpiEvent = String.Empty;
			int num = ConstantVariables.KPI_EVENT_NAME.Length;
			for (int i = 0; i < num; i++)
			{
				if (ConstantVariables.KPI_EVENT_NAME[i].CompareTo(eventName) == 0)
				{
					kpiEvent = ConstantVariables.KPI_EVENT_ID[i];
					break;
				}
			}

			// param is inserted unescaped between braces in the d field.
			tempConcat += kpiEvent + "&e=" + eventName + "&v=" + osInfo.ToString() + "&d={" + param + "}&si=GS0123456789|SS0123456789|00.00";

			if(onlyOnce)
			{
				concat += tempConcat;
				onlyOnce = false;
			}
			else
			{
				concat = tempConcat;
			}

			LogGenaration.postDataConcat += concat;
		}

		// Posting the message to remote URL
		private static bool SendLogToURL()
		{
			bool sendSucess = false;
			WebRequest req = WebRequest.Create(urlLog);
			string postData = LogGenaration.postDataConcat;
			req.Method = "POST";
			byte[] sentData = Encoding.UTF8.GetBytes(postData);
			req.ContentType = "application/x-www-form-urlencoded";
			req.ContentLength = sentData.Length;
			Stream sendStream = req.GetRequestStream();

			sendStream.Write(sentData, 0, sentData.Length);

			sendStream.Close();

			WebResponse res = req.GetResponse();
			string st = ((HttpWebResponse)res).StatusDescription;

			// Success is judged by the status description text, not the numeric code. Only then is
			// onlyOnce set, so the next batch starts with the header again.
			if (st.Equals("ok", StringComparison.InvariantCultureIgnoreCase))
			{
				sendSucess = true;
				onlyOnce = true;
			}
			res.Close();

			return sendSucess;
		}

		/// <summary>
		/// Handles one event from DoWork. Returns Sucess after a send, NoNeedToSendLog when no
		/// threshold is met, failure when the reply is not ok, or Exception plus the message for
		/// any error.
		/// </summary>
		public static string LoggingInfo(String eventName = "", String param = "")
		{
			String result;
			try
			{
				var now = DateTime.Now.ToUniversalTime();
				// Seeds the expiry file with a fixed past timestamp, so the first run finds it
				// expired and downloads the policy.
				if (!File.Exists(LogGenaration.tempFolderPath+ ConstantVariables.configExpPeriod))
				{
					using (FileStream fs = File.Create(LogGenaration.tempFolderPath + ConstantVariables.configExpPeriod))
                    {
						Byte[] info = new UTF8Encoding(true).GetBytes("2010-07-23T19:02:51");
						fs.Write(info, 0, info.Length);
					}
				}
				String configExpFile = File.ReadAllText(LogGenaration.tempFolderPath+ ConstantVariables.configExpPeriod);
				System.DateTime conFilExpTime = System.Convert.ToDateTime(configExpFile);

				// Downloads only when the stored expiry is at or before now; otherwise the cached
				// XML is reused. ParseXML still runs on every call.
				if (DateTime.Compare(conFilExpTime, now) <= 0)
                {
					GetXMLFromURL();
				}
				ParseXML();

				// Events not in KPI_EVENT_NAME keep level 0, which exceeds logLevel only if
				// logLevel is negative.
				int level = 0;
                int num = ConstantVariables.KPI_EVENT_NAME.Length;
                for (int i = 0; i < num; i++)
                {
                    if (ConstantVariables.KPI_EVENT_NAME[i].CompareTo(eventName) == 0)
                    {
                        level = arrlogLevelEvent[i];
                    }
                }


                DateTime curntDate = DateTime.Now.ToUniversalTime();

                bool flag = false;
				TimeSpan ts = curntDate.Subtract(LogGenaration.firstEventTime);
				// Batch age in whole seconds. For example, with expiration 600, an event 610
				// seconds after firstEventTime forces a send.
				Int32 diff = Convert.ToInt32(ts.TotalSeconds);

				if (diff >= expiration)
				{
					flag = true;
				}

				// Example with quemax 10: events 1 to 10 are appended, and the 10th also meets
				// eventCount >= quemax and triggers a send, after which the count returns to 0.
				if (LogGenaration.eventCount <= quemax)
				{
					FormTheMessage(eventName, param);
				}

				if (LogGenaration.eventCount >= quemax || flag || level > logLevel)
				{
					// On failure the batch and count are kept, so later events retry the send;
					// messages past quemax are not appended in the meantime.
					bool sendLogSuccess = SendLogToURL();
					if (sendLogSuccess)
					{
						LogGenaration.eventCount = 0;
						LogGenaration.postDataConcat = String.Empty;
						flag = false;
						result = "Sucess";
					}
					else
						return "failure";
				}
				else
				{
					result = "NoNeedToSendLog";
				}

			}
			catch (Exception e)
			{
				// Every error, including network, file, parse and missing configuration, ends here
				// as a string, and nothing is rethrown to the worker.
				result = "Exception" + e.Message;
			}

			return result;
		}

	}

}
