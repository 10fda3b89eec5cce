/// <summary>
/// A radio button with a name and an on/off Value that can be set.
/// </summary>
public interface IRadioButton
{
	string name { get; set; }
	bool Value { get; set; }
}
