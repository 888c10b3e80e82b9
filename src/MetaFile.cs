using System.Collections.Generic;
using System.IO;

public class MetaFile
{
	private string m_sFileName = string.Empty;
	private Dictionary<string, string> m_aMetaContentDict = new Dictionary<string, string>();


	public MetaFile(string filename)
	{
		m_sFileName = filename;
		// Reads immediately, so the file must exist when constructing.
		Read();
	}
	
	public void Read()
	{
		m_aMetaContentDict.Clear();
		var sr = new StreamReader(m_sFileName);
		try
		{
			while(sr.Peek() >=0)
			{
				ReadLine(sr.ReadLine());
			}
		}
		finally
		{
			sr.Close();
		}
	}
	
	public void ReadLine(string line)
	{
		// Expects "key: value". Splits at the first colon only, e.g. "at: 12:30" stores "12:30".
		string[] lelements = line.Split(new char[] { ':' }, 2);
		string value = string.Empty;
		for(var i = 0; i < lelements.Length; i++)
		{
			lelements[i] = lelements[i].Trim();
		}
		
		for (var i = 1; i < lelements.Length; i++) 
		{
			value += lelements[i];
		}
		
		// A duplicate key throws. An empty line stores an empty key.
		m_aMetaContentDict.Add(lelements[0], value);
	}
	
	
	public void Write()
	{
		var sw = new StreamWriter(m_sFileName);
		
		foreach (string key in m_aMetaContentDict.Keys) 
		{
			// Written as "key: value", so keys without colons round-trip through Read.
			sw.WriteLine(key + ": " + m_aMetaContentDict[key]);
		}
		
		sw.Close();
	}
}
