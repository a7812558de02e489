/*
 * Holds one hint page by its uuid, answer count and number of revealed answers, and turns the uuid
 * into translation keys whose text PosTranslator supplies. Only the four public fields are
 * serialized. The keys are rebuilt from uuid after construction or deserialization, and each
 * answer is looked up by adding a 1-based index to the answer key.
 */
using System.Xml;
using System.Collections.Generic;
using Phoenix.Utilities;

public class HintPage : IXmlSerializable
{
	public string uuid;
	public int totalAnswers;
	public int totalRevealedAnswers;
	public int bagIndex = 1;
	private string categoryKey;
	private string titleKey;
	private string questionKey;
	private string answerKey;

	/// <summary>
	/// Keys stay null until Deserialize runs setupKey.
	/// </summary>
	public HintPage() {
	}
	
	public HintPage(string uuid, int totalAnswers, int totalRevealedAnswers, int bagIndex) {
		this.uuid = uuid;
		this.totalAnswers = totalAnswers;
		this.totalRevealedAnswers = totalRevealedAnswers;
		this.bagIndex = bagIndex;
		
		setupKey();
	}
	
	/// <summary>
	/// For example, uuid "abc" gives "HintPage_abc_Title". The answer key ends with "_" so an index
	/// can follow, giving "HintPage_abc_Answer_2".
	/// </summary>
	private void setupKey() {
		categoryKey = "HintPage_" + uuid + "_Category";
		titleKey = "HintPage_" + uuid + "_Title";
		questionKey = "HintPage_" + uuid + "_Question";
		answerKey = "HintPage_" + uuid + "_Answer_";
	}
	
	public string GetCategory() {
		return PosTranslator.GetValue(categoryKey);
	}

	public string GetCategoryKey() {
		return categoryKey;
	}
	
	public string GetTitle() {
		return PosTranslator.GetValue(titleKey);
	}
	
	public string GetTitleKey() {
		return titleKey;
	}	
	
	public string GetQuestion() {
		return PosTranslator.GetValue(questionKey);
	}
	
	public string GetQuestionKey() {
		return questionKey;
	}
	
	public List<string> GetRevealedAnswers() {
		List<string> answers = new List<string>();
		
		// With a non-empty translated question, only the revealed answers are listed; without one,
		// every answer is shown. For example, 4 answers with 1 revealed gives 1 entry in the first
		// case and 4 in the second.
		int totalListSize;
		string question = PosTranslator.GetValue(questionKey);
		if (question != null && question != string.Empty) {
			totalListSize = totalRevealedAnswers;
		} else {
			totalListSize = totalAnswers;
		}
				
		for (int i = 1; i <= totalListSize; i++) {
			answers.Add(PosTranslator.GetValue(answerKey + i));
		}
		
		return answers;
	}
	
	public List<string> GetAllAnswers() {
		List<string> answers = new List<string>();
		
		for (int i = 1; i <= totalAnswers; i++) {
			answers.Add(PosTranslator.GetValue(answerKey + i));
		}
		
		return answers;
	}
	
	public int GetTotalRevealedAnswers() {
		return totalRevealedAnswers;
	}
	
	/// <summary>
	/// Stops at totalAnswers, so extra calls do nothing.
	/// </summary>
	public void RevealAnswer() {
		if (totalRevealedAnswers < totalAnswers) {
			totalRevealedAnswers++;
		}
	}

	public void Serialize(XmlElement e)
	{
		PosXml.WriteParameter(e, "uuid", uuid);
		PosXml.WriteInt(e, "totalAnswers", totalAnswers);
		PosXml.WriteInt(e, "totalRevealedAnswers", totalRevealedAnswers);
		PosXml.WriteInt(e, "bagIndex", bagIndex);
	}

	public void Deserialize(XmlElement e)
	{
		uuid = PosXml.ReadParameter(e, "uuid", uuid);
		totalAnswers = PosXml.ReadInt(e, "totalAnswers", totalAnswers);
		totalRevealedAnswers = PosXml.ReadInt(e, "totalRevealedAnswers", totalRevealedAnswers);
		bagIndex = PosXml.ReadInt(e, "bagIndex", bagIndex);
		
		setupKey();
	}
}
