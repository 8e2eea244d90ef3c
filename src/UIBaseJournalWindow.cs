/*
 * Journal window that turns a blocker object on and off to stop or allow input, and holds a quest
 * journal reference.
 */
using UnityEngine;

public class UIBaseJournalWindow : UISimpleWindow
{
	public GameObject InputBlocker;

	public UIQuestJournal questJournal;

	public void BlockInput()
	{
		InputBlocker.SetActive(true);
	}

	public void UnlockInput()
	{
		InputBlocker.SetActive(false);
	}
}
