//One node of a dialog: an action for the callback and the text shown.
public class Dialog
{
	string action;
	string text;

	public Dialog(string action, string text)
	{
		this.action = action;
		this.text = text;
	}

	public string
	GetAction()
	{
		return action;
	}

	public string
	GetText()
	{
		return text;
	}
}
