/*
 * Static helpers for the configuration tool: hex and byte-array conversion and comparison, NUL
 * trimming, and XML helpers for node text, attributes and element paths. They also parse
 * "host:port" text, look up a registered COM server DLL and its version, strip command-line switch
 * characters, and build settings, definition and help file paths. The methods keep no state. Only
 * ShowHelp calls another one, building its path through GetHelpFileName.
 */
using System.Diagnostics;
using System.IO;
using System;
using System.Xml;
using Microsoft.Win32;

namespace FenteVo.IBNTConfig.Utils
{
  internal static class TUtils
  {
    /// <summary>
    /// Reads two characters per byte, and integer division drops an odd trailing character, so
    /// "0A1" gives the single byte 0x0A. Convert.ToByte throws on non-hex pairs.
    /// </summary>
    public static byte[] HexStringToBytes(string hex)
    {
      int length = hex.Length / 2;
      byte[] result = new byte[length];
      for (int i = 0; i < length; i++)
        result[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);

      return result;
    }

    /// <summary>
    /// Produces uppercase hex with no separators: {0x0A, 0xFF} gives "0AFF".
    /// </summary>
    public static string BytesToHexString(byte[] ABytes)
    {
      return BitConverter.ToString(ABytes).Replace("-", "");
    }

    /// <summary>
    /// Cuts at the first NUL character, so "AB\0CD" becomes "AB". Text without NUL is returned as
    /// is.
    /// </summary>
    public static string TrimString(string AString)
    {
      string result;
      int i;

      i = AString.IndexOf('\x0');
      if (i >= 0)
        result = AString.Remove(i);
      else
        result = AString;

      return result;
    }

