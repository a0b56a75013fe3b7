using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a string of the string table, Resources/Strings.txt (one "id, tab, text" a line), in the
/// Text on its object.
/// </summary>
[RequireComponent(typeof(Text))]
public class LocalizedText : MonoBehaviour
{
	#region Statics

	static Dictionary<int, string> strings;

	#endregion

	#region Properties

	public Text text
	{
		get { return GetComponent<Text>(); }
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// An id that the table does not hold shows an empty text.
	/// </summary>
	public void SetSource(int id)
	{
		if (strings == null)
		{
			strings = new Dictionary<int, string>();
			foreach (string line in Resources.Load<TextAsset>("Strings").text.Split('\n'))
			{
				string[] parts = line.TrimEnd('\r').Split('\t');
				if (parts.Length == 2) strings[int.Parse(parts[0])] = parts[1];
			}
		}

		string value;
		text.text = strings.TryGetValue(id, out value) ? value : string.Empty;
	}

	#endregion
}
