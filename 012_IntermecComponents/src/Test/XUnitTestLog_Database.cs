using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Intermec.Components.Test
{
#if DOTNET

    public class XUnitTestLog_Database : ITestLog
    {

		const string colName_ID = "ID";
		const string colName_Name = "NAME";
		const string colName_Start = "START";
		const string colName_Stop = "STOP";
		const string colName_Suite = "SUITE_ID";
		const string colName_CaseName = "NAME";
		const string colName_Result = "RESULT";
		const string colName_Text = "TEXT";

		const string testsuites = "testsuites";
		const string testsuite = "testsuite";
		const string testcaseElement = "testcase";

		const string nameAttribute = "name";
		const string skipped = "skipped";
		const string failure = "failure";
		const string timestamp = "time";
		const string testsAtttribute = "tests";
		const string failuresAttribute = "failures";

		const string UnknownSuite = "Unknown";

		const string timestampFormat = "yyyy MM dd HH mm ss";
		const string fileExtension = ".xml";

		enum CaseResult : byte
		{
			Unknown = 0,
			Passed,
			Failed,
			Skipped,
			Error
		};

		DataTable dtSuites = new DataTable();
		DataTable dtCases = new DataTable();

		void Init()
		{
			if (dtSuites.Columns.Count == 0)
			{
				dtSuites.Columns.Add(new DataColumn(colName_ID, typeof(Int32)));
				dtSuites.Columns.Add(new DataColumn(colName_Name, typeof(String)));
				dtSuites.Columns.Add(new DataColumn(colName_Start, typeof(DateTime)));
				dtSuites.Columns.Add(new DataColumn(colName_Stop, typeof(DateTime)));
				dtSuites.Columns[colName_ID].AutoIncrement = true;
				dtSuites.Columns[colName_ID].AutoIncrementSeed = 0;
			}
			if (dtCases.Columns.Count == 0)
			{
				dtCases.Columns.Add(new DataColumn(colName_Suite, typeof(Int32)));
				dtCases.Columns.Add(new DataColumn(colName_Name, typeof(String)));
				dtCases.Columns.Add(new DataColumn(colName_Result, typeof(byte)));
				dtCases.Columns.Add(new DataColumn(colName_Text, typeof(String)));
				dtCases.Columns[colName_Result].DefaultValue = (byte)CaseResult.Unknown;
			}
		}

		static string EscapeFilterValue(string value)
		{
			return value == null ? value : value.Replace("'", "''");
		}

		void CreateGroupIfNotExisting(string name)
		{
			if (dtSuites.Select("NAME = '" + EscapeFilterValue(name) + "'").Length == 0)
			{
				DataRow rowSuite = dtSuites.NewRow();
				rowSuite[colName_Name] = name;
				rowSuite[colName_Start] = DateTime.Now;
				dtSuites.Rows.Add(rowSuite);
			}
		}

		int GetCurrentSuiteID()
		{
			int suiteID = GetSuiteID(currentTestSuite);
			if (suiteID < 0)
			{
				CreateGroupIfNotExisting(UnknownSuite);
				suiteID = GetSuiteID(UnknownSuite);
			}
			return suiteID;
		}

		int GetSuiteID(string name)
		{
			DataRow[] rows = dtSuites.Select("NAME = '" + EscapeFilterValue(name) + "'");
			if (rows.Length == 0)
			{
				return -1;
			}
			return (int)rows[0][colName_ID];
		}

		void AddTestCase(string testCaseName, CaseResult result, string text)
		{
			int suiteId = GetCurrentSuiteID();
			AddTestCase(suiteId, testCaseName, result, text);
		}

		void AddTestCase(string suiteName, string testCaseName, CaseResult result, string text)
		{
			int suiteId = GetSuiteID(suiteName);
			AddTestCase(suiteId, testCaseName, result, text);
		}

		void AddTestCase(int suiteId, string testCaseName, CaseResult result, string text)
		{
			DataRow rowCase = dtCases.NewRow();
			rowCase[colName_Name] = testCaseName;
			rowCase[colName_Result] = (byte)result;
			rowCase[colName_Suite] = suiteId;
			rowCase[colName_Text] = text;
			dtCases.Rows.Add(rowCase);
		}

		void RecordEndTime(string suiteName)
		{
			DataRow[] rows = dtSuites.Select("NAME = '" + EscapeFilterValue(suiteName) + "'");
			if (rows.Length == 0)
			{
				rows = dtSuites.Select("NAME = 'Unknown'");
			}
			if (rows.Length == 1)
			{
				object stop = rows[0][colName_Stop];
				if (stop == null || stop == DBNull.Value || DateTime.Now > (DateTime)stop)
				{
					rows[0][colName_Stop] = DateTime.Now;
					rows[0].AcceptChanges();
				}
			}
		}

		#region ITestLog Interface

		string currentTestSuite = string.Empty;
		string logFileAndPath = string.Empty;
		#region <IXUnitTestLog>

		public void StartTest(string testGroupName)
		{
			this.Init();

			currentTestSuite = testGroupName;
			CreateGroupIfNotExisting(currentTestSuite);			
		}

		public void AddTestResult(string testName, bool testPassed, string failureMessage)
		{
			AddTestCase(testName, (testPassed ? CaseResult.Passed : CaseResult.Failed), failureMessage);
		}

		public void AddTestResult(string testName, bool testPassed, IEnumerable<string> failureMessages)
		{
			string failureMessage = string.Empty;
			foreach (string message in failureMessages)
			{
				failureMessage += message + Environment.NewLine;
			}
			AddTestCase(testName, (testPassed ? CaseResult.Passed : CaseResult.Failed), failureMessage);
		}

		public void SkippedTest(string testName)
		{
			AddTestCase(testName, CaseResult.Skipped, string.Empty);
		}

		public void EndTest()
		{
			RecordEndTime(currentTestSuite);
		}

		#endregion

		public void Save(string logPath)
		{
			if (!string.IsNullOrEmpty(logPath) && logPath.IndexOf('\\') == -1)
			{
				string exePath = ReflectionHelper.GetCurrentDirectory();
				logPath = Path.Combine(exePath, logPath);
			}
			this.logFileAndPath = logPath;
			this.Save();
		}

		public void Save()
		{
			string saveLogPath = logFileAndPath;

			if (string.IsNullOrEmpty(saveLogPath))
			{
				saveLogPath = this.CreateNewLogPath();
			}

			StreamWriter writer = null;

			try
			{
				writer = new StreamWriter(saveLogPath);
				WriteTestResults(writer);
			}
			catch (Exception e)
			{
				DebugLog.Write(e);
			}
			finally
			{
				if (writer != null)
				{
                    ((TextWriter)writer).Flush();
                    ((TextWriter)writer).Dispose();
					writer = null;
				}
			}
		}

		private string CreateNewLogPath()
		{
			string fileDirectory = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
			string dateTime = DateTime.Now.ToString(timestampFormat) + fileExtension;
			int inc = 0;
			while (File.Exists(Path.Combine(fileDirectory, dateTime)))
			{
				dateTime = DateTime.Now.ToString(timestampFormat) + ' ' + inc.ToString() + fileExtension;
				inc++;
			}
			return Path.Combine(fileDirectory, dateTime);
		}

		private void WriteTestResults(StreamWriter writer)
		{
			XmlTextWriter xmlLog = new XmlTextWriter(writer);
			xmlLog.Formatting = Formatting.Indented;
			xmlLog.WriteStartDocument();
			xmlLog.WriteStartElement(testsuites);

			WriteRootStatAttributes(xmlLog);

			// writing suites
			for (int iSuite = 0; iSuite < dtSuites.Rows.Count; iSuite++)
			{
				xmlLog.WriteStartElement(testsuite);
				WriteSuiteStatAttributes(xmlLog, (int)dtSuites.Rows[iSuite][colName_ID]);
				xmlLog.WriteAttributeString(nameAttribute, (string)dtSuites.Rows[iSuite][colName_Name]);

				WriteSuiteCases(xmlLog, (int)dtSuites.Rows[iSuite][colName_ID]);

				xmlLog.WriteEndElement();
			}

			xmlLog.WriteEndElement();
			xmlLog.Flush();
		}

		private void WriteRootStatAttributes(XmlWriter writer)
		{
			int totalCases = 0;
			int failedCases = 0;
			int skippedCases = 0;
			DateTime start = DateTime.MaxValue;
			DateTime stop = DateTime.MinValue;
			for (int iSuite = 0; iSuite < dtSuites.Rows.Count; iSuite++)
			{
				int suiteID = (int)dtSuites.Rows[iSuite][colName_ID];
				string strID = suiteID.ToString();
				totalCases+= dtCases.Select("SUITE_ID = " + strID).Length;
				failedCases+= dtCases.Select("SUITE_ID = " + strID + " AND RESULT = " + ((byte)CaseResult.Failed).ToString()).Length;
				skippedCases+= dtCases.Select("SUITE_ID = " + strID + " AND RESULT = " + ((byte)CaseResult.Skipped).ToString()).Length;
				if (start > (DateTime)dtSuites.Rows[iSuite][colName_Start])
				{
					start = (DateTime)dtSuites.Rows[iSuite][colName_Start];
				}
				if (stop < (DateTime)dtSuites.Rows[iSuite][colName_Stop])
				{
					stop = (DateTime)dtSuites.Rows[iSuite][colName_Stop];
				}
			}
			writer.WriteAttributeString(testsAtttribute, totalCases.ToString());
			writer.WriteAttributeString(failuresAttribute, failedCases.ToString());
			writer.WriteAttributeString(skipped, skippedCases.ToString());
			writer.WriteAttributeString(timestamp, string.Format("{0:0.00}", (stop - start).TotalSeconds));
		}

		private void WriteSuiteStatAttributes(XmlWriter writer, int suiteID)
		{
			writer.WriteAttributeString(testsAtttribute, dtCases.Select("SUITE_ID = "+suiteID).Length.ToString());
			writer.WriteAttributeString(failuresAttribute, dtCases.Select("SUITE_ID = " + suiteID + " AND RESULT = " + ((byte)CaseResult.Failed).ToString()).Length.ToString());
			writer.WriteAttributeString(skipped, dtCases.Select("SUITE_ID = " + suiteID + " AND RESULT = " + ((byte)CaseResult.Skipped).ToString()).Length.ToString());
			DataRow[] suiteRows = dtSuites.Select("ID = " + suiteID);
			if (suiteRows != null && suiteRows.Length == 1)
			{
				DateTime start = (DateTime)suiteRows[0][colName_Start];
				DateTime stop = (DateTime)suiteRows[0][colName_Stop];
				writer.WriteAttributeString(timestamp, string.Format("{0:0.00}", (stop - start).TotalSeconds));
			}
		}

		private void WriteSuiteCases(XmlWriter writer, int suiteID)
		{
			DataRow[] caseRows = dtCases.Select("SUITE_ID = " + suiteID);
			for (int iCase = 0; iCase < caseRows.Length; iCase++)
			{
				writer.WriteStartElement(testcaseElement);
				writer.WriteAttributeString(nameAttribute, (string)caseRows[iCase][colName_Name]);

				switch ((CaseResult)caseRows[iCase][colName_Result])
				{
					case CaseResult.Failed:
						writer.WriteStartElement(failure);
						string failureText = (string)caseRows[iCase][colName_Text];
						if (!string.IsNullOrEmpty(failureText))
						{
							// Write CDATA if string contains multiple lines
							if (failureText.IndexOf(Environment.NewLine) >= 0)
							{
								writer.WriteCData(failureText);
							}
							else
							{
								writer.WriteString(failureText);
							}
						}
						writer.WriteEndElement();
						break;
					case CaseResult.Skipped:
						writer.WriteStartElement(skipped);
						writer.WriteEndElement();
						break;
				}
				writer.WriteEndElement();
			}
		}
		#endregion
	}
#endif
}
