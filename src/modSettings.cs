/*
 * Stores settings as text elements in a single XML file under the common application data folder,
 * nested as a root named after the product, then a heading, then a setting. Reads fall back to a
 * supplied default, and writes create the file, heading or setting as needed. Every call loads and
 * saves the whole file.
 */
using System;
using System.IO;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace ToolChange
{
	
	internal static class modSettings
	{
		public static object SettingsFolder = System.Windows.Forms.Application.CommonAppDataPath;
		/// <summary>
		/// Built once when the class loads, so every read and write uses the same path.
		/// </summary>
		public static string xmlFile = Conversions.ToString(Operators.ConcatenateObject(SettingsFolder, "\\Settings.xml"));
		
		public static string XMLReadSetting(string MainHeading, string SettingName, string DefaultS)
		{
			string functionReturnValue = null;
			var toolChangingDoc = new System.Xml.XmlDocument();
			toolChangingDoc.XmlResolver = null;
			// A missing file is created holding the requested setting with its default value, so a
			// first read returns that default and also leaves it stored.
			if (! File.Exists(xmlFile))
				MakeNewFile(MainHeading, SettingName, DefaultS);
			toolChangingDoc.Load(xmlFile);
			
			// The "//" prefix matches the heading at any depth, whereas writes look for it
			// directly under the product root.
			var nodeList = toolChangingDoc.SelectNodes("//" + MainHeading + "/" + SettingName);
			try
			{
				// When no node matches, reading the first match fails and the catch returns
				// DefaultS.
				functionReturnValue = nodeList[0].InnerText;
			}
			catch (Exception ex)
			{
				functionReturnValue = DefaultS;
			}
			
			return functionReturnValue;
		}
		public static void XMLWriteSettings(string MainHeading, string SettingName, string SettingValue)
		{
			
			var toolChangingDoc = new System.Xml.XmlDocument();
			toolChangingDoc.XmlResolver = null;
			if (File.Exists(xmlFile))
				toolChangingDoc.Load(xmlFile);
			else
			{
				// The new file already holds this setting with its value, so the lookup below
				// finds it and the write sets the same text again.
				MakeNewFile(MainHeading, SettingName, SettingValue);
				toolChangingDoc.Load(xmlFile);
			}
			
			System.Xml.XmlNode node = toolChangingDoc.SelectSingleNode("/" + System.Windows.Forms.Application.ProductName + "/" + MainHeading + "/" + SettingName);
			
			if (node != null)
				node.InnerText = SettingValue;
			else
			{
				// The reload discards nothing, because the document has not been changed yet.
				toolChangingDoc.Load(xmlFile);
				System.Xml.XmlElement root = toolChangingDoc.DocumentElement;
				
				System.Xml.XmlNode nodeTop = toolChangingDoc.SelectSingleNode("/" + System.Windows.Forms.Application.ProductName + "/" + MainHeading);
				
				System.Xml.XmlNode newElem = toolChangingDoc.CreateElement(SettingName);
				
				if (nodeTop == null)
				{
					
					nodeTop = toolChangingDoc.CreateElement(MainHeading);
					newElem = toolChangingDoc.CreateElement(SettingName);
					newElem.InnerText = SettingValue;
					nodeTop.AppendChild(newElem);
					root.AppendChild(nodeTop);
				}
				else
				{
					newElem = toolChangingDoc.CreateElement(SettingName);
					newElem.InnerText = SettingValue;
					nodeTop.AppendChild(newElem);
					// AppendChild on a heading that is already in the tree moves it to the end of
					// the root instead of copying it.
					root.AppendChild(nodeTop);
				}
			}
			
			toolChangingDoc.Save(xmlFile);
		}
		public static void MakeNewFile(string MainHeading, string SettingName, string SettingValue)
		{
			System.Xml.XmlTextWriter xmlWriter = null;
			xmlWriter = new System.Xml.XmlTextWriter(xmlFile, null);
			
			xmlWriter.Formatting = System.Xml.Formatting.Indented;
			
			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement(System.Windows.Forms.Application.ProductName);
			
			xmlWriter.WriteStartElement(MainHeading);
			
			xmlWriter.WriteElementString(SettingName, SettingValue);
			xmlWriter.WriteEndElement();
			
			xmlWriter.WriteEndDocument();
			xmlWriter.Flush();
			xmlWriter.Close();
		}
	}
}
