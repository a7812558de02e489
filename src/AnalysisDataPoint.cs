/*
 * Holds a plain pair of key and content strings, with no behaviour.
 */
using UnityEngine;

public class AnalysisDataPoint
{
	public string Key;
	public string Content;

	public AnalysisDataPoint()
	{
	}
}
