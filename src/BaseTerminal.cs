/*
 * Keeps a newest-first list of logged messages capped at _maxHistory entries, and draws a one-line
 * command text field while the terminal is shown. Each OnEnable adds an empty entry at the top,
 * and that entry counts toward the cap like any message.
 */
using UnityEngine;

public class BaseTerminal : MonoBehaviour
{
	#region Public Variables
	public string _logFileName = string.Empty;
	public int _maxHistory = 64;
	#endregion

	#region Private Variables
	private string m_CurrentCommand = string.Empty;
	private System.Collections.Generic.List<string> _historyList;
	private bool m_ShowTerminal = false;
	#endregion

	#region Events
	private void OnEnable()
	{
		if (_historyList == null)
		{
			_historyList = new System.Collections.Generic.List<string>(_maxHistory);
		}

		_historyList.Insert(0, string.Empty); // Create inital message storage
	}

	private void OnGUI()
	{
		if (!m_ShowTerminal)
		{
			return;
		}

		// Create command line text field at the screen bottom
		m_CurrentCommand = GUILayout.TextField(m_CurrentCommand);
	}
	#endregion

	#region Public Methods
	public void Log(string message)
	{
		_historyList.Insert(0, message);
		Cut();
	}

	private void Cut()
	{
		if (_historyList.Count <= _maxHistory)
		{
			return;
		}
		// Newest entries sit at index 0, so removing at index _maxHistory drops the oldest; with a
		// cap of 64 and 65 entries, one removal brings the list back to 64.
		while (_maxHistory < _historyList.Count)
		{
			_historyList.RemoveAt(_maxHistory);
		}
	}
	#endregion
}
