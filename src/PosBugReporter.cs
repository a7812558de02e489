/*
 * Starts a bug report by creating a new GameObject with a BugReportAction component and handing it
 * the screenshot and console log.
 */
using Phoenix;
using Phoenix.Gameplay;
using Phoenix.LogicManager;
using Phoenix.Ui;
using Phoenix.Utilities;

using UnityEngine;

public class PosBugReporter
{
	public static bool isSendingBugReport = false;
	
	public static void ReportBug(Texture2D Screenshot, string ConsoleLog)
	{
		GameObject o = new GameObject("Bug Report Thread");
		BugReportAction bugReporter = o.AddComponent<BugReportAction>();
		bugReporter.ReportBug(Screenshot, ConsoleLog);
	}

}