    /// <summary>
    /// Joins only the direct Text children, so CDATA sections and text inside child elements are
    /// left out. A node without children gives "".
    /// </summary>
    public static string XmlGetNodeText(XmlNode AXmlNode)
    {
      string result = "";
      if (AXmlNode.HasChildNodes)
      {
        foreach (XmlNode Node in AXmlNode.ChildNodes)
        {
          if (Node.NodeType == XmlNodeType.Text)
          {
            result += Node.Value;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Returns false when the node has no owner document, as for an XmlDocument itself. Appending
    /// an attribute whose name already exists replaces the old one.
    /// </summary>
    public static bool XmlNodeAddAttr(XmlNode AXMLNode, string AAttrName, string AValue)
    {
      bool result;
      XmlDocument Doc;
      XmlAttribute XMLAttr;

      Doc = AXMLNode.OwnerDocument;
      if (Doc != null)
      {
        XMLAttr = Doc.CreateAttribute(AAttrName);
        XMLAttr.Value = AValue;
        AXMLNode.Attributes.Append(XMLAttr);
        result = true;
      }
      else
        result = false;
      return result;
    }

    /// <summary>
    /// Takes the first attribute whose qualified name matches. On no match or a null node it
    /// returns false and leaves AValue unchanged.
    /// </summary>
    public static bool XmlNodeGetAttrValue(XmlNode AXMLNode, string AAttrName, ref string AValue)
    {
      bool result;

      result = false;
      if (AXMLNode != null)
      {
        foreach (XmlAttribute Attr in AXMLNode.Attributes)
        {
          if (Attr.Name == AAttrName)
          {
            AValue = Attr.Value;
            result = true;
            break;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Walks the slash-separated path from AXmlNode, or from the document when that is null, and
    /// skips empty segments such as those from leading or doubled slashes. Each segment is
    /// evaluated with SelectSingleNode and created when nothing matches. For "a/b" the result is
    /// the b element under a. AppendChild also moves an existing child to the end of its parent.
    /// </summary>
    public static XmlNode XmlGeneratePathElements(XmlDocument xmlDocument, XmlNode AXmlNode, string xpath)
    {
      XmlNode Result;
      string[] Nodes;
      XmlNode Node;

      Result = AXmlNode;
      if (AXmlNode == null)
        Result = xmlDocument;
      if ((xmlDocument != null) && (! string.IsNullOrEmpty(xpath)))
      {
        Nodes = xpath.Split('/');
        foreach (var item in Nodes)
        {
          if (! string.IsNullOrEmpty(item))
          {
            Node = Result.SelectSingleNode(item);
            if (Node == null)
              Node = xmlDocument.CreateElement(item);
            Result.AppendChild(Node);
            Result = Node;
          }
        }
      }
      return Result;
    }

    /// <summary>
    /// "host:8080" gives AIP "host", APort 8080 and true. "host" alone, or a port that is not a
    /// number from 0 to 65535, gives ADefPort. More than one colon returns false without touching
    /// the outputs. An empty host returns false after AIP has already been set to "".
    /// </summary>
    public static bool GetIPAndPort(string ASrc, ref string AIP, ref int APort, int ADefPort)
    {
      bool result;
      string[] s;

      result = false;
      s = ASrc.Split(':');
      if ((s.Length <= 2) && (s.Length != 0))
      {
        AIP = s[0].Trim();
        if (AIP != "")
        {
          if (s.Length == 2)
          {
            try
            {
              APort = Convert.ToUInt16(s[1].Trim());
            }
            catch
            {
              APort = ADefPort;
            }
          }
          else
            APort = ADefPort;
          result = true;
        }
      }
      return result;
    }

    /// <summary>
    /// Destination length is fixed: a shorter source is zero-padded and a longer one truncated. For
    /// example, source {1,2} into a destination of length 4 gives {1,2,0,0}.
    /// </summary>
    public static void UpdateBytesArray(byte[] ASrcData, byte[] ADstData)
    {
      int i, LimitSrc, LimitDst;

      if ((ASrcData != null) && (ADstData != null))
      {
        LimitSrc = ASrcData.Length;
        LimitDst = ADstData.Length;
        for (i = 0; i < LimitDst; i++)
        {
          if (i < LimitSrc)
            ADstData[i] = ASrcData[i];
          else
            ADstData[i] = 0;
        }
      }
    }

    /// <summary>
    /// Any null argument, including both null, counts as unequal.
    /// </summary>
    public static bool CompareBytesArray(byte[] ASrcData1, byte[] ASrcData2)
    {
      bool result;
      int i, Limit;

      if ((ASrcData1 != null) && (ASrcData2 != null))
      {
        Limit = ASrcData1.Length;
        if (Limit != ASrcData2.Length)
          result = false;
        else
        {
          result = true;
          for (i = 0; i < Limit; i++)
          {
            if (ASrcData1[i] != ASrcData2[i])
            {
              result = false;
              break;
            }
          }
        }
      }
      else
        result = false;

      return result;
    }

    /// <summary>
    /// Reads the InprocServer32 default value for the CLSID, trying the native key and then the
    /// Wow6432Node key. A missing key leaves Key null, and the resulting exception is caught and
    /// returns false. AFileVersionInfo is assigned only when the DLL's version info can be read.
    /// </summary>
    public static bool CheckComServerExists(ref FileVersionInfo AFileVersionInfo)
    {
      RegistryKey Key;
      object dllPath;
      const string Clsid = "{BDA27DF9-BE9F-4BD1-B130-CCD4287F1AD9}";

      try
      {
        Key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes\\CLSID\\" + Clsid + "\\InprocServer32");
        if (Key == null)
          Key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes\\Wow6432Node\\CLSID\\" + Clsid + "\\InprocServer32");
        dllPath = Key.GetValue(null);
        Key.Close();
      }
      catch (Exception)
      {
        return false;
      }
      
      try
      {
        AFileVersionInfo = FileVersionInfo.GetVersionInfo(dllPath.ToString());
      }
      catch (Exception)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Removes one leading '/' or '-', so "-x" becomes "x". An empty argument makes APar[0] throw.
    /// </summary>
    public static string ExtractSwitchChar(string APar)
    {
      if ((APar[0] == '/') || (APar[0] == '-'))
        return APar.Remove(0, 1);
      else
        return APar;
    }

    public static string GetSettingsFileName()
    {
      return System.IO.Path.Combine(TIBNTPath.GetIBNTAppDataFldr(), TIBNTStrings.xmlSettings);
    }

    public static string GetCommObjDefFileName()
    {
      return System.IO.Path.Combine(TIBNTPath.GetIBNTAppDataFldr(), TIBNTStrings.xmlCODef);
    }

    public static string GetHelpFileName()
    {
      return System.IO.Path.Combine(TIBNTPath.GetCtrlHelpFldr(), TIBNTStrings.IBNTHelpFile);
    }

    /// <summary>
    /// Does nothing when the help file is absent.
    /// </summary>
    public static void ShowHelp()
    {
      string FileName;

      FileName = GetHelpFileName();
      if (File.Exists(FileName))
        System.Windows.Forms.Help.ShowHelp(null, FileName);
    }
  }
}
