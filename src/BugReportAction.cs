using System.Collections;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml;
using Phoenix.Utilities;
using UnityEngine;

/// <summary>
/// Sends one bug report, the console log and a screenshot, to the bug-report server whose address
/// the data file BugReport/BugReportServer holds (attribute Url). The report goes as a form post
/// with the fields "log" and "screenshot" (a PNG file), off the main thread; once it has ended,
/// sent or not, the next report is allowed and this object goes.
/// </summary>
public class BugReportAction : MonoBehaviour
{
	private static string serverSettingPath = "BugReport/BugReportServer";
	private static HttpClient client = new HttpClient();

	public void ReportBug(Texture2D Screenshot, string ConsoleLog)
	{
		// Kept through a level load while sending, so the flag is always cleared.
		DontDestroyOnLoad(gameObject);

		string url = null;
		XmlDocument doc = PosXml.LoadXmlDocument(serverSettingPath);
		if (doc != null)
		{
			url = PosXml.ReadParameter(doc.DocumentElement, "Url");
		}
		if (string.IsNullOrEmpty(url))
		{
			Debug.LogError("No bug report server is set in " + serverSettingPath + "; the report is not sent.");
			Finish();
			return;
		}

		// The texture is read here, on the main thread.
		byte[] png = Screenshot.EncodeToPNG();
		StartCoroutine(Send(url, ConsoleLog, png));
	}

	IEnumerator Send(string url, string consoleLog, byte[] png)
	{
		MultipartFormDataContent form = new MultipartFormDataContent();
		form.Add(new StringContent(consoleLog), "log");
		form.Add(new ByteArrayContent(png), "screenshot", "screenshot.png");
		Task<HttpResponseMessage> post = client.PostAsync(url, form);
		while (!post.IsCompleted)
		{
			yield return null;
		}

		if (post.Status != TaskStatus.RanToCompletion)
		{
			Debug.LogError("Sending the bug report failed: " + (post.Exception != null ? post.Exception.GetBaseException().Message : "timed out"));
		}
		else if (!post.Result.IsSuccessStatusCode)
		{
			Debug.LogError("The bug report server refused the report: " + (int)post.Result.StatusCode);
		}
		else
		{
			Debug.Log("Bug report sent.");
		}
		form.Dispose();
		Finish();
	}

	void Finish()
	{
		PosBugReporter.isSendingBugReport = false;
		Destroy(gameObject);
	}
}
