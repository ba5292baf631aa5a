// One entry of a DropDownMenu: the text shown and the value it stands for.
public class DropDownOption {
	public string text;
	/// <summary>
	/// A value type is boxed here; readers cast it back to its type.
	/// </summary>
	public object value;

	public DropDownOption(string text, object value) {
		this.text = text;
		this.value = value;
	}
}
