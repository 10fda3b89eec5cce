// Stands in for the character customization generator that CreateChar wraps. Nothing is loaded,
// so it is ready at once; it keeps the element names last chosen and builds the character as a
// blank GameObject named after them.
using UnityEngine;

public class CharacterGenerator
{
	string m_elements = string.Empty;

	public static bool ReadyToUse(GameObject[] bases, GameObject[] torsos)
	{
		return true;
	}

	public static CharacterGenerator Create()
	{
		return new CharacterGenerator();
	}

	public void ChangeElements(string name)
	{
		m_elements = name;
	}

	public GameObject Generate()
	{
		return new GameObject(m_elements);
	}
}
